/*
 * Sizes and centres its sprite on the given bounds and reports the point at its top edge, e.g.
 * height 2 centred at y 5 gives y 6.
 */
using UnityEngine;

public class UiConditionPlacement : TinyObjectUiWorld
{
    public bool feed(Bounds bnd)
    {
        render.size = bnd.size;
        transform.position = bnd.center;
        show();
        return true;
    }

    public Vector2 getTopPosition()
    {
        float offset = render.bounds.size.y * 0.5f;
        return transform.position + Vector3.up * offset;
    }
}
