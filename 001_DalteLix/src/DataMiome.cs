using UnityEngine;


/// <summary>
/// scriptable with details for a miome.
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Biomes/new miome settings", order = 1)]
public class DataMiome : TiniesScriptable
{
}
