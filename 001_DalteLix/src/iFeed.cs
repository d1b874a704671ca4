/// <summary>
/// Contract for objects that can hand out a Phyla value.
/// </summary>
public interface iFeed
{
    DalteLix.Phyla.Phyla GetPhyla();
}
