/*
 * Drives a water surface object. At setup the polygon collider is disabled and its shape is used
 * only to build the FluidSurfaceMesh, and the surface height is pushed into the material and
 * feedbacks. Each update tests pluid's candidate crawlers against every surface point and kicks
 * points on first contact. It then optionally drops random rain impulses and steps the surface.
 * Editor helpers reshape or shift the collider path to match pluid's surface line.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (PolygonCollider2D))]
public class FluidSurfaceVisual : TiniesObjectUpdate {
  [Header ("params")]
  public FluidSurfaceParameters surfaceParameters;
  [Header ("surface.gradiant.mesh")]
  public PolygonCollider2D polygonCollider2D;
  public ZopoPluid pluid;

  public FluidSurfaceMesh surfaceMesh;
  [Header ("feedback")]
  public FluidSurfaceFeedback feedbacks;
  public bool rainEffect;
  float rainEffectTimer;

  public override string Summary () {
    return "VFX:bulle surface eau";
  }

  // auto eval, world position of surface line
  public float surfaceLineWorldY {
    get {

      // Falls back to 0 when no pluid is assigned.
      if (pluid == null)
        return 0f;
      return pluid.surfaceY;
    }
  }

  public Vector2 surfacePoint {
    get {
      var pos = (Vector2)transform.position;
      pos.y = surfaceLineWorldY;
      return pos;
    }
  }

  /// <summary>
  /// Returns null, after logging, when the collider's first path doesn't have four points.
  /// </summary>
  public Vector2[] polyPath {
    get {
      var points = polygonCollider2D.GetPath (0);
      if (points.Length != 4) {
        Debug.LogError ("poly MUST have 4 points");
        return null;
      }
      return points;
    }
  }

  protected override void setupInternal () {
    base.setupInternal ();
    // The collider only supplies the rectangle shape, so it is switched off for physics.
    if (polygonCollider2D.enabled)
      polygonCollider2D.enabled = false;
    surfaceMesh.prepMesh ();
    surfaceMesh.updateMesh ();
    injectShaderSurfaceY ();
  }

  protected override void validate (bool force = false) {
    base.validate (force);
    // Re-fetches the collider when it is unset or forced. When the surface math isn't built, or on
    // force, it prepares the math and marks the object dirty.
    if (polygonCollider2D == null | force) {
      polygonCollider2D = GetComponent<PolygonCollider2D> ();
    }

    if (!surfaceMesh.hasMath | force) {
      surfaceMesh.prepMesh ();
      setDirty ();
    }
  }

  /// <summary>
  /// refresh poly according to local setup
  /// </summary>
  public void EdPolyReset () {
    Vector2 polyTopLeft, polyTopRight, polyBottomLeft, polyBottomRight;

    // Builds a world rectangle 5 units deep from pluid's surface X range and height. For example,
    // left -2, right 3 and surface 1 give the path (-2,1), (3,1), (3,-4), (-2,-4). polyBottomLeft
    // ends on the right and polyBottomRight on the left, which puts index 2 at bottom right as the
    // mesh reads it.
    polyTopLeft.x = pluid.surfaceXLeft;
    polyTopRight.x = pluid.surfaceXRight;
    polyBottomRight.y = polyTopLeft.y = polyTopRight.y = pluid.surfaceY;
    Debug.DrawLine (polyTopLeft, polyTopRight, Color.green, 1f);
    polyBottomRight = polyTopLeft;

    polyBottomLeft = polyTopRight;
    polyBottomLeft.y = polyBottomRight.y = polyTopLeft.y - 5;

    var points = polyPath;
    points[0] = polygonCollider2D.transform.InverseTransformPoint (polyTopLeft);
    points[1] = polygonCollider2D.transform.InverseTransformPoint (polyTopRight);
    points[2] = polygonCollider2D.transform.InverseTransformPoint (polyBottomLeft);
    points[3] = polygonCollider2D.transform.InverseTransformPoint (polyBottomRight);
    polygonCollider2D.SetPath (0, points);
  }

  public void EdPolyAlignZopo () {
    Vector2 polyTopLeft, polyTopRight, polyBottomLeft, polyBottomRight;
    var points = polyPath;
    polyTopLeft = polygonCollider2D.transform.TransformPoint (points[0]);
    polyTopRight = polygonCollider2D.transform.TransformPoint (points[1]);
    polyBottomLeft = polygonCollider2D.transform.TransformPoint (points[2]);
    polyBottomRight = polygonCollider2D.transform.TransformPoint (points[3]);

    // Moves all four corners by the same amount, keeping the shape, so the top left lands on the
    // surface line. A top at 0.7 with the line at 1 shifts everything up 0.3.
    var offsetY = surfaceLineWorldY - polyTopLeft.y;
    polyTopLeft.y += offsetY;
    polyTopRight.y += offsetY;
    polyBottomLeft.y += offsetY;
    polyBottomRight.y += offsetY;
    points[0] = polygonCollider2D.transform.InverseTransformPoint (polyTopLeft);
    points[1] = polygonCollider2D.transform.InverseTransformPoint (polyTopRight);
    points[2] = polygonCollider2D.transform.InverseTransformPoint (polyBottomLeft);
    points[3] = polygonCollider2D.transform.InverseTransformPoint (polyBottomRight);
    polygonCollider2D.SetPath (0, points);
  }

  void injectShaderSurfaceY () {
    var rendy = surfaceMesh.gradMeshRenderer;

    // At runtime a material copy carries _SurfaceY, which leaves the shared asset untouched, and
    // the line uses that same copy. In the editor the shared material is written directly, and
    // only once a mesh exists.
    if (Application.isPlaying) {
      var mat = new Material (rendy.sharedMaterial);
      mat.SetFloat ("_SurfaceY", surfaceLineWorldY);
      rendy.material = mat;
      surfaceMesh.surfaceLine.material = mat;
      feedbacks.setSurfaceY (surfaceLineWorldY);
    } else {
      if (surfaceMesh.gradMeshFilter.sharedMesh != null) {
        rendy.sharedMaterial.SetFloat ("_SurfaceY", surfaceLineWorldY);
        surfaceMesh.surfaceLine.sharedMaterial = rendy.sharedMaterial;
        feedbacks.setSurfaceY (surfaceLineWorldY);
      }
    }
  }

  protected override void update () {
    base.update ();
    // Collisions run before the surface step, so impulses added here are integrated in the same
    // frame.
    CheckCollisionLanravex ();
    surfaceMesh.update ();

    if (rainEffect) {
      RainEffect ();
    }
  }

  void RainEffect () {
    rainEffectTimer -= Time.deltaTime;
    if (rainEffectTimer < 0) {
      // A downward value between -0.5 and -5 is divided by the downward resistance (e.g. -2/40 =
      // -0.05) and hits a random point. The int range leaves out the first and last points. The
      // next drop comes 0.25 to 1.5 seconds later.
      var fallDownward = Random.Range (-0.5f, -5f);
      var fallRatioToResistance = fallDownward / surfaceParameters.resistanceDownward;
      surfaceMesh.surfacePoints[Random.Range (1, surfaceMesh.surfacePoints.Count - 1)]
      .AddVelocity (fallRatioToResistance);
      rainEffectTimer = Random.Range (0.25f, 1.5f);
    }
  }

  void CheckCollisionLanravex () {
    var iCrawlers = pluid.candidates;
    if (iCrawlers == null)
      return;
    if (iCrawlers.Count <= 0)
      return;
    var surfacePoints = surfaceMesh.surfacePoints;
    for (int i = 0; i < surfacePoints.Count; i++) {
      bool hit = false;
      for (int j = 0; j < iCrawlers.Count; j++) {
        var iCrawler = iCrawlers[j] as iSurfaceCrawler;
        if (iCrawler != null) {
          var brain = iCrawler.getBrain ();
          if (brain == null)
            continue;
          if (!brain.IsSelectable ())
            continue;
          // While the crawler isn't rising, the box is lifted. With height 0.8 and offset 1.6 its
          // centre sits (0.8-1.6)*0.5+1.6 = 1.2 above the brain; while rising it sits 0.4 above.
          var offsetRect = (iCrawler.velocityY > 0) ? 0 : surfaceParameters.offsetRectangleDownward;
          var velocity = iCrawler.velocity;
          var rectCenter = brain.position + Vector2.up * ((surfaceParameters.refSizeLanravex.y - offsetRect) * 0.5f + offsetRect);
          if (
            RectanglesOverlap (
              surfacePoints[i].PositionWorld (),
              surfaceParameters.sizeSurfacePoints,
              rectCenter,
              surfaceParameters.refSizeLanravex
             )
          ) {
            hit = true;
            // The collided flag makes the impulse and splash fire only on the first frame of
            // overlap. Falling at -8 against resistance 40 adds -0.2.
            if (!surfacePoints[i].collided) {
              var resistance = (velocity.y > 0) ? surfaceParameters.resistanceUpward : surfaceParameters.resistanceDownward;
              var ratioToResistance = velocity.y / resistance;
              surfacePoints[i].AddVelocity (ratioToResistance);
              feedbacks.TriggerSplashEffect (surfacePoints[i].PositionWorld (), ratioToResistance);
            }
            // Swim effects need a horizontal speed above 0.05 and fire only on every 15th frame.
            if (Mathf.Abs (velocity.x) > 0.05f && Time.frameCount % 15 == 0) {
              feedbacks.TriggerSwimEffect (surfacePoints[i].PositionWorld (), velocity);
            }
          }
        }
      }
      // A settled point loses its collided flag, so a crawler still overlapping it can kick it
      // again.
      if (surfacePoints[i].IsImmobile ())
        hit = false;
      surfacePoints[i].collided = hit;
    }
  }

  bool RectanglesOverlap (Vector2 center1, Vector2 size1, Vector2 center2, Vector2 size2) {
    // Strict comparisons mean rectangles that only touch along an edge don't count as overlapping.
    bool xOverlap = ((center1.x - size1.x / 2) < (center2.x + size2.x / 2)) && ((center1.x + size1.x / 2) > (center2.x - size2.x / 2));
    bool yOverlap = ((center1.y - size1.y / 2) < (center2.y + size2.y / 2)) && ((center1.y + size1.y / 2) > (center2.y - size2.y / 2));
    return xOverlap && yOverlap;
  }

  public override string stringify () {
    // Appends the number of candidates to the base text.
    return base.stringify () +
    "\npresence lanravex x" + pluid.candidates.Count;
  }
}
