// Stand-in for Triangle.NET's geometry types (Point, Vertex, Rectangle, Edge, Segment, RegionPointer, ITriangle), written from the partly present TriangleNet files and the game's callers.
using System;

namespace TriangleNet.Geometry
{
    /// <summary>
    /// No Label or ID property here; the library's Point carries both.
    /// </summary>
    public class Point : IEquatable<Point>
    {
        internal int id;
        public double x;
        public double y;

        public Point()
        {
        }

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get => x;
            set => x = value;
        }

        public double Y
        {
            get => y;
            set => y = value;
        }

        public static bool operator ==(Point a, Point b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is null || b is null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Point);
        }

        public bool Equals(Point p)
        {
            return !(p is null) && x == p.x && y == p.y;
        }

        public override int GetHashCode()
        {
            int hash = 19;
            hash = hash * 31 + x.GetHashCode();
            hash = hash * 31 + y.GetHashCode();
            return hash;
        }
    }

    public class Vertex : Point
    {
        public Vertex()
        {
        }

        public Vertex(double x, double y) : base(x, y)
        {
        }
    }

    /// <summary>
    /// Only Expand is kept, so the bounds cannot be read back, unlike the library's Rectangle with
    /// its Left, Right, Bottom and Top.
    /// </summary>
    public class Rectangle
    {
        double xmin = double.MaxValue;
        double ymin = double.MaxValue;
        double xmax = -double.MaxValue;
        double ymax = -double.MaxValue;

        public void Expand(Point p)
        {
            xmin = Math.Min(xmin, p.x);
            ymin = Math.Min(ymin, p.y);
            xmax = Math.Max(xmax, p.x);
            ymax = Math.Max(ymax, p.y);
        }
    }

    public interface ITriangle
    {
        Vertex GetVertex(int index);
    }

    public class Edge : IEdge
    {
        public Edge(int p0, int p1, int label)
        {
            P0 = p0;
            P1 = p1;
            Label = label;
        }

        public int P0 { get; }

        public int P1 { get; }

        public int Label { get; }
    }

    public class Segment : ISegment
    {
        readonly Vertex v0;
        readonly Vertex v1;

        public Segment(Vertex v0, Vertex v1, int label = 0)
        {
            this.v0 = v0;
            this.v1 = v1;
            Label = label;
        }

        public int P0 => v0.id;

        public int P1 => v1.id;

        public int Label { get; }

        public Vertex GetVertex(int index)
        {
            return index == 0 ? v0 : index == 1 ? v1 : throw new IndexOutOfRangeException();
        }

        public ITriangle GetTriangle(int index)
        {
            return null;
        }
    }

    public class RegionPointer
    {
    }
}
