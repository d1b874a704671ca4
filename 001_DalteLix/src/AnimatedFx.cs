/// <summary>
/// Prefabs of the Resources/fx folder, by name.
/// </summary>
public enum AnimatedFx
{
}
