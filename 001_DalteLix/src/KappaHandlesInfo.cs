/*
 * Exposes the children of a handle container as handles, by count and by index.
 */
using UnityEngine;

public class KappaHandlesInfo : KappaInfoProvider
{
    [SerializeField] Transform handleContainer;

    public int HandleCount()
    {
        return handleContainer.childCount;
    }

    public Transform GetHandle(int index)
    {
        return handleContainer.GetChild(index);
    }

    public float HorizontalDistanceFromCenterOfFarthestHandle()
    {
        // Starting at zero means an empty container yields 0. Only the absolute local x counts; y
        // is ignored.
        float maxDistance = 0;

        foreach (Transform handle in handleContainer)
        {
            var distance = Mathf.Abs(handle.localPosition.x);
            if (distance > maxDistance)
            {
                maxDistance = distance;
            }
        }

        return maxDistance;
    }
}
