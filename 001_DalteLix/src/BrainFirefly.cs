/*
 * Brain whose follow pivot is simply its own transform.
 */
using UnityEngine;

public class BrainFirefly : BrainBase
{
    public Transform getFollowPivot()
    {
        return transform;
        
    }
}
