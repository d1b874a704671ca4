/// <summary>
/// Sent as an int to the FMOD footstep surface parameter; ground tags parse to these names and an
/// unknown tag reads as Dirt.
/// </summary>
public enum FootstepSurfaces
{
    Dirt,
    Water,
    Boue,
    WoodLadder,
}
