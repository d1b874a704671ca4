/*
 * Builds a TicoutSelectableOverlayDisabler for the chosen TiniesOverlays value, with a disable
 * flag passed on unchanged.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSelectableOverlayDisabler : FsmStateTicoutAction
{
    public TiniesOverlays targetToggler;
    public bool disable;

    protected override Ticout CreateTicout()
    {
        return new TicoutSelectableOverlayDisabler()
        {
            targetToggler = targetToggler,
            disable = disable,
        };
    }
}
