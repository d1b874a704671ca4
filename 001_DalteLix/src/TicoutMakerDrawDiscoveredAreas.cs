/*
 * Builds a TicoutDrawDiscoveredAreas that takes no settings from this action.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerDrawDiscoveredAreas : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutDrawDiscoveredAreas()
        {
        };
    }
}
