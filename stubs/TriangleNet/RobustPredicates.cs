// Stand-in for Triangle.NET's RobustPredicates: the orientation, in-circle and circumcenter tests in plain double arithmetic (not Shewchuk's adaptive precision).
using TriangleNet.Geometry;

namespace TriangleNet
{
    public class RobustPredicates : IPredicates
    {
        public static RobustPredicates Default { get; } = new RobustPredicates();

        /// <summary>
        /// Plain determinant, twice the signed area: for (0,0), (1,0), (0,1) it gives 0*(-1) -
        /// (-1)*1 = 1, counterclockwise. With no adaptive fallback the sign near zero follows
        /// rounding, where the library keeps it exact.
        /// </summary>
        public double CounterClockwise(Point a, Point b, Point c)
        {
            return (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        }

        public double InCircle(Point a, Point b, Point c, Point p)
        {
            double adx = a.x - p.x;
            double bdx = b.x - p.x;
            double cdx = c.x - p.x;
            double ady = a.y - p.y;
            double bdy = b.y - p.y;
            double cdy = c.y - p.y;
            double abdet = adx * bdy - bdx * ady;
            double bcdet = bdx * cdy - cdx * bdy;
            double cadet = cdx * ady - adx * cdy;
            double alift = adx * adx + ady * ady;
            double blift = bdx * bdx + bdy * bdy;
            double clift = cdx * cdx + cdy * cdy;
            return alift * bcdet + blift * cadet + clift * abdet;
        }

        public Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta)
        {
            return FindCircumcenter(org, dest, apex, ref xi, ref eta, 0.0);
        }

        public Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta, double offconstant)
        {
            double xdo = dest.x - org.x;
            double ydo = dest.y - org.y;
            double xao = apex.x - org.x;
            double yao = apex.y - org.y;
            double dodist = xdo * xdo + ydo * ydo;
            double aodist = xao * xao + yao * yao;
            double dadist = (dest.x - apex.x) * (dest.x - apex.x) + (dest.y - apex.y) * (dest.y - apex.y);
            // The denominator always comes from the plain cross product here; the library takes it
            // from its exact orientation test unless exact arithmetic is turned off.
            double denominator = 0.5 / (xdo * yao - xao * ydo);
            double dx = (yao * dodist - ydo * aodist) * denominator;
            double dy = (xdo * aodist - xao * dodist) * denominator;
            if (offconstant > 0.0)
            {
                if (dodist < aodist && dodist < dadist)
                {
                    double dxoff = 0.5 * xdo - offconstant * ydo;
                    double dyoff = 0.5 * ydo + offconstant * xdo;
                    if (dxoff * dxoff + dyoff * dyoff < dx * dx + dy * dy)
                    {
                        dx = dxoff;
                        dy = dyoff;
                    }
                }
                else if (aodist < dadist)
                {
                    double dxoff = 0.5 * xao + offconstant * yao;
                    double dyoff = 0.5 * yao - offconstant * xao;
                    if (dxoff * dxoff + dyoff * dyoff < dx * dx + dy * dy)
                    {
                        dx = dxoff;
                        dy = dyoff;
                    }
                }
                else
                {
                    double dxoff = 0.5 * (apex.x - dest.x) - offconstant * (apex.y - dest.y);
                    double dyoff = 0.5 * (apex.y - dest.y) + offconstant * (apex.x - dest.x);
                    if (dxoff * dxoff + dyoff * dyoff < (dx - xdo) * (dx - xdo) + (dy - ydo) * (dy - ydo))
                    {
                        dx = xdo + dxoff;
                        dy = ydo + dyoff;
                    }
                }
            }
            xi = (yao * dx - xao * dy) * (2.0 * denominator);
            eta = (xdo * dy - ydo * dx) * (2.0 * denominator);
            return new Point(org.x + dx, org.y + dy);
        }
    }
}
