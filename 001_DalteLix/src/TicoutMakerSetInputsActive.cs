/*
 * Builds a TicoutSetInputsActive that applies one bool to the listed buttons and D-pads; both
 * arrays are shared by reference.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetInputsActive : FsmStateTicoutAction
{
    public FsmBool value;
    public InputButtons[] buttons;
    public InputDPad[] dpads;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetInputsActive()
        {
            value = value.Value,
            buttons = buttons,
            dpads = dpads,
        };
    }
}
