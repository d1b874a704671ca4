/*
 * Declares a building subtype that adds nothing to its parent building.
 */
using UnityEngine;

public class OisterBuildingCodex : OisterBuilding
{
}
