/*
 * Core triangulation types: geometric predicates for orientation, in-circle tests and
 * circumcenters, plus result and state enums for direction search, vertex insertion, point
 * location, node numbering and vertex kind.
 */
using TriangleNet.Geometry;

namespace TriangleNet
{
    internal enum FindDirectionResult
    {
        Within,
        Leftcollinear,
        Rightcollinear,
    }

    public interface IPredicates
    {
        double CounterClockwise(Point a, Point b, Point c);

        double InCircle(Point a, Point b, Point c, Point p);

        /// <summary>
        /// xi and eta are passed by ref so the call can write them back alongside the returned
        /// circumcenter.
        /// </summary>
        Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta);

        Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta, double offconstant);
    }

    internal enum InsertVertexResult
    {
        Successful,
        Encroaching,
        Violating,
        Duplicate,
    }

    public enum LocateResult
    {
        InTriangle,
        OnEdge,
        OnVertex,
        Outside,
    }

    public enum NodeNumbering
    {
        None,
        Linear,
        CuthillMcKee,
    }

    public enum VertexType
    {
        InputVertex,
        SegmentVertex,
        FreeVertex,
        DeadVertex,
        UndeadVertex,
    }
}
