public interface iOctreeCandidate
{
    /// <summary>
    /// Octree will Debug.Draw-Line toward it's bbox.transform.
    /// </summary>
    public BoundingBox getBbox();
}
