/// <summary>
/// Creates a segment finder strategy typed on ziplines.
/// </summary>
public class KappaZiplineFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new SegmentFinderStrategy<OisterZipline>(this);
    }
}
