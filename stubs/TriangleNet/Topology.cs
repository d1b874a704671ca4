// Stand-in for Triangle.NET's topology types (Triangle, SubSegment): the triangles and boundary segments of a mesh.
using System;
using TriangleNet.Geometry;

namespace TriangleNet.Topology
{
    public class Triangle : ITriangle
    {
        public Vertex[] vertices = new Vertex[3];

        public Vertex GetVertex(int index)
        {
            return vertices[index];
        }
    }

    public class SubSegment : ISegment
    {
        readonly Vertex v0;
        readonly Vertex v1;
        readonly Triangle triangle;

        internal SubSegment(Vertex v0, Vertex v1, int label, Triangle triangle)
        {
            this.v0 = v0;
            this.v1 = v1;
            this.triangle = triangle;
            Label = label;
        }

        public int P0 => v0.id;

        public int P1 => v1.id;

        public int Label { get; }

        public Vertex GetVertex(int index)
        {
            return index == 0 ? v0 : index == 1 ? v1 : throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Only index 0 gives a triangle here; the library's subsegment returns the triangle on
        /// either side.
        /// </summary>
        public ITriangle GetTriangle(int index)
        {
            return index == 0 ? triangle : null;
        }
    }
}
