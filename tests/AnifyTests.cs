/*
 * Runs UniversalAnimatorComponent over three back-ends: an AnimatorAdapter that toggles one bool
 * between two named states, a ClipAnimotionControllerAdapter that forwards to a scale animation,
 * and no adapter at all. Each test sets up the adapter by private field name and wraps it in a
 * component. It then calls Reset, SetFull, PlayAsync, Rewind and IsPlaying and checks the
 * animator's state, its bool or the target's scale. Between calls it steps frames with
 * Engine.Frames.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Animotion;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class AnifyTests : EngineTest
    {
        /// <summary>
        /// Hands a new component a prepared adapter through its universalAnimator field, so a test
        /// needs no scene setup.
        /// </summary>
        static UniversalAnimatorComponent Component(UniversalAnimator adapter)
        {
            var component = new GameObject("animated").AddComponent<UniversalAnimatorComponent>();
            SetField(component, "universalAnimator", adapter);
            return component;
        }

        [Fact]
        public void AnimatorAdapterDrivesOneBoolBetweenTwoStates()
        {
            var animator = new GameObject("door").AddComponent<Animator>();
            var adapter = new AnimatorAdapter();
            // Both the bool's name and its StringToHash value are set, because the fields are
            // filled by name and nothing here derives one from the other.
            SetField(adapter, "animator", animator);
            SetField(adapter, "boolParameter", "open");
            SetField(adapter, "boolParameterHash", Animator.StringToHash("open"));
            SetField(adapter, "originStateName", "Closed");
            SetField(adapter, "finalStateName", "Opened");
            var component = Component(adapter);

            component.Reset();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
            Assert.False(component.IsPlaying());

            UniTask play = component.PlayAsync();
            Assert.True(animator.GetBool("open"));
            // The test moves the animator into Opening and then Opened itself. The play is still
            // pending three frames into Opening and has succeeded two frames after Opened.
            animator.Play("Opening");
            Engine.Frames(3);
            Assert.True(component.IsPlaying());
            Assert.Equal(UniTaskStatus.Pending, play.Status);
            animator.Play("Opened");
            Engine.Frames(2);
            Assert.Equal(UniTaskStatus.Succeeded, play.Status);

            // Rewind clears the bool, and SetFull jumps straight to the final state.
            component.Rewind();
            Assert.False(animator.GetBool("open"));
            component.SetFull();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Opened"));

            // A disabled animator is not jumped to a state.
            animator.enabled = false;
            component.Reset();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Opened"));
        }

        [Fact]
        public void ClipAdapterForwardsToItsController()
        {
            var target = new GameObject("target").transform;
            var clip = AnimotionTests.Controller<ClipAnimotionController>(new ScaleAnimotion { target = target, start = Vector3.zero, end = Vector3.one });
            clip.gameObject.SetActive(true);
            var adapter = new ClipAnimotionControllerAdapter();
            SetField(adapter, "animotionController", clip);
            var component = Component(adapter);

            component.SetFull();
            Assert.Equal(Vector3.one, target.localScale);
            component.Reset();
            Assert.Equal(Vector3.zero, target.localScale);

            UniTask play = component.PlayAsync();
            // The play lasts more than 30 frames and no more than 62, so the check at 30 sees it
            // running and the one after 32 more sees it done.
            Engine.Frames(30);
            Assert.True(component.IsPlaying());
            Engine.Frames(32);
            Assert.Equal(UniTaskStatus.Succeeded, play.Status);
            Assert.False(component.IsPlaying());

            component.Rewind();
            // Rewinding runs back over the same span, so after another 62 frames the scale is at
            // its start again.
            Engine.Frames(62);
            Assert.Equal(Vector3.zero, target.localScale);
        }

        [Fact]
        public void EmptyComponentDoesNothing()
        {
            var component = new GameObject("empty").AddComponent<UniversalAnimatorComponent>();

            // With no adapter set, Play must not throw, and PlayAsync returns a task that has
            // already completed.
            component.Play();
            UniTask play = component.PlayAsync();

            Assert.Equal(UniTaskStatus.Succeeded, play.Status);
            Assert.False(component.IsPlaying());
        }
    }
}
