/*
 * Makes portalReactor react to markerIso. If that iso is already playing and replay is off, the
 * step only logs instead; it completes in both cases.
 */
using DalteLix.Singleton;
using DalteLix.Tico;

[System.Serializable]
public class TicoutTimelineJumpMarker : Ticout
{
    public const string timelineEarPrefix = "ear.";

    public PopcornPortalReactor portalReactor;
    public string markerIso;
    public bool replay;

    /// <summary>
    /// Also verbose whenever the Popcorn verbosity flag is on.
    /// </summary>
    protected override bool IsVerbose() {
        return base.IsVerbose()||Terbosity.Popcorn;
    }

    public override void Execute(System.Action onDone)
    {
        if (portalReactor.IsPlayingIso(markerIso) && !replay) {
            log($"can't replay iso @ {portalReactor.name}", portalReactor);
        }
        else portalReactor.react(markerIso);

        onDone?.Invoke();
    }
}
