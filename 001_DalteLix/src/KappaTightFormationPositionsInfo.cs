/*
 * Returns formation slot transforms by index, clamping out-of-range indices to the first or last
 * slot.
 */
using UnityEngine;

public class KappaTightFormationPositionsInfo : KappaInfoProvider
{
    [SerializeField] Transform[] positions;

    public Transform GetTransformAt(int index)
    {
        return positions[Mathf.Clamp(index, 0, positions.Length - 1)];
    }
}
