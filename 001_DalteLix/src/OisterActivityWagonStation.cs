/*
 * Travel activity with an empty timeline and the arrival fsm name "wagon??".
 */
using System.Collections;
using UnityEngine;

public class OisterActivityWagonStation : OisterActivityTravel
{
    protected override IEnumerator ExecTimeline()
    {
        yield return null;
    }

    protected override string GetArrivalFsmName()
    {
        return "wagon??";
    }
}
