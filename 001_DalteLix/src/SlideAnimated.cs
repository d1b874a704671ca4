using System.Collections;
using DalteLix.Animotion;
using UnityEngine;

/// <summary>
/// slide playing the "play" state of its animator
/// </summary>

public class SlideAnimated : SplashSlide {
    [SerializeField] Animator animator;

    /// <summary>
    /// Only trigger parameters count; another parameter named "play" does not.
    /// </summary>
    private bool HasTrigger(Animator anim, string name) {
        foreach(AnimatorControllerParameter item in anim.parameters) {
            if(item.type == AnimatorControllerParameterType.Trigger && item.name == name) {
                return true;
            }
        }
        return false;
    }

    private bool IsAnimatorSetupProperly() {
        if(animator == null) return false;

        if(!HasTrigger(animator, "play")) return false;

        if(animator.runtimeAnimatorController == null) {
            return false;
        }

        return true;
    }


    protected override IEnumerator execSlideSpecifics() {
        /// consider it's not animated properly and wait
        if(!IsAnimatorSetupProperly()) {
            // A missing animator, controller or "play" trigger waits 3 seconds in place of the
            // animation.
            yield return new WaitForSeconds(3);
        } else {

            animator.SetTrigger("play");
            // Waits to enter and then leave the "play" state on layer 0; a state with another name
            // never ends this wait.
            yield return new WaitUntil(() => {
                /// returns true when the animator has reached the play state
                return animator.GetCurrentAnimatorStateInfo(0).IsName("play");
            });

            yield return new WaitUntil(() => {
                /// returns true when the animator has left the play state
                return !animator.GetCurrentAnimatorStateInfo(0).IsName("play");
            });
        }
    }
}
