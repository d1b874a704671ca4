/*
 * Ticond state action that builds an encyclopedia unlock condition for the configured signature.
 */
using DalteLix.Tico;

public class TicondMakerUnlockEncyclopedia : FsmStateTicondAction {
    public  SignatureEncyclopedia identity ;
    protected override Ticond CreateTicond() {
        return new TicondEncycloUnlock() {
            signature = identity
        };
    }
}
