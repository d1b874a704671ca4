/*
 * Obsolete splash helper whose execSplash opens the video overlay, queues the given videos and
 * waits for playback to finish.
 */
using System;
using System.Collections;

using UnityEngine;

[Obsolete]
public class SplashsMind : TiniesObject
{
    /// <summary>
    /// Only ever set to true, in build, so it stays true once any instance has been built.
    /// </summary>
    public static bool existed { get; private set; }

    public DataVideo   arte;

    public DataVideo   darjeeling;

    protected override void build()
    {
        base.build();

        existed = true;
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        Terbosity.flow("splashs", "setup");
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
    }

    public static IEnumerator execSplash(DataVideo[] videos, Action onPlay = null)
    {
        Terbosity.flow("splashs", "videos?");

        OverlayVideo ov = null;
        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, ovl =>
        {
            ov = ovl;
            foreach (var video in videos)
            {
                if (video == null)
                {
                    continue;
                }

                ov.queueVideo(video);
            }

            Terbosity.flow("splashs", "videos!");
        });

        // The overlay arrives through the callback, so the coroutine waits for it first, then for
        // the player to report IsPrep, and only then invokes onPlay.
        yield return new WaitUntil(() => ov != null);
        
        yield return new WaitUntil(() => ov.VideoPlayer.IsPrep);
        
        onPlay?.Invoke();

        Terbosity.flow("splashs", "videos..");

        // Ends once the local overlay reference compares equal to null.
        yield return new WaitUntil(() => ov == null);
        
        Terbosity.flow("splashs", "videos.done");
    }
}
