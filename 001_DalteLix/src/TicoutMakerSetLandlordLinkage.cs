/*
 * Builds a TicoutSetLandlordLinkage for the selected brain, passing on two plain bools: link and
 * moveToBidonville.
 */
using HutongGames.PlayMaker;

public class TicoutMakerSetLandlordLinkage : FsmStateTicoutAction
{
    public BrainSelector brain;

    public bool link;
    public bool moveToBidonville;

    protected override DalteLix.Tico.Ticout CreateTicout()
    {
        return new TicoutSetLandlordLinkage()
        {
            brain = brain,
            moveToBidonville = moveToBidonville,
            link = link
        };
    }
}
