/*
 * Builds a ticout that passes the disabled flag, true by default, together with the target
 * vanguardia.
 */
using DalteLix.Tico;

public class TicoutMakerSetVanguardiaDisable : FsmStateTicoutAction
{
    public bool disabled = true;
    public SignatureVanguardia vangTarget;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetVanguardiaDisable
        {
            disabled = disabled,
            vangTarget = vangTarget
        };
    }
}
