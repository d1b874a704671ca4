/*
 * Exercises the animotion controllers: a progress value in 0..1 is passed through the controller's
 * curve and fanned out to every effect in its serialized list. Each controller type takes that
 * progress from a different source: the controllable one from SetProgress, the distance one from
 * the gap between two points, and the clip one from elapsed time under a play mode. Every test
 * builds its controller through Controller<T>, which keeps the object inactive until the test has
 * filled in its fields and then activates it.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace DalteLix.Tests
{
    public class AnimotionTests : EngineTest
    {
        /// <summary>
        /// Adds the controller to an inactive object so its serialized fields are set before Awake,
        /// as a scene or prefab would have them.
        /// </summary>
        internal static T Controller<T>(params DalteLix.Animotion.Animotion[] animotions) where T : AnimotionController
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var controller = go.AddComponent<T>();
            // SetField writes the field by the name given here, so the string must match the
            // controller's own field name; the effects keep the order passed, which matters where
            // two effects touch the same property.
            SetField(controller, "_animotions", animotions);
            return controller;
        }

        [Fact]
        public void ProgressGoesThroughTheCurveToEveryEffect()
        {
            var moved = new GameObject("moved").transform;
            var group = new GameObject("group").AddComponent<CanvasGroup>();
            var image = new GameObject("image").AddComponent<Image>();
            var sprites = new[] { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
            var sheet = new GameObject("sheet").AddComponent<Image>();
            // The list holds a null slot and a ScaleAnimotion with no target; the test still
            // expects SetProgress to reach every configured effect, so neither entry may stop the
            // pass over the list.
            var controller = Controller<ControllableAnimotionController>(
                new TransformPositionAnimotion { target = moved, start = Vector3.zero, end = new Vector3(10, 0, 0) },
                null,
                new CanvasGroupAlphaAnimotion { target = group, start = 0, end = 1 },
                new ImageColorAnimotion { target = image, start = Color.black, end = Color.white },
                new ImageSpriteSheetAnimotion { target = sheet, spritesheet = sprites },
                new ScaleAnimotion());
            // A flat start tangent and an end tangent of 2 keep the curve below the straight line;
            // an unweighted Hermite curve gives Evaluate(0.5) = 0.25, so progress 0.5 moves the
            // target to x = 2.5.
            controller.curve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2));

            controller.gameObject.SetActive(true);
            // Activation alone leaves the component disabled, yet the effects already sit at their
            // start values, as the next two checks show.
            Assert.False(controller.enabled);
            Assert.Equal(Vector3.zero, moved.localPosition);
            Assert.Equal(0f, group.alpha);

            controller.SetProgress(0.5f);
            // The eased value is read back from the curve rather than hard-coded, so the checks
            // below hold whatever the curve evaluates to.
            float eased = controller.curve.Evaluate(0.5f);
            // GetProgress returns the raw input, not the eased value.
            Assert.Equal(0.5f, controller.GetProgress());
            Assert.Equal(10 * eased, moved.localPosition.x, 4);
            Assert.Equal(eased, group.alpha, 4);
            Assert.Equal(Color.Lerp(Color.black, Color.white, eased), image.color);
            // With three sprites the frame index is eased * 2 rounded, so the sheet steps through
            // frames 0..2 as eased goes from 0 to 1.
            Assert.Same(sprites[Mathf.RoundToInt(eased * 2)], sheet.sprite);

            // Out-of-range input is clamped: 3 is stored as 1, which puts every effect at its end
            // value and the sheet on its last sprite.
            controller.SetProgress(3f);
            Assert.Equal(1f, controller.GetProgress());
            Assert.Equal(new Vector3(10, 0, 0), moved.localPosition);
            Assert.Same(sprites[2], sheet.sprite);
        }

        [Fact]
        public void TransformEffectsWorkInLocalOrWorldSpace()
        {
            var parent = new GameObject("parent").transform;
            parent.position = new Vector3(100, 0, 0);
            var target = new GameObject("target").transform;
            target.SetParent(parent, false);
            var from = new GameObject("from").transform;
            var to = new GameObject("to").transform;
            to.position = new Vector3(0, 4, 0);
            to.rotation = Quaternion.Euler(0, 0, 90);
            to.localScale = new Vector3(3, 3, 3);
            // Both effects write the target's rotation; TransformAnimotion alone would give 45
            // degrees at the halfway point, so the asserted 90 shows the later effect in the list
            // wins.
            var controller = Controller<ControllableAnimotionController>(
                new TransformAnimotion { target = target, start = from, end = to },
                new TransformEulerAnglesAnimotion { target = target, local = false, start = Vector3.zero, end = new Vector3(0, 0, 180) });
            controller.gameObject.SetActive(true);

            controller.SetProgress(0.5f);

            // The parent sits at x = 100, so the expected world position (0, 2, 0), halfway
            // between the from object at the origin and the to object at (0, 4, 0), shows that
            // TransformAnimotion blends world positions; scale blends from 1 to 3 and reaches 2.
            Assert.Equal(new Vector3(0, 2, 0), target.position);
            Assert.Equal(90f, target.eulerAngles.z, 3);
            Assert.Equal(new Vector3(2, 2, 2), target.localScale);
        }

        [Fact]
        public void DistanceControllerMapsFarToZeroAndNearToOne()
        {
            var effect = new GameObject("effect").transform;
            var controller = Controller<DistanceAnimotionController>(new ScaleAnimotion { target = effect, start = Vector3.zero, end = Vector3.one });
            controller.pointA = new GameObject("a").transform;
            controller.pointB = new GameObject("b").transform;
            controller.nearDistance = 2;
            controller.farDistance = 6;
            // startEnabled is set so that the frames below update the progress with no other call.
            controller.startEnabled = true;
            controller.gameObject.SetActive(true);

            // Only x and y count here. The z of 50 is ignored, so the distance is 4, and with near
            // 2 and far 6 the progress is (6 - 4) / (6 - 2) = 0.5.
            controller.pointB.position = new Vector3(4, 0, 50);
            Engine.Frame();
            Assert.Equal(0.5f, controller.GetProgress(), 4);
            // A distance of 1 is inside nearDistance, so the progress clamps to 1 and the scale
            // reaches its end value.
            controller.pointB.position = new Vector3(0, 1, 0);
            Engine.Frame();
            Assert.Equal(Vector3.one, effect.localScale);
        }

        /// <summary>
        /// Builds a clip controller that moves its target from the origin to (1, 1, 1); the 0.5 s
        /// duration is set after activation, and the frame counts in the clip tests depend on it.
        /// </summary>
        static ClipAnimotionController Clip(ClipAnimotionController.Type type, Transform target)
        {
            var controller = Controller<ClipAnimotionController>(new TransformPositionAnimotion { target = target, start = Vector3.zero, end = Vector3.one });
            controller.type = type;
            controller.gameObject.SetActive(true);
            controller.duration = 0.5f;
            return controller;
        }

        [Fact]
        public void OneShotClipPlaysThenRewinds()
        {
            var target = new GameObject("target").transform;
            var clip = Clip(ClipAnimotionController.Type.OneShot, target);

            UniTask play = clip.PlayAsync();
            // The checks imply a fixed 1/60 s frame step: 15 frames are 0.25 s of a 0.5 s clip,
            // which gives progress 0.5, and 17 more frames pass the 30-frame end.
            Engine.Frames(15);
            Assert.Equal(0.5f, clip.GetProgress(), 3);
            Assert.True(clip.IsPlaying());
            Assert.Equal(UniTaskStatus.Pending, play.Status);
            Engine.Frames(17);
            Assert.Equal(UniTaskStatus.Succeeded, play.Status);
            Assert.False(clip.IsPlaying());
            // A finished one-shot clip completes its task, stops playing and disables itself, and
            // it leaves the target at the end value.
            Assert.False(clip.enabled);
            Assert.Equal(Vector3.one, target.localPosition);

            UniTask rewind = clip.RewindAsync();
            // Halving the time scale right after the rewind starts doubles its length to 60
            // frames, so 62 frames are enough to get back to the origin.
            clip.SetTimeScale(0.5f);
            Engine.Frames(62);
            Assert.Equal(UniTaskStatus.Succeeded, rewind.Status);
            Assert.Equal(Vector3.zero, target.localPosition);
        }

        [Fact]
        public void LoopRestartsAndPingPongTurnsBack()
        {
            var looped = Clip(ClipAnimotionController.Type.Loop, new GameObject("looped").transform);
            var bounced = Clip(ClipAnimotionController.Type.PingPong, new GameObject("bounced").transform);
            looped.Play();
            bounced.Play();

            // 30 frames complete one cycle and 15 more reach its middle, so both clips read about
            // 0.5.
            Engine.Frames(30 + 15);

            Assert.True(looped.IsPlaying());
            Assert.True(bounced.IsPlaying());
            Assert.InRange(looped.GetProgress(), 0.45f, 0.55f);
            Assert.InRange(bounced.GetProgress(), 0.45f, 0.55f);
            Engine.Frames(10);
            // Ten frames add a third of a cycle: the loop climbs to about 0.83, while the
            // ping-pong, now running backwards, drops to about 0.17.
            Assert.True(looped.GetProgress() > 0.6f);
            Assert.True(bounced.GetProgress() < 0.4f);

            bounced.Pause();
            float paused = bounced.GetProgress();
            // Pausing freezes the progress through later frames.
            Engine.Frames(5);
            Assert.Equal(paused, bounced.GetProgress());
        }
    }
}
