/*
 * Builds a TicoutSetBGMState that carries the MusicParams value set in the inspector.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetBGMState : FsmStateTicoutAction
{
    public FmodWrapper.MusicParams music_params;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetBGMState()
        {
            music_params = music_params,
        };
    }
}
