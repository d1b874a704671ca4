/*
 * Static helpers that set a RectTransform's width or height through SetSizeWithCurrentAnchors, and
 * read the height from its rect.
 */
using UnityEngine;

public static class ExtRectTransform
{
    public static void setWidth(RectTransform rt, float width)
    {
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static void setHeight(RectTransform rt, float height)
    {
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public static float getHeight(RectTransform rt)
    {
        return rt.rect.height;
    }
}
