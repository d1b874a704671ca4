/*
 * On/off clip feedback whose SetSize scales the UI container uniformly in X and Y by the radius.
 */
using UnityEngine;

public class RecruitmentCircleFeedback : OnOffAnimotionFeedback
{
    [SerializeField] Transform uiContainer;

    public void SetSize(float radius)
    {
        uiContainer.localScale = new Vector3(radius, radius, 1);
    }
}
