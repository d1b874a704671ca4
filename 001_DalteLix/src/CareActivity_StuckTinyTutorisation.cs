/*
 * Stuck-tiny activity whose initialization just reports whether the village is active.
 */
using UnityEngine;

public class CareActivity_StuckTinyTutorisation : CareActivity_StuckTiny
{
    public override bool InitializeObject()
    {
        return IsVillageActive();
    }
}
