// Stand-in for Triangle.NET's Mesh: the vertices, triangles and boundary segments that the mesher produced.
using System;
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace TriangleNet
{
    public class Mesh : IMesh
    {
        readonly List<Vertex> vertices = new List<Vertex>();
        readonly List<Triangle> triangles = new List<Triangle>();
        readonly List<SubSegment> segments = new List<SubSegment>();
        /// <summary>
        /// Never filled here, so Holes is always empty, unlike the library's mesh, which keeps the
        /// polygon's hole points.
        /// </summary>
        readonly List<Point> holes = new List<Point>();

        internal Mesh(List<Vertex> vertices, List<Triangle> triangles, List<SubSegment> segments)
        {
            this.vertices = vertices;
            this.triangles = triangles;
            this.segments = segments;
            Renumber();
        }

        public ICollection<Vertex> Vertices => vertices;

        public ICollection<SubSegment> Segments => segments;

        public ICollection<Triangle> Triangles => triangles;

        public IList<Point> Holes => holes;

        public Rectangle Bounds
        {
            get
            {
                Rectangle bounds = new Rectangle();
                foreach (Vertex v in vertices)
                {
                    bounds.Expand(v);
                }
                return bounds;
            }
        }

        public IEnumerable<Edge> Edges
        {
            get
            {
                Dictionary<(int, int), int> labels = new Dictionary<(int, int), int>();
                foreach (SubSegment s in segments)
                {
                    labels[(Math.Min(s.P0, s.P1), Math.Max(s.P0, s.P1))] = s.Label;
                }
                HashSet<(int, int)> seen = new HashSet<(int, int)>();
                foreach (Triangle t in triangles)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        int a = t.vertices[i].id;
                        int b = t.vertices[(i + 1) % 3].id;
                        (int, int) key = (Math.Min(a, b), Math.Max(a, b));
                        if (seen.Add(key))
                        {
                            labels.TryGetValue(key, out int label);
                            yield return new Edge(a, b, label);
                        }
                    }
                }
            }
        }

        public void Renumber()
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i].id = i;
            }
        }

        /// <summary>
        /// Makes no change when delaunay is false and throws when it is true; the library's Refine
        /// inserts vertices to meet the quality options.
        /// </summary>
        public void Refine(QualityOptions quality, bool delaunay)
        {
            if (delaunay)
            {
                throw new NotSupportedException("The TriangleNet stand-in does not build conforming Delaunay meshes.");
            }
        }
    }
}
