using System.Linq;
using DalteLix.Singleton;
using UnityEngine;

public class Boue : MonoBehaviour
{
    private bool           rbLanravexCached;
        private System.Collections.Generic.List<Rigidbody2D>  rbLanravex          = new System.Collections.Generic.List<Rigidbody2D>();
        public LineRenderer   lineRenderer;
        public float          density         = 2f;
        public float          strenghtShrink= 0.5f;
        private Vector3[]     updatedPointsLine;

        private System.Collections.Generic.List<Vector3> basePointsLine;

        public EdgeCollider2D edgeRef;

        private void Start()
        {
            GenerateLineRenderer();
        }

        public void GenerateLineRenderer()
        {
            // Calculate the total length of the polygon
            float totalLength = 0f;
            // This starts at index 1, so the first segment is left out; it matches the points
            // passed to the interpolation, which excludes both endpoints.
            for (int i = 1; i < edgeRef.pointCount - 1; i++)
            {
                totalLength += Vector2.Distance(transform.TransformPoint(edgeRef.points[i]), transform.TransformPoint(edgeRef.points[i + 1]));
            }

            basePointsLine = new System.Collections.Generic.List<Vector3>();
            // Add the first point
            basePointsLine.Add((Vector2)transform.TransformPoint(edgeRef.points[0]));

            
            // Interpolate points along the polygon's perimeter
            var numPointsToGenerate = Mathf.FloorToInt(totalLength * density);

            
            // Points equal in value to the first or last point are removed, including any inner
            // point sitting on the same spot.
            var editedPoints = edgeRef.points.Where(p => p != edgeRef.points.First() && p != edgeRef.points.Last()).Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
            
            for (int i = 0; i < numPointsToGenerate; i++)
            {
                // With a single generated point this divides by zero; with two or more, t runs
                // from 0 to 1 inclusive.
                float t = (float)i / (numPointsToGenerate - 1);
                basePointsLine.Add(InterpolateAlongPoints(editedPoints, t));
            }

            // Add the last point
            basePointsLine.Add((Vector2)transform.TransformPoint(edgeRef.points.Last()));

            updatedPointsLine = basePointsLine.ToArray();

            lineRenderer.positionCount = basePointsLine.Count;
            lineRenderer.SetPositions(updatedPointsLine);
        }

        public Vector2 InterpolateAlongPoints(Vector2[] points, float t)
        {
            // Clamp t between 0 and 1
            t = Mathf.Clamp01(t);

            // Calculate the total length of the polygon
            float totalLength = 0f;
            for (int i = 0; i < points.Length - 1; i++)
            {
                totalLength += Vector2.Distance(points[i], points[i + 1]);
            }

            // Calculate the target distance along the polygon
            float targetDistance = t * totalLength;

            // Iterate to find the correct segment and interpolate
            float distanceCovered = 0f;
            for (int i = 0; i < points.Length - 1; i++)
            {
                float segmentLength = Vector2.Distance(points[i], points[i + 1]);
                // A zero-length segment reached here divides by zero in segmentT.
                if (distanceCovered + segmentLength >= targetDistance)
                {
                    float segmentT = (targetDistance - distanceCovered) / segmentLength;
                    return Vector2.Lerp(points[i], points[i + 1], segmentT);
                }

                distanceCovered += segmentLength;
            }

            // If t is 1 (end of the polygon), return the last point
            return points[points.Length - 1];
        }

        private void CacheRBLanravex()
        {
            rbLanravex = new System.Collections.Generic.List<Rigidbody2D>(TinyTeam.instance.Count);

            foreach (BrainCritterTiny lanravex in TinyTeam.instance)
            {
                Rigidbody2D rb = lanravex.GetComponentInChildren<Rigidbody2D>();
                if (rb != null)
                {
                    rbLanravex.Add(rb);
                }
            }

            rbLanravexCached = true;
        }

        private void Update()
        {
            // The cache is filled once after 5 seconds, even if the team is empty at that moment.
            if (!rbLanravexCached && Time.timeSinceLevelLoad > 5f)
            {
                CacheRBLanravex();
                return;
            }

            CheckCollisionLanravex();
        }

        private void CheckCollisionLanravex()
        {
            if (rbLanravex.Count == 0) return;
            
            // Collision runs only on even frames, halving the cost; the lerp toward the target is
            // therefore also applied every other frame.
            if(Time.frameCount%2 != 0)
                return;

            // Iterate over each point in the basePointsLine except for the first and last points
            for (int i = 1; i < basePointsLine.Count - 1; i++)
            {
                // Initialize variables to store the closest Rigidbody information
                Vector2 closestRBPos = Vector2.zero;
                // 1000 marks that no body was found; only bodies within a squared distance of 2
                // are accepted.
                float closestDistanceSquared = 1000f; // Start with a large distance

                // Iterate through each Rigidbody2D in the lanravex list
                foreach (var merlie in rbLanravex)
                {
                    // Calculate the squared distance between the point and the Rigidbody2D's position
                    float distanceSquared = Vector2.SqrMagnitude((Vector2)merlie.transform.position + Vector2.up * 0.5f - (Vector2)basePointsLine[i]);

                    // The body position is lifted by 0.5 so the test uses a point above the
                    // rigidbody's origin.
                    if (distanceSquared < closestDistanceSquared && distanceSquared <= 2f)
                    {
                        closestRBPos = merlie.transform.position + Vector3.up * 0.5f;
                        closestDistanceSquared = distanceSquared;
                    }
                }

                // Calculate the direction from the Rigidbody to the point
                Vector2 direction = (Vector2)basePointsLine[i] - closestRBPos;

                // Calculate the projection factor based on the distance
                float factor = closestDistanceSquared > 999 ? 0 : Mathf.Clamp01(1f - Vector2.SqrMagnitude(direction) / 2f) * strenghtShrink;

                // Move the point slightly away from the closest Rigidbody2D along the calculated direction
                updatedPointsLine[i] = Vector3.Lerp(updatedPointsLine[i], basePointsLine[i] + (Vector3)direction.normalized * factor, 0.35f);
            }

            // Update the line renderer positions again
            lineRenderer.SetPositions(updatedPointsLine);
        }
}
