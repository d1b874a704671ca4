/*
 * A quick-time event in which a button must be held and released while the held time lies inside
 * successRange. optiUpdate adds frame time to timeProgress only while the button is held. OnButton
 * judges each release: it completes, fails, reports an early release, or relaunches depending on
 * the flags, then resets the timer. OnLaunch clears the timer and hold state for a fresh attempt.
 */
using System;
using UnityEngine;

public class HoldButtonQTE : ButtonQTE
{
    public Action pressedDown;
    public Action pressUpEarly;

    /// <summary>
    /// Releases shorter than this many seconds count as accidental. When timing failures are on,
    /// they fire pressUpEarly instead of failing.
    /// </summary>
    [SerializeField] private float safety = 0.2f;
    [SerializeField] private Vector2 successRange = new Vector2(1, 2); 
    [SerializeField] private bool failOnWrongButtonPress = true; 
    [SerializeField] private bool failOnWrongTiming = true;
    
    private bool timeGrow = false;
    [SerializeField][ReadOnly] private float timeProgress = 0f;

    [SerializeField][ReadOnly] private bool isButtonHeld = false;

    // Properties
    public Vector2 SuccessRange { get { return successRange; } set { successRange = value; } }
    public float TimeProgress { get => timeProgress; set => timeProgress = value; }

    protected override void OnLaunch()
    {
        timeGrow = true;
        timeProgress = 0f;
        isButtonHeld = false;
    }

    protected override bool OnButton(InputButtons type, bool status)
    {
        if (type == button)
        {
            if (status) // Key down
            {
                isButtonHeld = true;
                pressedDown.Invoke();
            }
            else // Key released
            {
                isButtonHeld = false;
                // Both bounds are inclusive. With the default range 1–2, a release at 1.0 s or 2.0
                // s succeeds and one at 2.1 s does not.
                if (timeProgress >= successRange.x && timeProgress <= successRange.y)
                {
                    MarkAsCompleted();
                }
                else if (failOnWrongTiming)
                {
                    if (timeProgress >= safety)
                    {
                        MarkAsFailed();
                    }
                    else
                    {
                        pressUpEarly.Invoke();
                    }
                }
                else
                {
                    // With timing failures off, a mistimed release restarts the attempt through
                    // Launch instead of ending it.
                    ReLaunch();
                }
                // Reset after every release, whatever the outcome.
                timeProgress = 0f;
            }
        }
        else if (failOnWrongButtonPress & status) MarkAsFailed();

        return true;
    }

    private void ReLaunch()
    {
        Launch();
    }

    protected override void optiUpdate()
    {
        if (isButtonHeld)
        {
            timeProgress += (timeGrow ? 1 : -1) * Time.deltaTime;

            // The hard limit is y + 2x, so with the range (1, 2) a hold fails once it reaches 4 s.
            if (timeProgress >= successRange.y + successRange.x * 2)
            {
                if (failOnWrongTiming)
                {
                    MarkAsFailed();
                }
            }
            else if (timeProgress <= 0f)
            {
                timeProgress = 0f;
                timeGrow = true;
            }
        }

        base.optiUpdate();
    }
}
