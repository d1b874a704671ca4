/*
 * Two colors, one for the unplaceable state and one for the placeable state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Building/placement options", order =1)]
public class DataPlacementOptions : ScriptableObject
{
    public Color c_unplaceableColor;
    public Color c_placeableColor;
}
