/*
 * Empty asset type for village data, created from the engine menu.
 */
using DalteLix.Map;
using GameplayFeature = GameplayFeatureVillage;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Engine/village data", order = 1)]
public class DataVillage: ScriptableObject
{
}
