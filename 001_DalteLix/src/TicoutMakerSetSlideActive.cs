/*
 * Builds a ticout that shows or hides a slide, reading the FSM values once at creation;
 * alphaFadeDuration defaults to one second.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetSlideActive : FsmStateTicoutAction
{
    public PowerPointSlide slide;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetSlideActive
        {
            slide = slide,
            value = value.Value,
            alphaFadeDuration = alphaFadeDuration.Value,
        };
    }

    public FsmFloat alphaFadeDuration = 1f;
}
