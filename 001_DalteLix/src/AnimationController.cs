/*
 * Drives a progress value from 0 to 1 over a set duration, stepped once per frame inside a
 * coroutine by frame time and a scale factor. The caller runs StartAnimation as a coroutine and
 * reads progress while IsPlaying is true.
 */
using System.Collections;
using UnityEngine;

public class AnimationController
{
    public float progress { get; private set; } // 0 .. 1

    private float speed;
    private float timeScale;
    private bool playing;
    
    public AnimationController()
        :this( 1f )
    {
    }
    
    public AnimationController( float duration )
    {
        SetDuration( duration );
        timeScale = 1f;
    }
    
    public void SetDuration( float duration )
    {
        // speed is progress per second, so a duration of 2 gives 0.5 and a full run of 2 seconds
        // at a scale of 1.
        speed = ComputeSpeed( duration );
    }

    private float ComputeSpeed( float duration )
    {
        return 1f / duration;
    }

    public void SetTimeScale( float value )
    {
        timeScale = value;
    }

    public IEnumerator StartAnimation()
    {
        progress = 0f;    // reset progress
        playing = true;

        // Each step follows a one-frame wait. MoveTowards clamps at exactly 1, which is why Done
        // can compare with 1f. A StopAnimation during the wait still lets one more step apply
        // before the loop exits.
        do {
            yield return null;  // wait one frame
            progress = Mathf.MoveTowards( progress, 1f, speed * Time.deltaTime * timeScale );
        }
        while ( progress < 1f && playing );

        playing = false;
    }

    public void StopAnimation()
    {
        playing = false;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public bool Done()
    {
        return progress == 1f;
    }
}
