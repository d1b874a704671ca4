/*
 * Sends musicParams to the FMOD wrapper's biome phase setter, the same call TicoutSetBGMState
 * makes, then completes.
 */
using static FmodWrapper;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetMusicParameter : Ticout
{
    public MusicParams musicParams;

    public override void Execute(System.Action onDone)
    {
        Wrapper.Biomes.setBiomePhase(musicParams);
        onDone?.Invoke();
    }
}
