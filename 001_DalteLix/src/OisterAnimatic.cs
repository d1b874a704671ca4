/*
 * A findable object that, once found by selection, plays an animatic video and sends the player to
 * an arrival point. It records in its save blob that it has been unlocked, and an unlocked save
 * stops it from being materialized again. The arrival comes from the local spawner's connector
 * when one is set, otherwise from the connector that points into another scene.
 */
using fwp.save;
using UnityEngine;

public class OisterAnimatic : OisterFindable, iTiniesSavable
{
    [SerializeField]
    private DataAnimatic animatic;

    [Tooltip("dans la meme scene")]
    public LDTSpawnerArrival arrivalLocal;
    [Tooltip("dans une autre scene")]
    public InfoConnectorArrival arrivalOther;

    /// <summary>
    /// Save blob cast to the unlock type that createBlob builds; mustBeMaterialized allows it to be
    /// null.
    /// </summary>
    private TaveUnlockable save => SaveBlob as TaveUnlockable;

    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this);
    }



    public InfoConnectorArrival ArrivalDestination
    {
        get
        {
            if (arrivalLocal != null)
                return arrivalLocal.getConnector();

            return arrivalOther;
        }
    }

    protected override bool mustBeMaterialized()
    {
        if (save != null)
        {
            if (save.IsUnlock)
                return false;
        }

        return base.mustBeMaterialized();
    }
    public override bool IsSatisfiedBy(BrainBase brain)
    {
        return true;
    }
    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        InfoConnectorArrival arrival = ArrivalDestination;

        TicoutPlayVideo tico = new TicoutPlayVideo();
        tico.animatic = animatic;
        tico.miome = arrival.Destination;
        tico.arrival = arrival.arrival;

        // The unlock is stored before the video starts, so mustBeMaterialized already sees
        // IsUnlock on its next check.
        save.Set(true);

        tico.Execute();
    }
}
