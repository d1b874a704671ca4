/*
 * State machine behaviour with an empty OnFootstep method, so calling it has no effect.
 */
using UnityEngine;

public class TinyStateAnimationEvent : StateMachineBehaviour
{
    public void OnFootstep() {

    }
}
