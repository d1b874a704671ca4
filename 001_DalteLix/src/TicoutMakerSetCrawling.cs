/*
 * Builds a TicoutSetCrawling for the selected brain; crawlState defaults to true and fills the
 * ticout's crawl field.
 */
using HutongGames.PlayMaker;

public class TicoutMakerSetCrawling : FsmStateTicoutAction
{
    public BrainSelector brainTarget;
    public bool crawlState = true;

    protected override DalteLix.Tico.Ticout CreateTicout()
    {
        return new TicoutSetCrawling()
        {
            brain = brainTarget,
            crawl = crawlState,
        };
    }
}
