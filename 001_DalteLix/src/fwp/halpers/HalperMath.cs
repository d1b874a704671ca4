/*
 * Intersects 2D rays and segments in parametric form using the 2D cross product, and writes the
 * hit point into the ref argument only when there is a hit.
 */
using UnityEngine;

namespace fwp.halpers
{
    public static class HalperMath
    {
        /// <summary>
        /// Gives the z of the 3D cross product. It is zero when the vectors are parallel.
        /// </summary>
        static float cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        /// <summary>
        /// A ray parallel to the segment never hits it.
        /// </summary>
        public static bool RayLineSegmentIntersection(Vector2 rayOrigin, Vector2 rayDir, Vector2 segA, Vector2 segB, ref Vector2 intersection)
        {
            Vector2 seg = segB - segA;
            float denom = cross(rayDir, seg);
            if (Mathf.Approximately(denom, 0f))
                return false;

            Vector2 toSeg = segA - rayOrigin;
            // t is the distance along the ray in rayDir units and u the fraction along the
            // segment. Example: origin (0,0), dir (1,0), segment (2,-1) to (2,1) gives denom 2, t
            // 2, u 0.5, and a hit at (2,0).
            float t = cross(toSeg, seg) / denom;
            float u = cross(toSeg, rayDir) / denom;
            if (t < 0f || u < 0f || u > 1f)
                return false;

            intersection = rayOrigin + rayDir * t;
            return true;
        }

        public static bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
        {
            Vector2 r = p2 - p1;
            Vector2 s = p4 - p3;
            float denom = cross(r, s);
            // Parallel segments return false, including collinear ones that overlap.
            if (Mathf.Approximately(denom, 0f))
                return false;

            Vector2 toSeg = p3 - p1;
            float t = cross(toSeg, s) / denom;
            float u = cross(toSeg, r) / denom;
            // Both parameters must lie in [0,1] because the point has to be on both segments, ends
            // included.
            if (t < 0f || t > 1f || u < 0f || u > 1f)
                return false;

            intersection = p1 + r * t;
            return true;
        }
    }
}
