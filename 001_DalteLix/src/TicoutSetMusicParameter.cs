using static FmodWrapper;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetMusicParameter : Ticout
{
    public MusicParams musicParams;

    /// <summary>
    /// This step never invokes onDone after setting the phase.
    /// </summary>
    public override void Execute(System.Action onDone)
    {
        Wrapper.Biomes.setBiomePhase(musicParams);
    }
}
