/*
 * An empty asset type that adds no fields or methods beyond its base.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Engine/engine features", order = 1)]
public class DataEngineFeatures : TiniesScriptable
{
}
