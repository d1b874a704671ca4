/*
 * Builds a TicoutSetInputsBlockerActive with the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetInputsBlockerActive : FsmStateTicoutAction
{
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetInputsBlockerActive()
        {
            value = value.Value
        };
    }
}
