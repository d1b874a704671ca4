/*
 * Two layer masks, one for ground and one for ceiling checks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/new detection parameters", order = 1)]
public class DataDetection : ScriptableObject
{
    public LayerMask l_whatIsGround;

    public LayerMask l_whatIsCeiling;
}
