/*
 * Builds and animates a 2D water surface from the first path of a four-point polygon collider.
 * Points are spaced along the collider's top edge, simulated as springs, and turned into a
 * triangle mesh and a line. prepMesh must run before updateMesh or update, because it fills
 * surfacePoints and sizes every array that UpdateSurfaceMesh writes into. Each update steps the
 * springs and then rebuilds the mesh and line, and it stops once every point is immobile.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.U2D;

[Serializable]
public class FluidSurfaceMesh {
  [Header ("surface.refs")]
  public MeshFilter gradMeshFilter;
  public MeshRenderer gradMeshRenderer;
  public FluidSurfaceParameters parameters;
  public PolygonCollider2D poly;
  public LineRenderer surfaceLine;

  [Header ("points")]
  public List<SurfacePoint> surfacePoints = new List<SurfacePoint> ();
  /// <summary>
  /// Reused buffer for the collider path. Index 0 and 1 are read as the top corners, 2 as bottom
  /// right and 3 as bottom left.
  /// </summary>
  readonly List<Vector2> path = new List<Vector2> ();
  [Header ("maths.runtime")]
  [SerializeField] Vector3[] vertices;
  Vector2[] surfacePointsPos;
  Vector2[] bottomPointsPos;

  [Header ("maths.statics")]
  [SerializeField] int[] tri;
  [Header ("maths.spring")]
  [SerializeField] float[] leftDeltas;
  [SerializeField] float[] rightDeltas;

  public Transform Pivot {
    get {
      if (gradMeshFilter != null)
        return gradMeshFilter.transform;
      else
        return null;
    }
  }
  int amountSurfacePoints { get { return surfacePoints.Count; } }
  /// <summary>
  /// Vertex offset where the bottom triangles start: the N+1 top triangles take three vertices
  /// each, so with 7 points this is 24.
  /// </summary>
  int surfacePosVerticesAmount { get { return (amountSurfacePoints + 1) * 3; } }

  public bool SurfaceHasActivity {
    get {
      foreach (var point in surfacePoints) {
        if (!point.IsImmobile ())
          return true;
      }
      return false;
    }
  }

  public bool hasMath {
    get {
      if (surfacePoints.Count <= 0)
        return false;
      if (leftDeltas.Length == 0)
        return false;
      return true;
    }
  }

  public Mesh mesh {
    get {
      Mesh mesh = null;

      // When the filter has no mesh, a dynamic one is assigned, through sharedMesh in the editor
      // and mesh at runtime. The getter then returns whichever of the two the current mode uses.
      if (!HasMesh) {
        mesh = new Mesh { name = "Mesh Surface Fluid Area" };
        mesh.MarkDynamic ();

        if (!Application.isPlaying) {
          gradMeshFilter.sharedMesh = mesh;
        } else {
          gradMeshFilter.mesh = mesh;
        }
      }

      if (!Application.isPlaying)
        return gradMeshFilter.sharedMesh;
      else
        return gradMeshFilter.mesh;
    }
  }

  public bool HasMesh {
    get {
      if (!Application.isPlaying) {
        return gradMeshFilter.sharedMesh != null;
      } else {
        return gradMeshFilter.mesh != null;
      }
    }
  }

  public void update () {
    if (!HasMesh)
      return;
    if (!SurfaceHasActivity)
      return;

    UpdateSprings ();
    updateMesh ();
    
  }

  public void createMesh () {
    prepMesh ();
    updateMesh ();
  }

  public void prepMesh () {
    GenerateSurfacePoints ();
    updateStaticMath ();
  }

  public void updateMesh () {
    UpdateSurfaceMesh ();
    UpdateSurfaceLine ();
  }

  public void updateStaticMath () {
    // N surface points plus the two top corners, and floor(N/2)+2 bottom points. With N=7 that
    // gives 9 and 5, and 7+3+2 = 12 triangles.
    surfacePointsPos = new Vector2[amountSurfacePoints + 2];
    bottomPointsPos = new Vector2[2 + Mathf.FloorToInt (amountSurfacePoints / 2f)];
    int m_total_triangles = amountSurfacePoints + Mathf.FloorToInt (amountSurfacePoints / 2f) + 2;

    // Each triangle owns its three vertices, so the index buffer is simply 0,1,2,… and only
    // positions change per rebuild.
    vertices = new Vector3[m_total_triangles * 3];
    tri = new int[m_total_triangles * 3];
    for (int t = 0; t < m_total_triangles; t++) {
      for (int i = 0; i < 3; i++) {
        tri[t * 3 + i] = t * 3 + i;
      }
    }

    leftDeltas = new float[amountSurfacePoints];
    rightDeltas = new float[amountSurfacePoints];
  }

  /// <summary>
  /// Update the mesh reference
  /// </summary>
  public void UpdateSurfaceMesh () {
    // The top corners come from the collider path in its local space, while the surface points are
    // read relative to Pivot.
    poly.GetPath (0, path);
    var top_left = path[0];
    var top_right = path[1];
    var bottom_right = path[2];
    var bottom_left = path[3];

    surfacePointsPos[0] = top_left;
    surfacePointsPos[surfacePointsPos.Length - 1] = top_right;
    for (int i = 0; i < bottomPointsPos.Length; i++) {
      bottomPointsPos[i] = Vector2.Lerp (bottom_left, bottom_right, i / (bottomPointsPos.Length - 1f));
    }

    for (int i = 0; i < surfacePoints.Count; i++) {
      surfacePointsPos[1 + i] = surfacePoints[i].PositionLocal (Pivot);
    }

    // Fan of top triangles: each pair of neighbouring top positions joins bottom point ceil(i/2).
    // With 9 top positions, i runs 0..7 and uses bottom indices 0,1,1,2,2,3,3,4.
    for (int i = 0; i < surfacePointsPos.Length - 1; i++) {
      vertices[i * 3] = surfacePointsPos[i];
      vertices[i * 3 + 1] = surfacePointsPos[i + 1];
      vertices[i * 3 + 2] = bottomPointsPos[Mathf.CeilToInt (i / 2f)];
    }

    // Filler triangles below the fan join top position 2i+1 with bottom points i+1 and i. With 5
    // bottom points this adds 4 triangles.
    for (int i = 0; i < bottomPointsPos.Length - 1; i++) {
      vertices[surfacePosVerticesAmount + i * 3] = surfacePointsPos[i * 2 + 1];
      vertices[surfacePosVerticesAmount + i * 3 + 1] = bottomPointsPos[i + 1];
      vertices[surfacePosVerticesAmount + i * 3 + 2] = bottomPointsPos[i];
    }

    // In the editor the shared mesh is unassigned first, so the getter below creates a fresh one.
    if (!Application.isPlaying) {
      destroyMesh ();
    }

    Mesh mesh = this.mesh;
    // Clearing drops the old triangles before the new vertices are set, so a vertex array of a
    // different length can't clash with stale indices.
    mesh.Clear ();
    mesh.vertices = vertices;
    mesh.triangles = tri;
  }

  private void UpdateSurfaceLine () {
    var positions = new NativeArray<Vector3> (surfacePoints.Count, Allocator.Temp);

    surfaceLine.positionCount = surfacePoints.Count;

    poly.GetPath (0, path);
    var top_left = path[0];
    var top_right = path[1];
    var bottom_right = path[2];
    var bottom_left = path[3];

    for (int i = 0; i < surfacePoints.Count; i++) {
      positions[i] = surfacePoints[i].PositionWorld ();
    }

    surfaceLine.SetPositions (positions);
  }

  private void UpdateSprings () {
    foreach (var point in surfacePoints) {
      point.WaveSpringUpdate (parameters.stiffness, parameters.dampening);
    }

    // The spring step runs first. This loop then pushes each height difference into the
    // neighbours' velocities; for example, spreadStrength 0.1 with point i at 1 and i-1 at 0 adds
    // 0.1 to i-1. Only velocities are written here, so every delta uses the heights left by the
    // spring step.
    for (int i = 0; i < amountSurfacePoints; i++) {
      if (i > 0) {
        leftDeltas[i] = parameters.spreadStrength * (surfacePoints[i].currentY - surfacePoints[i - 1].currentY);
        surfacePoints[i - 1].velocity += leftDeltas[i];
      }
      if (i < amountSurfacePoints - 1) {
        rightDeltas[i] = parameters.spreadStrength * (surfacePoints[i].currentY - surfacePoints[i + 1].currentY);
        surfacePoints[i + 1].velocity += rightDeltas[i];
      }
    }
  }

  void GenerateSurfacePoints () {
    if (poly == null) {
      Debug.LogError ("no polygon collider ? won't generate surface");
      if (Pivot) {
        Debug.LogError (Pivot.name + "@" + Pivot.gameObject.scene.name);
      }
      return;
    }
    var points = poly.GetPath (0);
    Vector2 pointA, pointB;
    if (points.Length != 4) {
      Debug.LogError ("poly MUST have 4 points");
    }

    pointA = poly.transform.TransformPoint (points[0]);
    pointB = poly.transform.TransformPoint (points[1]);
    
    
    float dist = Vector2.Distance (pointA, pointB);

    if (surfacePoints == null) {
      surfacePoints = new List<SurfacePoint> ();
    } else {
      surfacePoints.Clear ();
    }

    // Spacing rounds down: a 3-unit edge with spacing 0.5 gives 6-1 = 5 inner points, 7 in all. An
    // edge shorter than the spacing gives -1, so only the two end points are added.
    int middle_points = Mathf.FloorToInt (dist / parameters.distancePointsSurface) - 1;
    surfacePoints.Add (new SurfacePoint (pointA.x, pointA.y));
    for (int i = 0; i < middle_points; i++) {
      var percent = (i + 1f) / (middle_points + 1f);
      var point = Vector2.Lerp (pointA, pointB, percent);
      surfacePoints.Add (new SurfacePoint (point.x, point.y));
    }
    surfacePoints.Add (new SurfacePoint (pointB.x, pointB.y));
  }

  public void destroyMesh () {
    if (gradMeshFilter.sharedMesh == null) {
      if (!Application.isPlaying)
        Debug.LogWarning ("no shared mesh on : " + gradMeshFilter, gradMeshFilter);
      return;
    }
    gradMeshFilter.sharedMesh = null;
    if (!Application.isPlaying)
      Debug.Log ("cleared shared mesh");
  }
}
