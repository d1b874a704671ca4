/*
 * Draws editor gizmo lines through its child transforms' positions in hierarchy order, flattened
 * to x and y. When loopShape is set, it also draws a closing line back to the first child.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UtilsShapeDrawer : MonoBehaviour
{
    public Color lineColor = Color.green;
    public bool loopShape = true;

    void OnDrawGizmos()
    {
        Gizmos.color = lineColor;
        Transform[] children = GetComponentsInChildren<Transform>();

        if (children.Length <= 1)
        {
            return;
        }

        // Starts at 2 because index 0 is this object's own transform, which
        // GetComponentsInChildren includes. The first line therefore runs from child 1 to child 2.
        for (int i = 2; i < children.Length; i++)
        {
            Vector2 currentPos = new Vector2(children[i].position.x, children[i].position.y);
            Gizmos.DrawLine(new Vector2(children[i - 1].position.x, children[i - 1].position.y), currentPos);
        }

        if (loopShape && children.Length > 2)
        {
            Vector2 currentPos = new Vector2(children[1].position.x, children[1].position.y);
            Gizmos.DrawLine(new Vector2(children[children.Length - 1].position.x, children[children.Length - 1].position.y), currentPos);
        }
    }
}
