/*
 * Overrides the base timeline to wait one frame and returns an empty arrival name.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityAerodrome : OisterActivityTravel
{
    protected override IEnumerator ExecTimeline()
    {
        yield return null;
    }

    protected override string GetArrivalFsmName() => string.Empty;
} // OisterActivityAerodrome
