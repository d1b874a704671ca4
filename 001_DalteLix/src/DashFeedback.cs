/*
 * One-shot clip feedback whose SetSize stretches only the container's Y scale.
 */
using UnityEngine;

public class DashFeedback : OneShotAnimotionFeedback
{
    [SerializeField] Transform container;

    public void SetSize(float value)
    {
        container.localScale = new Vector3(container.localScale.x, value, container.localScale.z);
    }
}
