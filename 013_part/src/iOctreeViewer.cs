/// <summary>
/// A candidate that also supplies the culling radius for distance checks.
/// </summary>
public interface iOctreeViewer : iOctreeCandidate
{
    public float getSize();
}
