/*
 * Builds a TicoutSetLostTiniesKillerActive with the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetLostTiniesKillerActive : FsmStateTicoutAction
{
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetLostTiniesKillerActive()
        {
            value = value.Value
        };
    }
}
