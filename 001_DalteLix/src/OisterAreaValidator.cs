/*
 * Evaluates a set of area conditions tied to the sibling OisterAreaTinyTracker and caches the
 * result in satisfied. While active it re-evaluates on every tracker change and can show the
 * conditions' visuals at ticondsPosition. Deactivation unsubscribes and hides them. Setup
 * activates it according to startActive, and dematerialize switches it off.
 */
using DalteLix.Tico;
using UnityEngine;

[RequireComponent(typeof(OisterAreaTinyTracker))]
public class OisterAreaValidator : OisterBase
{
    [SerializeField] private bool startActive;
    [SerializeField] private bool showTiconds = true;
    [SerializeField] [VisibleWhenBool("showTiconds", true)] private Transform ticondsPosition;
    [SerializeField][SerializeReference][SubclassSelector] private TicondArea[] ticonds;


	
    [SerializeField][ReadOnly] private bool satisfied;

    private bool active;
    private OisterAreaTinyTracker tracker;

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        foreach (TicondArea ticond in ticonds)
        {
            if (ticond != null)
            {
                // Each non-null condition gets the sibling tracker as its area when the instance
                // is validated.
                ticond.area = GetComponent<OisterAreaTinyTracker>();
            }
        }
    }

    protected override void onEnabled()
    {
        base.onEnabled();
    }

    protected override void build()
    {
        base.build();
        satisfied = false;
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        SetAreaActive(startActive);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        SetAreaActive(false);
    }

    public void SetAreaActive(bool value)
    {
        // A repeated call with the same value is ignored, so the onChange handler is never added
        // twice or removed when absent.
        if (active == value) { return; }
        active = value;

        // The tracker is fetched lazily on the first real switch.
        if (tracker == null) { tracker = GetComponent<OisterAreaTinyTracker>(); }

        if (value)
        {
            tracker.onChange += OnAreaChanged;
            // Evaluates once right away, because tinies may already be inside before any change
            // fires.
            Evaluate();
            if (showTiconds)
            {
                
                // ticondsPosition has to be assigned whenever showTiconds is true.
                TicondVisualUtility.Display(ticonds, ticondsPosition.position, false);
            }
        }
        else
        {
            tracker.onChange -= OnAreaChanged;
            TicondVisualUtility.Hide(ticonds);
        }
    }

    private void OnAreaChanged()
    {
        Evaluate();
    }

    private void Evaluate()
    {
        // Not reset on deactivation, so Satisfied keeps returning the last result while inactive.
        satisfied = TicoUtility.ConditionsAreSatisfied(ticonds);
    }

    public bool Satisfied()
    {
        return satisfied;
    }
}
