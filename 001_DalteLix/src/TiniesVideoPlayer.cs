/// <summary>
/// A streaming video player that logs verbosely when the menuing or universal video verbosity
/// sections are toggled. It takes its volume from the DataAnimatic attached to the video data when
/// there is one. It sends its audio to the static UnityAudioPlayer.aPlayer.
/// </summary>
public class TiniesVideoPlayer : UVideoStreaming
{
    public override bool isVerbose()
    {
        return base.isVerbose()
            || fwp.verbosity.Verbosity.isToggled(TerbositySection.menuing)
            || fwp.verbosity.Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Video);
    }

    protected override float SolveVolume()
    {
        float volume = base.SolveVolume();
        var tiniesData = Data as OverlayVideo.TiniesVideoData;
        if (tiniesData != null)
        {
            var animatic = tiniesData.deets as DataAnimatic;
            if (animatic != null)
            {
                volume = animatic.volume;
            }
        }
        return volume;
    }

    protected override MultiplatformVideoPlayer.iAudio fetchAudio()
    {
        return UnityAudioPlayer.aPlayer;
    }
}
