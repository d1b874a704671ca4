/*
 * Builds a fader from an image whose color animates from clear to black, then checks the fade
 * states as cover and reveal run over frames. It also covers instant fades and a reveal that
 * starts mid-cover. The fader reaches its animation only through an adapter that wraps the clip
 * controller, so all three links are set while the object is inactive.
 */
using DalteLix.Anify;
using DalteLix.Animotion;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace DalteLix.Tests
{
    public class FaderTests : EngineTest
    {
        static Fader.Fader Fader()
        {
            var go = new GameObject("fader");
            // The object stays inactive until every serialized field is set, so the components
            // start with their references in place.
            go.SetActive(false);
            var image = new GameObject("black").AddComponent<Image>();
            image.transform.SetParent(go.transform);
            var clip = go.AddComponent<ClipAnimotionController>();
            SetField(clip, "_animotions", new DalteLix.Animotion.Animotion[] { new ImageColorAnimotion { target = image, start = new Color(0, 0, 0, 0), end = Color.black } });
            var adapter = new ClipAnimotionControllerAdapter();
            SetField(adapter, "animotionController", clip);
            var fader = go.AddComponent<Fader.Fader>();
            SetField(fader, "animation", adapter);
            go.SetActive(true);
            return fader;
        }

        [Fact]
        public void FadesCoverAndRevealTheScreenOverFrames()
        {
            var fader = Fader();
            Engine.Frame();
            Assert.True(fader.IsTransparent);
            // With nothing to show, the fader deactivates its own GameObject.
            Assert.False(fader.gameObject.activeSelf);

            fader.CoverScreen();
            Engine.Frames(30);
            Assert.True(fader.IsFading);
            Assert.True(fader.IsVisible);
            Assert.False(fader.IsOpaque);
            // The cover is still running after 30 frames and done within 62, so a full fade takes
            // between 31 and 62 frames.
            Engine.Frames(32);
            Assert.False(fader.IsFading);
            Assert.True(fader.IsOpaque);

            fader.RevealScreen();
            Engine.Frames(30);
            Assert.True(fader.IsFading);
            Engine.Frames(32);
            Assert.True(fader.IsTransparent);
            Assert.False(fader.gameObject.activeSelf);

            // Passing true jumps straight to the end state without running any frames.
            fader.CoverScreen(true);
            Assert.True(fader.IsOpaque);
            fader.RevealScreen(true);
            Assert.True(fader.IsTransparent);
        }

        [Fact]
        public void NewFadeTakesOverTheRunningOne()
        {
            var fader = Fader();
            Engine.Frame();

            fader.CoverScreen();
            Engine.Frames(20);
            // The reveal starts from the part-covered state: a full reveal is still running after
            // 30 frames, yet this one is done within 25.
            fader.RevealScreen();
            Engine.Frames(25);

            Assert.True(fader.IsTransparent);
            Assert.False(fader.gameObject.activeSelf);
            // The static instance still points at the same fader after the takeover.
            Assert.Same(fader, DalteLix.Fader.Fader.instance);
        }
    }
}
