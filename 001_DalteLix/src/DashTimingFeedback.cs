/*
 * One-shot clip feedback whose SetDuration sets the adjustable clip's duration, and does nothing
 * when no clip is assigned.
 */
using DalteLix.Animotion;
using UnityEngine;

public class DashTimingFeedback : OneShotAnimotionFeedback
{
    [SerializeField] ClipAnimotionController adjustableDurationClip;

    public void SetDuration(float value)
    {
        if (adjustableDurationClip != null)
        {
            adjustableDurationClip.duration = value;
        }
    }
}
