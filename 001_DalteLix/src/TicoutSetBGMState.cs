/*
 * Passes music_params to the FMOD wrapper's biome phase setter, then completes as soon as that
 * call returns.
 */
using static FmodWrapper;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetBGMState : Ticout 
{
    public MusicParams music_params;

    public override void Execute(System.Action onDone) 
    {
        Wrapper.Biomes.setBiomePhase(music_params);
        
        onDone?.Invoke();
    }
}
