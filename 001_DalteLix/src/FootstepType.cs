/// <summary>
/// Sent as an int to the FMOD footstep type parameter.
/// </summary>
public enum FootstepType
{
    Walk,
    Jump,
    Land,
}
