/*
 * Builds a ticout that passes a portal reactor and a marker id for a timeline jump to that marker.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerTimelineJumpMarker : FsmStateTicoutAction
{
    public PopcornPortalReactor reactor;
    public string markerIso;

    protected override Ticout CreateTicout()
    {
        return new TicoutTimelineJumpMarker()
        {
            portalReactor = this.reactor,
            markerIso = this.markerIso
        };
    }
}
