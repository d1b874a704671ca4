/*
 * Builds a TicoutSetSelectionWheelActive with the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetSelectionWheelActive : FsmStateTicoutAction
{
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetSelectionWheelActive() 
        {
            value = value.Value
        };
    }
}
