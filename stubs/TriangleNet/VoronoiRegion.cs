// Stand-in for Triangle.NET's legacy VoronoiRegion: the type its IVoronoi names; no Voronoi diagram is built.
namespace TriangleNet.Voronoi.Legacy
{
    public class VoronoiRegion
    {
    }
}
