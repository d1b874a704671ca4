/*
 * Builds a TicoutOpenHatchLadder from the OisterHatchLadder component on the chosen game object;
 * hatchLadder must hold a game object, since its Value is used without a null check.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOpenHatchLadder : FsmStateTicoutAction
{
    [CheckForComponent(typeof(OisterHatchLadder))]
    public FsmGameObject hatchLadder;

    protected override Ticout CreateTicout()
    {
        return new TicoutOpenHatchLadder()
        {
            hatchLadder = hatchLadder.Value.GetComponent<OisterHatchLadder>(),            
        };
    }
}
