/*
 * Scales a UI container on X and Y to the given recruitment radius, keeping Z at 1.
 */
using UnityEngine;

public class RecruitmentRangeFeedback : OneShotAnimotionFeedback
{
    [SerializeField] private Transform uiContainer;

    public void SetRange(float radius)
    {
        // Example: a radius of 3 sets the scale to (3, 3, 1).
        uiContainer.localScale = new Vector3(radius, radius, 1f);
    }
}
