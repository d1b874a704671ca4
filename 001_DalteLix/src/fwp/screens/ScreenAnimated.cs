using System.Collections;
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// Opening and closing play the animator states of the parameters, when the screen has an
    /// animator with a controller.
    /// </summary>
    public class ScreenAnimated : ScreenObject
    {
        public class Parameters
        {
            public string state_opened = "opened";
            public string state_closed = "closed";
        }

        Animator animator;
        Parameters animParams;

        protected override void screenCreated()
        {
            base.screenCreated();
            animator = GetComponent<Animator>();
            animParams = generateAnimatedParams();
        }

        protected virtual Parameters generateAnimatedParams()
        {
            return new Parameters();
        }

        protected override IEnumerator execOpening()
        {
            yield return base.execOpening();
            yield return playState(animParams.state_opened);
        }

        protected override IEnumerator execClosing()
        {
            yield return base.execClosing();
            yield return playState(animParams.state_closed);
        }

        IEnumerator playState(string stateName)
        {
            if (animator == null || animator.runtimeAnimatorController == null)
            {
                yield break;
            }

            animator.Play(stateName);
            yield return null;

            // done when the state has played once, or when the controller moved on
            yield return new WaitUntil(() =>
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                return !info.IsName(stateName) || info.normalizedTime >= 1f;
            });
        }
    }
}
