/*
 * Builds a two-second timeline whose signal track is bound to a timeline ear, then checks that the
 * director acts on each marker it passes. A postcard is posted at 0.1. A jump at 0.2 moves time to
 * 1, so the postcard at 0.5 is never posted. A pause at 1.5 holds the director until Play resumes
 * it and it runs to its end.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Xunit;

namespace DalteLix.Tests
{
    public class TimelineTests : EngineTest
    {
        [Fact]
        public void SignalsPostJumpAndPauseAsTheDirectorPassesThem()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);

            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.durationMode = TimelineAsset.DurationMode.FixedLength;
            timeline.fixedDuration = 2;
            var track = timeline.CreateTrack<TignalTrack>("signals");
            var seen = track.CreateMarker<TignalPostPostcard>(0.1);
            seen.postoffice = "cine";
            seen.postcard = "intro.seen";
            // m_TimeJump is the director time the jump lands on, which skips past the marker at
            // 0.5.
            track.CreateMarker<TignalTimeJump>(0.2).m_TimeJump = 1;
            var skipped = track.CreateMarker<TignalPostPostcard>(0.5);
            skipped.postoffice = "cine";
            skipped.postcard = "intro.skipped";
            track.CreateMarker<TignalTimePause>(1.5);

            var ear = new GameObject("ear").AddComponent<TignalEarTimeline>();
            var go = new GameObject("director");
            // The director is activated only after its asset and its binding are set.
            go.SetActive(false);
            var director = go.AddComponent<PlayableDirector>();
            director.playableAsset = timeline;
            director.SetGenericBinding(track, ear);
            bool stopped = false;
            director.stopped += d => stopped = true;
            go.SetActive(true);

            Engine.Frames(8);
            Assert.True(SaveViewEvents.PostCine.hasPostcard("intro.seen"));

            Engine.Frames(10);
            Assert.InRange(director.time, 1, 1.5);
            Assert.False(SaveViewEvents.PostCine.hasPostcard("intro.skipped"));

            Engine.Frames(60);
            Assert.Equal(PlayState.Paused, director.state);
            // The small range allows for the frame on which the pause is reached.
            Assert.InRange(director.time, 1.5, 1.52);

            director.Play();
            Engine.Frames(60);
            Assert.True(stopped);
        }
    }
}
