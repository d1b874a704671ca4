/*
 * Base for activities that send the player to a destination. Until the destination is in the
 * encyclopedia, the activity insists on expressing. The first run plays the subclass timeline,
 * then queues the arrival cinematic and travels to the configured miome and arrival. Later runs
 * open the metro map overlay instead. Both paths end with a two-second wait.
 */
using System.Collections;
using UnityEngine;

public abstract class OisterActivityTravel : OisterActivityBuilding
{
    [Header("travel job")]
    public SignatureVanguardia vangDestination;
    public InfoConnectorArrival arrival;

    /// <summary>
    /// get data of fsm on bouncer for the arrival timeline
    /// </summary>
    /// <returns></returns>
    protected abstract string GetArrivalFsmName();

    /// <summary>
    /// exec timeline : popcorn, textVfx, unlock difusal or feedback stuffs
    /// </summary>
    protected abstract IEnumerator ExecTimeline();



    public bool HasAlreadyTraveledOnce => Encyclopedia.Instance.Contains(vangDestination);



    protected override void setupInternal()
    {
        base.setupInternal();
        arrival.isValid();
    }

    protected override bool EvalMustExpress()
    {
        if (!HasAlreadyTraveledOnce) return true;
        return base.EvalMustExpress();
    }

    protected override IEnumerator ExecBuildingActivity()
    {

        yield return null;

        if (HasAlreadyTraveledOnce)
        {
            OverlayMapMetro.callFromVillage();
            // Waits until the overlay reports open, so the final two-second wait starts only once
            // the map is shown.
            yield return new WaitUntil(() => TiniesOverlay.IsOverlayOpened(TiniesOverlays.mapMetro));
        }
        else
        {
            yield return ExecTimeline();
            travelTo();
        }

        yield return new WaitForSeconds(2f);

    }

    void travelTo()
    {
        new TicoutQueueCinematicEvent()
        {
            fsmName = GetArrivalFsmName()
        }.Execute();

        new TicoutTravelToSpecific()
        {
            miome = arrival.Miome,
            arrival = arrival.arrival
        }.Execute();
    }
}
