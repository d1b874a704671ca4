/// <summary>
/// Labels of the FMOD GameState parameter, by name.
/// </summary>
public enum BGMVillageState
{
}
