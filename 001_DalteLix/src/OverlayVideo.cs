/*
 * Plays a queue of videos inside a skippable overlay. Callers either use callVideo, which opens
 * the overlay and queues one video, or queue videos directly. Animatics are wrapped with subtitles
 * on; other videos get skip and loop off. Before opening, the fader covers the screen, unless the
 * NoVideo flag closes the overlay at once. After opening, execPile mutes in-game music and
 * ambience, waits for a stable framerate plus one second, then plays entries one at a time from
 * the front. Each entry wires the player's callbacks to the subtitles and the fader. Once the
 * queue is empty, the cover fades out and the overlay closes; closing unmutes audio and raises
 * onQueueEmptied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static FmodWrapper;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class OverlayVideo : OverlaySkippable {
	[Header("debug")]
	[SerializeField] DataAnimatic
		debugVideo;

	[Header("platform.players")]
	[SerializeField] MultiplatformVideoPlayer
		video_switch;
	[SerializeField] MultiplatformVideoPlayer
		video_desktop;


	List<TiniesVideoData>
		queue = new List<TiniesVideoData>();


    public override bool isVerbose => base.isVerbose || Terbosity.Video;


    public event Action onQueueEmptied;



    public class TiniesVideoData : MultiplatformVideoPlayer.VideoData {
		/// <summary>
		/// True when the wrapped video data is a DataAnimatic.
		/// </summary>
		public bool IsAnimatic => deets as DataAnimatic != null;

		public DataAnimatic TiniesDeets => deets as DataAnimatic;

		public void markPlayedEnded() {
            // Does nothing when no achievements instance exists.
            TiniesAchievements.Instance?.on_animatic(TiniesDeets);
        }
    }

    public MultiplatformVideoPlayer VideoPlayer {
		get {
			// Returns video_desktop; this getter does not read video_switch.
			return video_desktop;
		}
	}

	public void queueVideo(DataVideo deets) {
        // A null argument fails the pattern and goes to queueVideoCommon.
        if( deets is DataAnimatic a ) {
			queueVideoAnimatics(a);
        } else {
			queueVideoCommon(deets);
		}
	}

	void queueVideoAnimatics(DataAnimatic animatic) {
		// Catches a null passed directly, for example an unset debugVideo.
		if(animatic == null) {
			Debug.LogError("no data animatic given in param ?", this);
			Debug.LogError("context that called this animatic wasn't properly setup : check DataAnimatic integration");
			return;
		}
        var dat = new TiniesVideoData {
            deets = animatic,

			subtitles = true
        };
        queueVideo(dat);
	}

	void queueVideoCommon( DataVideo dv, bool skip = false, bool loop = false ) {
		var dat = new TiniesVideoData {
			deets = dv,
			skippable = skip,
			looping = loop
		};
		queueVideo(dat);
    }

	void queueVideo( TiniesVideoData dat ) {
		queue.Add(dat);
		log("\t+queue: " + dat.UID);
	}

    protected override bool isInteractable() {
        // While the player is preparing, the overlay counts as interactable whatever the base
        // says.
        if(VideoPlayer.IsPrep)
			return true;

        return base.isInteractable();
    }

    protected override void screenSetupDebug() {
        base.screenSetupDebug();
		queueVideoAnimatics(debugVideo);
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        if(queue.Count <= 0)
			Debug.LogWarning("opening overlay but no video are queued ??");

		// With NoVideo set, the overlay closes without covering the screen or playing anything.
		if(TiniesStatics.NoVideo) {
			Debug.LogWarning("NoVideo.flag");
			cleanup();
			return;
        }

		DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.CoverScreen();
    }
    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        if(VideoPlayer == null) {
			Debug.LogWarning("/? no video player");
			cleanup();
			return;
        }

        log("video.open:exec.pile");
        StartCoroutine( execPile() );
    }

    protected override void solveSkipped() {
        base.solveSkipped();

		// Runs after the base has hidden the skip prompt.
		VideoPlayer.doVideoSkip(false);
    }

    IEnumerator execPile() {
		if(VideoPlayer == null) {
			Debug.LogError("/! no video player");
            yield break;
        }

        Wrapper.setMuteIGMusicAndAmb(true,"video.play");

		log("exec.stability..");
		yield return GameSetup.WaitForStableFramerate();

        log("exec.breath..");
        yield return new WaitForSeconds(1f);

        log($"exec.queue x{queue.Count}");
        // Termination depends on execQueueElement removing the front entry. Entries queued during
        // playback are played in this same pass.
        while (queue.Count > 0) {
            yield return execQueueElement();
        }

        log("queue.empty\tfading COVER");
        if(DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance != null) {
            var _fader = DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.CoverScreen(false);
			// Waits for the reveal fade to finish before cleanup closes the overlay.
			yield return new WaitUntil( () => !_fader.IsFading );
        }



		cleanup();
    }

	IEnumerator execQueueElement() {
		TiniesVideoData videoData = queue[0];
		Terbosity.flow("video.queue", "play:"+videoData.UID);
		log($"\t---------------> solving queued element : <b>{videoData.UID}</b>");

        // The entry is marked played before playback starts; markPlayedEnded runs only on the end
        // callback.
        videoData.deets.markPlayed();
        
        // default behaviours
        ResetSkip();
		// These handlers are assigned with =, so each entry replaces the previous entry's
		// handlers.
		VideoPlayer.onVideoSetup = success => {
            log($"video.onVideoSetup(success?{success})");
            if(success && videoData.IsAnimatic) {
				(CommonUiMgr.instance.subtitles)?.prepSubtitle(videoData.deets as DataAnimatic);
			}
		};
		VideoPlayer.onVideoPlaybackStart = () => {
            log($"video.playback.START\t@{videoData.UID}");

            CircleFadeTransition.instance.forceVisible();

            DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.RevealScreen(false);
            // On a failed video, the skip prompt is shown and subtitles are not started.
            if(VideoPlayer.IsFail) {
                revealSkip();
                return;
            }

            (CommonUiMgr.instance.subtitles)?.event_videoStarted();
        };
		VideoPlayer.onVideoPlaybackEnd = () => {
			log($"video.playback.END\t@{videoData.UID}");
			(CommonUiMgr.instance.subtitles)?.event_videoEnded();
			videoData.markPlayedEnded();
		};
		VideoPlayer.onVideoUpdate = (timecode) => {
			(CommonUiMgr.instance.subtitles)?.event_videoUpdate(timecode);
		};
        VideoPlayer.onVideoSkipped += () => {
            log($"video.playback.SKIP");
        };

		yield return VideoPlayer.execPlayer(videoData);

		// The count check avoids RemoveAt on a list that was emptied meanwhile.
		if(queue.Count > 0) {
			log($"unqueue: {videoData.UID}");
			queue.RemoveAt(0);
        }

        log($"queue remaining x{queue.Count}");
        foreach(TiniesVideoData q in queue) {
            log($"- {q.UID}");
        }
    }

    void cleanup() {
		log("video.cleanup");
		if(skipInput != null)
			skipInput.DisappearInstantly();

		log("video.cover screen");
        (CommonUiMgr.instance.subtitles)?.wipe();

        log("video.close");
		close();
    }

	protected override void reactBeforeClosing() {
		base.reactBeforeClosing();
        Wrapper.setMuteIGMusicAndAmb(false, "video.end");
		onQueueEmptied?.Invoke();
	}


    public static void callVideo(DataVideo deet, Action<OverlayVideo> onLoaded) {
        // If the opened screen is not an OverlayVideo, nothing is queued and onLoaded receives
        // null.
        TiniesOverlay.openOverlay(TiniesOverlays.video, (TiniesOverlay ovl) => {
            var video = ovl as OverlayVideo;
            if (video != null) {
				DataAnimatic animatic = deet as DataAnimatic;
				if(animatic != null) {
					video.queueVideoAnimatics(animatic);
				}
				else
					video.queueVideoCommon(deet);
			}
            onLoaded?.Invoke(video);
        });
    }
}
