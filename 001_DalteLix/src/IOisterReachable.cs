/// <summary>
/// Exposes a reach distance already squared, for comparison with squared distances.
/// </summary>
public interface IOisterReachable
{
    float squaredReachDistance { get; }
}
