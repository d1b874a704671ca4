/*
 * Meshing contracts: a triangulator builds a mesh from points and a configuration, constraint and
 * quality meshers build one from a polygon with optional settings, and the resulting mesh exposes
 * vertices, edges, segments, triangles, holes and bounds and can be renumbered or refined.
 */
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    public interface IConstraintMesher
    {
        IMesh Triangulate(IPolygon polygon);

        IMesh Triangulate(IPolygon polygon, ConstraintOptions options);
    }

    public interface IMesh
    {
        ICollection<Vertex> Vertices { get; }

        IEnumerable<Edge> Edges { get; }

        ICollection<SubSegment> Segments { get; }

        ICollection<Triangle> Triangles { get; }

        IList<Point> Holes { get; }

        Rectangle Bounds { get; }

        void Renumber();

        void Refine(QualityOptions quality, bool delaunay);
    }

    public interface IQualityMesher
    {
        IMesh Triangulate(IPolygon polygon, QualityOptions quality);

        IMesh Triangulate(IPolygon polygon, ConstraintOptions options, QualityOptions quality);
    }

    public interface ITriangulator
    {
        IMesh Triangulate(IList<Vertex> points, Configuration config);
    }
}
