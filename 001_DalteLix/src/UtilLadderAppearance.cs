using UnityEngine;

/// <summary>
/// check if unity magically keeps it you little ...
/// </summary>
public class UtilLadderAppearance : MonoBehaviour
{
}
