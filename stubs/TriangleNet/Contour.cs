// Stand-in for Triangle.NET's Contour: a closed ring of vertices that a polygon takes as segments.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public class Contour
    {
        public Contour(IEnumerable<Vertex> points, int marker = 0, bool convex = false)
        {
            Points = new List<Vertex>(points);
            int last = Points.Count - 1;
            if (last > 0 && Points[0] == Points[last])
            {
                Points.RemoveAt(last);
            }
            Marker = marker;
            Convex = convex;
        }

        public List<Vertex> Points { get; set; }

        public int Marker { get; set; }

        public bool Convex { get; set; }

        public List<ISegment> GetSegments()
        {
            List<ISegment> segments = new List<ISegment>();
            int count = Points.Count;
            for (int i = 0; i < count; i++)
            {
                segments.Add(new Segment(Points[i], Points[(i + 1) % count], Marker));
            }
            return segments;
        }

        /// <summary>
        /// The point is the centroid of the first triangle that ear clipping finds, not the result
        /// of the library's own search, which takes no such route.
        /// </summary>
        public Point FindInteriorPoint()
        {
            List<Vertex[]> ears = TriangleNet.Meshing.EarClipping.Triangulate(Points);
            if (ears.Count == 0)
            {
                throw new System.ArgumentException("The contour has no interior.");
            }
            Vertex[] ear = ears[0];
            return new Point((ear[0].x + ear[1].x + ear[2].x) / 3.0, (ear[0].y + ear[1].y + ear[2].y) / 3.0);
        }
    }
}
