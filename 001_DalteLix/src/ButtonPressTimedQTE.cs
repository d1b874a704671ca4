/*
 * A timing quick-time event in which a cursor, timeProgress, sweeps from 0 to 1 over
 * windowDuration seconds. At the top it either bounces back (pingPong) or wraps to 0. Pressing the
 * button while the cursor lies inside normalizedSuccessRange completes the event. A press outside
 * that range fails the event or restarts it.
 */
using UnityEngine;

public class ButtonPressTimedQTE : ButtonQTE
{
    [SerializeField]
    private float windowDuration = 1;

    [SerializeField] 
    private bool pingPong = true;

    [SerializeField]
    private Vector2 normalizedSuccessRange = new Vector2(0.4f, 0.6f);

    [SerializeField] 
    private bool failOnWrongButtonPress = true;
    [SerializeField]
    private bool failOnWrongTiming = true;

    private bool timeGrow;
    /// <summary>
    /// The cursor position, kept within 0 to 1 by optiUpdate.
    /// </summary>
    private float timeProgress;

    protected override void OnLaunch()
    {
        timeGrow = true;
        timeProgress = 0;
    }

    protected override bool OnButton(InputButtons type, bool status)
    {
        if (!status)
            return false;

        if (type == button)
        {
            if (normalizedSuccessRange.x <= timeProgress && timeProgress <= normalizedSuccessRange.y)
            {
                progress = 1;
            }
            else if (failOnWrongTiming)
            {
                MarkAsFailed();
            }
            else
            {
                // Launch resets timer, progress and, through OnLaunch, the cursor, so a mistimed
                // press starts the sweep over.
                ReLaunch();
            }
        }
        else if (failOnWrongButtonPress)
        {
            MarkAsFailed();
        }

        return true;
    }

    void ReLaunch()
    {
        Launch();
    }

    protected override void optiUpdate()
    {
        // With windowDuration 1 at 60 frames per second, the cursor moves about 0.0167 per frame,
        // downward while timeGrow is false.
        timeProgress += (timeGrow ? 1 : -1) * (1/windowDuration) * Time.deltaTime;

        if (timeProgress >= 1)
        {
            if (pingPong)
            {
                timeProgress = 1;
                timeGrow = false;
            }
            else
            {
                timeProgress = 0;
            }
        }
        else if (timeProgress <= 0)
        {
            timeProgress = 0;
            timeGrow = true;
        }
        
        base.optiUpdate();
    }

    public void RandomizeSuccessRange()
    {
        // Starts are capped at 0.8 so the 0.2-wide range ends at most at 1, inside the sweep.
        float randomStart = UnityEngine.Random.Range(0f, 0.8f);
        normalizedSuccessRange = new Vector2(randomStart, randomStart + 0.2f);
    }
}
