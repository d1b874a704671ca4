/*
 * Contracts for mesh input geometry: an edge is two point indices with a label, a segment is an
 * edge that also resolves its vertices and adjacent triangles, and a polygon holds points,
 * segments, hole points and region pointers and is built up by adding vertices, segments or
 * contours.
 */
using System;
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public interface IEdge
    {
        int P0 { get; }

        int P1 { get; }

        int Label { get; }
    }

    public interface IPolygon
    {
        List<Vertex> Points { get; }

        List<ISegment> Segments { get; }

        List<Point> Holes { get; }

        List<RegionPointer> Regions { get; }

        bool HasPointMarkers { get; set; }

        bool HasSegmentMarkers { get; set; }

        /// <summary>
        /// Calling either AddContour overload still compiles, with a warning, since the attribute
        /// does not set its error flag.
        /// </summary>
        [Obsolete("Use polygon.Add(contour) method instead.")]
        void AddContour(IEnumerable<Vertex> points, int marker, bool hole, bool convex);

        [Obsolete("Use polygon.Add(contour) method instead.")]
        void AddContour(IEnumerable<Vertex> points, int marker, Point hole);

        Rectangle Bounds();

        void Add(Vertex vertex);

        void Add(ISegment segment, bool insert = false);

        void Add(ISegment segment, int index);

        void Add(Contour contour, bool hole = false);

        void Add(Contour contour, Point hole);
    }

    public interface ISegment : IEdge
    {
        Vertex GetVertex(int index);

        ITriangle GetTriangle(int index);
    }
}
