/*
 * Serves formation positions from an inspector-assigned Transform array and clamps any index into
 * range, so index 7 with four entries returns the fourth.
 */
using UnityEngine;

public class KappaBallFormationPositionsInfo : KappaInfoProvider
{
    [SerializeField] private Transform[] positions;

    public Vector2 GetPositionAt(int index)
    {
        return GetTransformAt(index).localPosition;
    }

    public Transform GetTransformAt(int index)
    {
        return positions[Mathf.Clamp(index, 0, positions.Length - 1)];
    }
}
