// Stand-in for Triangle.NET's Polygon: points, segments, holes and regions gathered for the mesher; SetContour is the game's own addition.
using System;
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public class Polygon : IPolygon
    {
        public List<Vertex> Points { get; } = new List<Vertex>();

        public List<ISegment> Segments { get; } = new List<ISegment>();

        public List<Point> Holes { get; } = new List<Point>();

        public List<RegionPointer> Regions { get; } = new List<RegionPointer>();

        public bool HasPointMarkers { get; set; }

        public bool HasSegmentMarkers { get; set; }

        [Obsolete("Use polygon.Add(contour) method instead.")]
        public void AddContour(IEnumerable<Vertex> points, int marker, bool hole, bool convex)
        {
            Add(new Contour(points, marker, convex), hole);
        }

        [Obsolete("Use polygon.Add(contour) method instead.")]
        public void AddContour(IEnumerable<Vertex> points, int marker, Point hole)
        {
            Add(new Contour(points, marker), hole);
        }

        public Rectangle Bounds()
        {
            Rectangle bounds = new Rectangle();
            foreach (Vertex v in Points)
            {
                bounds.Expand(v);
            }
            return bounds;
        }

        public void Add(Vertex vertex)
        {
            Points.Add(vertex);
        }

        public void Add(ISegment segment, bool insert = false)
        {
            Segments.Add(segment);
            if (insert)
            {
                Points.Add(segment.GetVertex(0));
                Points.Add(segment.GetVertex(1));
            }
        }

        public void Add(ISegment segment, int index)
        {
            Segments.Add(segment);
            Points.Add(segment.GetVertex(index));
        }

        public void Add(Contour contour, bool hole = false)
        {
            if (hole)
            {
                Add(contour, contour.FindInteriorPoint());
                return;
            }
            Points.AddRange(contour.Points);
            Segments.AddRange(contour.GetSegments());
        }

        public void Add(Contour contour, Point hole)
        {
            Points.AddRange(contour.Points);
            Segments.AddRange(contour.GetSegments());
            Holes.Add(hole);
        }

        public void SetContour(Contour contour)
        {
            Points.Clear();
            Segments.Clear();
            Holes.Clear();
            Add(contour);
        }
    }
}
