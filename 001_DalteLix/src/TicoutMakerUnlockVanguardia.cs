/*
 * Builds a ticout that unlocks the vanguardia identified by the given signature.
 */
using DalteLix.Tico;

public class TicoutMakerUnlockVanguardia : FsmStateTicoutAction
{
    public SignatureVanguardia signature;

    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockVanguardia
        {
            vangSignature = signature
        };
    }
}
