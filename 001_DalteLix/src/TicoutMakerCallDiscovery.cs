/*
 * Ticout action that calls the discovery display, passing the identity signature and the
 * encyclopedia item through unchanged.
 */
using DalteLix.Tico;

public class TicoutMakerCallDiscovery : FsmStateTicoutAction
{
    public DataSignature identityToDisplay;
    public SignatureEncyclopedia itemToDisplay;

    protected override Ticout CreateTicout()
    {

        return new TicoutCallDiscovery()
        {
            identityToDisplay = identityToDisplay,
            itemToDisplay = itemToDisplay
        };
    }
}
