/// <summary>
/// Exposes a read-only zone name.
/// </summary>
public interface IFramerateCrawler
{
    string ZoneName { get; }
}
