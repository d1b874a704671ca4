/// <summary>
/// Multiplies volume by TiniesUserConfs.audio_volume_master when it is set, otherwise uses the base
/// factor.
/// </summary>
public class TiniesAudioPlayer : UAudioStreaming
{
    protected override float SolveInternalVolumeFactor()
    {
        if (TiniesUserConfs.audio_volume_master != null)
        {
            return TiniesUserConfs.audio_volume_master.get();
        }
        return base.SolveInternalVolumeFactor();
    }
}
