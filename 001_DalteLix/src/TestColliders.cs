/*
 * Draws a scene-view gizmo line from the polygon collider's transform to tr, green when tr's
 * position falls inside the polygon and red otherwise.
 */
using UnityEngine;

public class TestColliders : MonoBehaviour
{
    public PolygonCollider2D poly;
    public Transform tr;

    private void OnDrawGizmos() {
        if ( tr == null ) {
            return;
        }
         
        Gizmos.color = poly.OverlapPoint(tr.position) ? Color.green : Color.red;
        Gizmos.DrawLine(poly.transform.position, tr.position);
    }
}
