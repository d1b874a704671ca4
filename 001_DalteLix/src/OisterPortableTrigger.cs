/*
 * Lets a group of at least minCarriers brains lift a portable. Interacting with a grounded brain
 * that has a circus proxy gives the proxy its uplift formation aimed at the portable, then hides
 * the trigger. While materialized, it listens to the portable's event dispatcher: a drop makes it
 * findable again and positioning hides it. The single group-count Ticond is pointed at the
 * candidate brain in CanInteract and when interaction becomes unavailable.
 */
using fwp.save;
using DalteLix.Tico;
using UnityEngine;

public class OisterPortableTrigger : OisterConditionalTouchable
{
    [SerializeField,Min(2)] private int minCarriers = 2;
    [SerializeField] private BrainPortable portable;

    private TicondGroupCount ticond;


    protected override void onEnabled()
    {
        base.onEnabled();
    }

    protected override Ticond[] GetTiconds()
    {
        // Kept in a field so CanInteract can retarget its reference before the base check runs.
        ticond = new TicondGroupCount()
        {
            groupOf = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference},
            comparator = new NumberComparator()
            {
                comparisonOperator = NumberComparator.Operator.GreaterThanOrEqualTo,
                reference = minCarriers,
            }

        };
        return new TicondGroupCount[] { ticond };
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
        // Subscribed on materialize and removed in reactDematerialize, so one handler is attached
        // per materialized period.
        portable.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched += OnEventDispatched;
        Debug.Log("+mat");

    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        portable.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched -= OnEventDispatched;
        Debug.Log("-mat");
    }

    public override bool IsSatisfiedBy(BrainBase brain)
    {
        bool inherited = base.IsSatisfiedBy(brain);
        if (!inherited)
        {
            return false;
        }
        bool circusProxy = brain.HasCapacityOfType<KappaCircusProxy>();
        if (!circusProxy)
            return false;

        // A brain without collision info counts as grounded through the ?? true fallback.
        return brain.GetConcreteCapacityOfType<KappaCollisionInfo>()?.IsGrounded()??true;
        
    }

    public override bool CanInteract(BrainBase brain)
    {
        // Null until GetTiconds has run. When set, the group condition is pointed at this brain
        // before the base check.
        if (ticond != null)
            ticond.groupOf.reference = brain;
        return base.CanInteract(brain);
    }
    protected override void InteractionBecameUnavailableForSelection(BrainBase brain)
    {
        ticond.groupOf.reference = brain;
        base.InteractionBecameUnavailableForSelection(brain);
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        KappaCircusProxy circusProxy = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        UpliftFormation formation = circusProxy.GetFormationOfType<UpliftFormation>();
        // The portable is set on the formation before the formation is handed to the proxy.
        formation.portable = portable;
        circusProxy.SetFormation(formation);
        SetFindable(false);

    }


    #region events
    void OnEventDispatched(object sender,int eventHash)
    {
        // Event hashes other than DROPPED and POSITIONED are ignored.
        if (eventHash == GameplayEvents.DROPPED)
            OnPortableDropped();
        else if(eventHash == GameplayEvents.POSITIONED)
            OnPortablePositioned();
    }

    private void OnPortableDropped()
    {
        SetFindable(true);

    }
    private void OnPortablePositioned()
    {
        SetFindable(false);
    }
    #endregion
}
