/*
 * Tiny activable that keeps one integer spot index, read and written through SpotIndex.
 */
using UnityEngine;

public class CareWaldo : OisterCareActivableTiny
{
    int spotIndex;

    public int SpotIndex
    {
        get
        {
            return spotIndex;
        }
        set
        {
            spotIndex = value;
        }
    }
}
