using UnityEngine;

namespace DalteLix.Newton {
    public static class ExtendedMath {

        // Check if two segments are intersecting
        // Taken from an answer from stackoverflow ( https://stackoverflow.com/a/3842157 )
        public static bool AreSegmentsIntersect((Vector2, Vector2) s1, (Vector2, Vector2) s2) {
            int d1 = ComputeOrientation(s1.Item1, s1.Item2, s2.Item1);
            int d2 = ComputeOrientation(s1.Item1, s1.Item2, s2.Item2);
            int d3 = ComputeOrientation(s2.Item1, s2.Item2, s1.Item1);
            int d4 = ComputeOrientation(s2.Item1, s2.Item2, s1.Item2);
            // Only a strict crossing counts: each segment has its ends on both sides of the other, so
            // any zero orientation, as when an endpoint touches the other segment or all four points
            // are colinear, returns false.
            return (d1 * d2 < 0 && d3 * d4 < 0);
        }

        // Check orientation of the triplet.
        private static int ComputeOrientation(Vector2 p, Vector2 q, Vector2 r) {
            // Sign of the cross product of pq and qr; exact float comparison means nearly colinear
            // points still get a sign.
            float val = (q.y - p.y) * (r.x - q.x) - (q.x - p.x) * (r.y - q.y);
            if (val == 0) return 0; // colinear
            return (val > 0) ? 1 : -1; // clock or counterclock wise
        }
    }
}
