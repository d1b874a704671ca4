namespace TriangleNet.Geometry
{
    using TriangleNet.Meshing;

    /// <summary>
    /// Some triangulation utility methods.
    /// </summary>
    /// <remarks>
    /// How to use:
    /// using TriangleNet.Geometry;
    /// polygon.Triangulate()
    /// triangle.Contains(point)
    /// </remarks>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Triangulates the specified polygon.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        public static IMesh Triangulate(this IPolygon polygon)
        {
            // Each overload builds a new GenericMesher, so no mesher state is shared between
            // calls.
            return new GenericMesher().Triangulate(polygon, null, null);
        }

        /// <summary>
        /// Triangulates the specified polygon.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <param name="options">The constraint options.</param>
        public static IMesh Triangulate(this IPolygon polygon, ConstraintOptions options)
        {
            return new GenericMesher().Triangulate(polygon, options, null);
        }

        /// <summary>
        /// Triangulates the specified polygon.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <param name="quality">The quality options.</param>
        public static IMesh Triangulate(this IPolygon polygon, QualityOptions quality)
        {
            return new GenericMesher().Triangulate(polygon, null, quality);
        }

        /// <summary>
        /// Triangulates the specified polygon.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <param name="options">The constraint options.</param>
        /// <param name="quality">The quality options.</param>
        public static IMesh Triangulate(this IPolygon polygon, ConstraintOptions options, QualityOptions quality)
        {
            return new GenericMesher().Triangulate(polygon, options, quality);
        }

        /// <summary>
        /// Triangulates the specified polygon.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <param name="options">The constraint options.</param>
        /// <param name="quality">The quality options.</param>
        /// <param name="triangulator">The triangulation algorithm.</param>
        public static IMesh Triangulate(this IPolygon polygon, ConstraintOptions options, QualityOptions quality,
            ITriangulator triangulator)
        {
            return new GenericMesher(triangulator).Triangulate(polygon, options, quality);
        }

        /// <summary>
        /// Check if the triangle contains a given point.
        /// </summary>
        /// <param name="triangle">The triangle.</param>
        /// <param name="p">The point to check.</param>
        /// <returns>True if the triangle contains this point, otherwise false.</returns>
        public static bool Contains(this ITriangle triangle, Point p)
        {
            return Contains(triangle, p.X, p.Y);
        }

        /// <summary>
        /// Check if the triangle contains a given coordinate.
        /// </summary>
        /// <param name="triangle">The triangle.</param>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <returns>True if the triangle contains the given coordinates, otherwise false.</returns>
        public static bool Contains(this ITriangle triangle, double x, double y)
        {
            // Solves P - p0 = u*(p1 - p0) + v*(p2 - p0). Dotting with a vector perpendicular to
            // one edge cancels that edge's term.
            Vertex p0 = triangle.GetVertex(0);
            Vertex p1 = triangle.GetVertex(1);
            Vertex p2 = triangle.GetVertex(2);

            Point v0 = new Point(p1.X - p0.X, p1.Y - p0.Y);
            Point v1 = new Point(p2.X - p0.X, p2.Y - p0.Y);
            Point v2 = new Point(x - p0.X, y - p0.Y);

            // n0 and n1 are v0 and v1 turned by 90 degrees, so v0·n0 = 0 and v1·n1 = 0.
            Point n0 = new Point(-v0.Y, v0.X);
            Point n1 = new Point(-v1.Y, v1.X);

            double dot00 = DotProduct(v2, n1);
            double dot11 = DotProduct(v0, n1);
            double dot01 = DotProduct(v2, n0);
            double dot10 = DotProduct(v1, n0);

            // The signs of the numerator and the denominator flip together, so the result is the
            // same for either winding order.
            double u = dot00 / dot11;
            // Example: for the triangle (0,0),(1,0),(0,1) and the point (0.25,0.25), u = -0.25/-1
            // = 0.25 and v = 0.25/1 = 0.25.
            double v = dot01 / dot10;

            // Check if point is in triangle
            return (u >= 0.0) && (v >= 0.0) && (u + v <= 1.0);
        }

        /// <summary>
        /// Axis-aligned box spanning the three vertices.
        /// </summary>
        public static Rectangle Bounds(this ITriangle triangle)
        {
            Rectangle bbox = new Rectangle();

            for (int i = 0; i < 3; i++)
            {
                bbox.Expand(triangle.GetVertex(i));
            }

            return bbox;
        }

        internal static double DotProduct(Point p, Point q)
        {
            return p.X * q.X + p.Y * q.Y;
        }
    }

}
