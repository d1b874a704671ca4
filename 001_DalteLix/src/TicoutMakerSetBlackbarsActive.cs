/*
 * Builds a TicoutSetBlackbarsActive with the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetBlackbarsActive : FsmStateTicoutAction
{
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetBlackbarsActive()
        {
            value = value.Value
        };
    }
}
