/*
 * Simulates a body of water whose top edge is the segment between the first two points of a
 * polygon collider path. Inner spring points are spaced along that edge, pushed by nearby
 * rigidbodies, spread to their neighbours, and drawn both as a line and as a fan mesh around the
 * path's centroid. setupInternal calls SetUpPoints, which sizes every array, builds the fixed
 * triangle indices and the first mesh, and assigns materials. Each update then runs, in order,
 * collision, the per-point spring step, neighbour spreading and the line refresh, and rebuilds the
 * mesh only while some point still moves. Splashes spawn particle prefabs tinted from the mapped
 * surface height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Singleton;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using UnityEngine;

[Obsolete("use FuildSurfaceVisual instead ?")]
public class FluidVisual : TiniesObjectUpdate
{
    private List<TriangleNet.Topology.Triangle> triangles = new List<TriangleNet.Topology.Triangle>();
    public MeshFilter meshFilter;
    public PolygonCollider2D polygonCollider2D;
    public LineRenderer surfaceLine;
    public GameObject prefabSplash;
    public GameObject prefabBubbles;
    public FluidSurfaceParameters surfaceParameters;
    /// <summary>
    /// Local-space ring for the mesh: path point 0, then every surface point, then path points 1
    /// onward, so its length is the path length plus the surface point count.
    /// </summary>
    private Vector2[] outlinePoints;
    private Vector2[] pathPolygonCollider2D;
    /// <summary>
    /// World-space ends of the top edge, so the path must start with the two surface corners in
    /// order.
    /// </summary>
    private Vector2 startSurface, endSurface;
    private Vector3[] vertices;
    private int[] tri;
    private float valueSurfaceY;
    private int amountPointsTotal, amountPointsPolygonCollider2D;
    public Renderer myRenderer;
    private Material theMaterial;
    private List<SurfacePoint> surfacePoints = new List<SurfacePoint>();
    private List<Rigidbody2D> rbLanravex = new List<Rigidbody2D>();
    private bool rbLanravexCached;
    public bool interactive = true;
    private bool shouldUpdateMesh = true;
    private int amountTriangles;
    private int amountSurfacePoints;
    /// <summary>
    /// Per-point spread amounts, sized to the surface point count in SetUpPoints and rewritten in
    /// each UpdateSprings pass.
    /// </summary>
    private float[] leftDeltas;
    private float[] rightDeltas;
    private Vertex[,] triangleCorners;
    private Polygon poly;
    private Contour contour;
    /// <summary>
    /// World-space centroid of the collider path, set by CenterNode; nodeLocal is the same point in
    /// collider space and is the shared apex of every mesh triangle.
    /// </summary>
    private Vector2 node;
    private Vector2 nodeLocal;

    //Smooth Mesh Edges
    private List<float> offsetsRBLanravex = new List<float>();
    private Vector2[,] simpleTriangles;

    protected override void setupInternal()
    {
        base.setupInternal();
        SetUpPoints();
    }

    private void CacheRBLanravex()
    {
        rbLanravex = new List<Rigidbody2D>(TinyTeam.instance.Count);
        offsetsRBLanravex = new List<float>(TinyTeam.instance.Count);

        foreach (BrainCritterTiny lanravex in TinyTeam.instance)
        {
            Rigidbody2D rb = lanravex.GetComponentInChildren<Rigidbody2D>();
            if (rb != null)
            {
                rbLanravex.Add(rb);
                offsetsRBLanravex.Add(0f);
            }
        }

        rbLanravexCached = true;
    }

    //SET UP--------------------------------------------------
    public void SetUpPoints()
    {
        // Get point structure from Polygon Collider 2D points.
        pathPolygonCollider2D = polygonCollider2D.GetPath(0);
        amountPointsPolygonCollider2D = pathPolygonCollider2D.Length;
        // Get start and end points of the surface.
        startSurface = polygonCollider2D.transform.TransformPoint(pathPolygonCollider2D[0]); //World space.
        endSurface = polygonCollider2D.transform.TransformPoint(pathPolygonCollider2D[1]); //World space.

        // Calculate amount of inner points from the distance between them.
        int amountPoints = Mathf.FloorToInt(Vector2.Distance(startSurface, endSurface) /
                                            surfaceParameters.distancePointsSurface) - 1;

        // No inner points if the surface is not interactive
        if (!interactive)
        {
            amountPoints = 0;
        }

        // Inner points.
        surfacePoints = new List<SurfacePoint>();
        // Points are spread evenly, excluding both ends: with an edge length of 10 and a spacing
        // of 1, amountPoints is 9 and val runs 0.1 to 0.9. An edge shorter than the spacing gives
        // -1, so the loop adds nothing.
        for (int i = 0; i < amountPoints; i++)
        {
            float val = (i + 1f) / (amountPoints + 1f);
            Vector2 pos = Vector2.Lerp(startSurface, endSurface, val);
            surfacePoints.Add(new SurfacePoint(pos.x, pos.y));
        }

        amountSurfacePoints = surfacePoints.Count;
        leftDeltas = new float[amountSurfacePoints];
        rightDeltas = new float[amountSurfacePoints];

        // Create all the points structure for the triangle points generation.
        amountPointsTotal = amountPointsPolygonCollider2D + amountSurfacePoints;
        outlinePoints = new Vector2[amountPointsTotal];
        // Only slot 0 is fixed here; UpdateMesh refills every other slot each time it runs.
        outlinePoints[0] =
            pathPolygonCollider2D[
                0];

        //Set Up Line Renderer-------------
        //Surface Line Renderer.
        surfaceLine.positionCount = surfacePoints.Count + 2;
        // The line holds the start, the inner points and the end, so its count is the inner count
        // plus 2.
        surfaceLine.SetPosition(0, startSurface);
        for (int i = 0; i < surfacePoints.Count; i++)
        {
            surfaceLine.SetPosition(1 + i, surfacePoints[i].PositionWorld());
        }

        surfaceLine.SetPosition(surfacePoints.Count + 1, endSurface);
        //Surface Y for material use.
        valueSurfaceY = Map(startSurface.y, -100f, 100f, 0f, 1f, true);

        poly = new Polygon();
        contour = new Contour(new List<Vertex>());

        // One triangle per outline edge, with three unshared vertices each, so the vertex and
        // index arrays are both three times the outline length.
        simpleTriangles = new Vector2[amountPointsTotal, 3];
        vertices = new Vector3[amountPointsTotal * 3];
        tri = new int[amountPointsTotal * 3];

        // Default large "triangle" structure for stable collisions and triangle mesh.
        for (int i = 0; i < amountPointsTotal; i++)
        {
            // Indices go 2,1,0 within each triple, which reverses the vertex order UpdateMesh
            // writes. For i = 1, tri[3..5] is 5,4,3.
            tri[i * 3] = i * 3 + 2;
            tri[i * 3 + 1] = i * 3 + 1;
            tri[i * 3 + 2] = i * 3;
        }

        //Center node
        CenterNode();

        nodeLocal = polygonCollider2D.transform.InverseTransformPoint(node);

        // UpdateMesh reads outlinePoints, vertices, tri and nodeLocal, so it must run after they
        // and CenterNode are set.
        UpdateMesh();

        // Create material for in-game and editor mode
        if (Application.isPlaying)
        {
            // Create instance of shared material - so changes affect only this water instance
            theMaterial = new Material(myRenderer.sharedMaterial);
            // In play mode, a copy of the shared material gets the raw world y of the surface
            // start, not the mapped valueSurfaceY, and both renderers use it. Splash particles
            // also receive this copy.
            theMaterial.SetFloat("_SurfaceY", startSurface.y);
            myRenderer.material = theMaterial;
            surfaceLine.material = theMaterial;
        }
        else
        {
            // Outside play mode the shared material is edited directly, so every renderer using it
            // changes, and theMaterial stays unassigned.
            myRenderer.sharedMaterial.SetFloat("_SurfaceY", startSurface.y);
            surfaceLine.sharedMaterial = myRenderer.sharedMaterial;
        }
    }

    /// <summary>
    /// Linear remap from one range to another. For valueSurfaceY with a y of 20, (20+100)/200 gives
    /// 0.6; a y of 150 gives 1.25, which is clamped to 1. Min and Max let the clamp work for
    /// reversed target ranges.
    /// </summary>
    private float Map(float val, float fromMin, float fromMax, float toMin, float toMax, bool clamp = false)
    {
        float mapValue = (val - fromMin) / (fromMax - fromMin) * (toMax - toMin) + toMin;
        if (clamp)
        {
            mapValue = Mathf.Clamp(mapValue, Mathf.Min(toMin, toMax), Mathf.Max(toMin, toMax));
        }

        return mapValue;
    }

    protected override void update()
    {
        base.update();

        if (!interactive)
        {
            return;
        }

        // Rigidbodies are cached once, after 8 seconds of level time and only if the team is
        // non-empty. Until then the collision pass loops over an empty list.
        if (!rbLanravexCached && Time.timeSinceLevelLoad > 8)
        {
            if (TinyTeam.instance.Count > 0)
            {
                CacheRBLanravex();
            }
        }

        CheckCollisionLanravex();

        foreach (var sp in surfacePoints)
        {
            // Each point first relaxes toward its rest height; UpdateSprings then spreads the
            // resulting offsets sideways.
            sp.WaveSpringUpdate(surfaceParameters.stiffness, surfaceParameters.dampening);
        }

        UpdateSprings();
        UpdateSurface();

        // shouldUpdateMesh is set by UpdateSprings, so a still surface skips the mesh upload.
        if (shouldUpdateMesh)
        {
            UpdateMesh();
        }
    }

    private void CheckCollisionLanravex()
    {
        //Smooth Mesh Edges
        for (int i = 0; i < rbLanravex.Count; i++)
        {
            // A rising body uses offset 0; a falling one uses offsetRectangleDownward. The box
            // centre below sits at size.y/2 + offset/2 above the body, e.g. 0.7 instead of 0.5 for
            // a height of 1 and an offset of 0.4.
            offsetsRBLanravex[i] =
                rbLanravex[i].velocity.y > 0 ? 0 : surfaceParameters.offsetRectangleDownward;
        }

        for (int i = 0; i < surfacePoints.Count; i++)
        {
            bool isColliding = false;
            for (int j = 0; j < rbLanravex.Count; j++)
            {
                // Compares the point's box, of size sizeSurfacePoints, with the body's box, of
                // size refSizeLanravex.
                if (RectanglesOverlap(surfacePoints[i].PositionWorld(), surfaceParameters.sizeSurfacePoints,
                        (Vector2)rbLanravex[j].transform.position +
                        Vector2.up * ((surfaceParameters.refSizeLanravex.y - offsetsRBLanravex[j]) * 0.5f +
                                      offsetsRBLanravex[j]), surfaceParameters.refSizeLanravex))
                {
                    // Velocity is added only on the first frame of contact, while collided is
                    // still false, so a body that stays in the box pushes once.
                    if (!surfacePoints[i].collided)
                    {
                        // The body's vertical speed is divided by the resistance for its
                        // direction: a speed of -6 with a downward resistance of 3 gives -2.
                        float vel = rbLanravex[j].velocity.y / (rbLanravex[j].velocity.y > 0
                            ? surfaceParameters.resistanceUpward
                            : surfaceParameters.resistanceDownward);
                        surfacePoints[i].AddVelocity(vel
                        );
                        GenerateSplashParticles(surfacePoints[i].PositionWorld(), vel);
                    }

                    isColliding = true;
                }
            }

            // A point still at rest after the check is left uncollided, so an overlapping body can
            // push it again next frame.
            if (surfacePoints[i].IsImmobile())
            {
                isColliding = false;
            }
            
            surfacePoints[i].collided = isColliding;
        }
    }

    /// <summary>
    /// Axis-aligned box test with strict comparisons, so boxes that only touch at an edge do not
    /// overlap.
    /// </summary>
    private bool RectanglesOverlap(Vector2 center1, Vector2 size1, Vector2 center2, Vector2 size2)
    {
        return (center1.x - size1.x / 2 < center2.x + size2.x / 2) &&
               (center1.x + size1.x / 2 > center2.x - size2.x / 2) &&
               (center1.y - size1.y / 2 < center2.y + size2.y / 2) &&
               (center1.y + size1.y / 2 > center2.y - size2.y / 2);
    }

    /// <summary>
    /// Each point adds spreadStrength times its height difference to each neighbour's velocity.
    /// With a strength of 0.1, y[i] = 1 and y[i-1] = 0, the left neighbour gains 0.1. Only
    /// velocities change here, and the changes apply at once in index order.
    /// </summary>
    private void UpdateSprings()
    {
        shouldUpdateMesh = false;

        for (int i = 0; i < amountSurfacePoints; i++)
        {
            if (i > 0)
            {
                leftDeltas[i] = surfaceParameters.spreadStrength * (surfacePoints[i].currentY -
                                                                    surfacePoints[i - 1].currentY);
                surfacePoints[i - 1].velocity += leftDeltas[i];
            }

            if (i < amountSurfacePoints - 1)
            {
                rightDeltas[i] = surfaceParameters.spreadStrength * (surfacePoints[i].currentY -
                                                                     surfacePoints[i + 1].currentY);
                surfacePoints[i + 1].velocity += rightDeltas[i];
            }

            if (!shouldUpdateMesh)
            {
                if (!surfacePoints[i].IsImmobile())
                {
                    // The flag turns on if any point is found not immobile during the pass.
                    shouldUpdateMesh = true;
                }
            }
        }
    }

    public void UpdateSurface()
    {
        surfaceLine.SetPosition(0, startSurface);
        for (int i = 0; i < surfacePoints.Count; i++)
        {
            surfaceLine.SetPosition(1 + i, surfacePoints[i].PositionWorld());
        }

        surfaceLine.SetPosition(surfacePoints.Count + 1, endSurface);
    }

    /// <summary>
    /// The next UpdateMesh call then creates a fresh mesh.
    /// </summary>
    public void RemoveSharedMesh()
    {
        meshFilter.sharedMesh = null;
    }

    /// <summary>
    /// Refills the outline ring and builds a fan: triangle i joins the next outline point, point i
    /// and the centre.
    /// </summary>
    public void UpdateMesh()
    {

        for (int i = 0; i < surfacePoints.Count; i++)
        {
            // Surface points are converted by subtracting the collider transform's position.
            outlinePoints[1 + i] = surfacePoints[i].PositionLocal(polygonCollider2D.transform);
        }

        for (int i = 1; i < amountPointsPolygonCollider2D; i++)
        {
            // Path point i lands after the surface points, at index surfaceCount + i.
            outlinePoints[surfacePoints.Count + i] = pathPolygonCollider2D[i];
        }

        for(int i = 0; i < amountPointsTotal; i++)
        {
            // The modulo wraps the last edge back to outline slot 0.
            vertices[i * 3] = outlinePoints[(i + 1) % outlinePoints.Length];
            vertices[i * 3 + 1] = outlinePoints[i];
            vertices[i * 3 + 2] = nodeLocal;
        }

        // The mesh is created lazily and marked dynamic, since its vertices are rewritten every
        // moving frame.
        if (meshFilter.sharedMesh == null)
        {
            meshFilter.sharedMesh = new Mesh();
            meshFilter.sharedMesh.name = "Mesh Water Area";
            meshFilter.sharedMesh.MarkDynamic();
        }

        // Vertices are assigned before triangles, so the indices refer to vertices that already
        // exist.
        meshFilter.sharedMesh.vertices = vertices;
        meshFilter.sharedMesh.triangles = tri;
    }

    /// <summary>
    /// Kicks one random surface point by a velocity in [-1, 1]; Random.Range excludes the upper
    /// bound for the index.
    /// </summary>
    public void RandomSplash()
    {
        //Select random surface point
        int rndIndex = UnityEngine.Random.Range(0, surfacePoints.Count);
        surfacePoints[rndIndex].velocity += UnityEngine.Random.Range(-1f, 1f);
    }

    private List<TriangleNet.Topology.Triangle> TriangulateFromVertex(IEnumerable<Vertex> points)
    {
        contour.Points = points.ToList();
        poly.SetContour(contour);
        return poly.Triangulate().Triangles.ToList();
    }

    private List<TriangleNet.Topology.Triangle> TriangulateFromVertexSimple(List<Vertex> points)
    {
        List<TriangleNet.Topology.Triangle> res = new List<TriangleNet.Topology.Triangle>();

        for (int i = 0; i < points.Count(); i++)
        {
            TriangleNet.Topology.Triangle triangle = new TriangleNet.Topology.Triangle();
            triangle.vertices = new Vertex[]
                { points[(i + 1) % points.Count], points[i], ToVertex(node) };
            res.Add(triangle);
        }

        return res;
    }

    private Vertex ToVertex(Vector2 v)
    {
        return new Vertex(v.x, v.y);
    }

    private Vector2 ToVector2(Vertex v)
    {
        return new Vector2((float)v.x, (float)v.y);
    }

    /// <summary>
    /// Converts the vertices in place and returns the same array.
    /// </summary>
    private Vertex[] ToLocalSpaceVerticesArray(Vertex[] vertices)
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector2 p = polygonCollider2D.transform.InverseTransformPoint(ToVector2(vertices[i]));
            vertices[i] = ToVertex(p);
        }

        return vertices;
    }

    /// <summary>
    /// Sets both surface corners to their mean height, e.g. 2 and 4 become 3, writes the path back
    /// and rebuilds everything.
    /// </summary>
    public void MakeSurfaceFlat()
    {
        Vector2[] path = polygonCollider2D.GetPath(0);
        path[0].y = path[1].y = (path[0].y + path[1].y) * 0.5f;
        polygonCollider2D.SetPath(0, path);
        SetUpPoints();
    }

    private void GenerateSplashParticles(Vector2 pos, float vel)
    {
        // Speeds with a magnitude under 0.1 spawn nothing: -0.05 returns, while 0.1 and -0.1 pass.
        if (vel < 0 && vel > -0.1f)
        {
            return;
        }

        if (vel >= 0 && vel < 0.1f)
        {
            return;
        }

        //Spawn splash
        Instantiate(prefabSplash, pos, Quaternion.identity, transform).GetComponent<SplashParticles>()
            .SetUp(valueSurfaceY, vel, (uint)UnityEngine.Random.Range(0, 999999999), theMaterial);

        //Spawn bubbles
        SpawnBubbles(pos, Vector2.down * vel * 12f);
    }

    /// <summary>
    /// GenerateSplashParticles passes down*vel*12, so a vel of -2 gives (0, 24): an angle of 90
    /// degrees, a start speed of 6 and a burst of 3 to 9 particles, from (random+0.5)*6.
    /// </summary>
    public void SpawnBubbles(Vector2 pos, Vector2 vel)
    {
        float angle = Mathf.Rad2Deg * Mathf.Atan2(
            vel.y,
            vel.x); // angle of the velocity vector in degrees
        pos += vel.normalized * 0.5f;
        ParticleSystem bubbles = Instantiate(prefabBubbles, pos, Quaternion.identity).GetComponent<ParticleSystem>();
        bubbles.transform.localEulerAngles = Vector3.forward * angle;
        // The system is stopped before its burst is edited, so Play starts with the new settings.
        bubbles.Stop();
        var main = bubbles.main;
        main.startSpeed = vel.magnitude * 0.25f;
        // Multiplying green by valueSurfaceY also scales its alpha.
        main.startColor = Color.green * valueSurfaceY;
        bubbles.emission.SetBurst(0, new ParticleSystem.Burst(0, (UnityEngine.Random.value + 0.5f) * vel.magnitude *
                                                                 0.25f));
        bubbles.Play();
    }

    //FOR EDITOR PURPOSES
    public void CenterNode()
    {
        // Leaves node unchanged when there is no collider or the path is empty.
        if (polygonCollider2D == null)
        {
            return;
        }

        if (polygonCollider2D.GetPath(0).Length == 0)
        {
            return;
        }

        // Averages the world-space path points: a square at (0,0), (2,0), (2,2), (0,2) gives
        // (1,1).
        Vector2 newNode = Vector2.zero;
        for (int i = 0; i < polygonCollider2D.GetPath(0).Length; i++)
        {
            newNode += (Vector2)polygonCollider2D.transform.TransformPoint(polygonCollider2D.GetPath(0)[i]);
        }

        newNode /= polygonCollider2D.GetPath(0).Length;
        node = newNode;
        nodeLocal = polygonCollider2D.transform.InverseTransformPoint(node);
    }
}
