/*
 * Plays the configured videos in the video overlay. It queues each non-null video once the overlay
 * opens, waits for the overlay to exist and be prepared, then waits for it to be gone before
 * revealing the screen. Skipping is always refused.
 */
using System.Collections;
using TMPro;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;

public class SplashVideo : SplashSlide
{
	public DataVideo[] videos;

	public override bool canSkip() => false;

	protected override IEnumerator execSlideSpecifics()
	{
		Terbosity.flow("splashs", $"videos?");
		
		OverlayVideo ov = null;
		TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, ovl =>
		{
			ov = ovl;
			foreach (var c in videos)
			{
				if (c == null) continue;
				ov.queueVideo(c);
			}
			Terbosity.flow("splashs", $"videos!");
		});

		yield return new WaitUntil(() => ov != null);
		yield return new WaitUntil(() => ov.VideoPlayer.IsPrep);
		
		Terbosity.flow("splashs", $"videos..");
		// ov is not reassigned after the callback, so this wait ends only when the reference
		// itself compares equal to null.
		yield return new WaitUntil(() => ov == null);
		Terbosity.flow("splashs", $"videos.done");
		SingletonMono<Fader>.instance.RevealScreen(true);
	}
}
