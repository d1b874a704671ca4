/*
 * Rect helpers for corner positions and for scaling a rect's edges about a pivot, which defaults
 * to the centre.
 */
using UnityEngine;

public static class RectExtensions
{
    public static Vector2 BottomLeft(this Rect rect) => rect.min;
    
    public static Vector2 BottomRight(this Rect rect) => rect.min + rect.size * Vector2.right;
    
    /// <summary>
    /// max plus the width to the left gives (xMin, yMax); BottomRight mirrors this as (xMax, yMin).
    /// </summary>
    public static Vector2 TopLeft(this Rect rect) => rect.max + rect.size * Vector2.left;
    
    public static Vector2 TopRight(this Rect rect) => rect.max;

    public static Rect ScaleSizeBy(this Rect rect, float scale) 
        => ScaleSizeBy(rect, scale, rect.center);

    public static Rect ScaleSizeBy(this Rect rect, float scale, Vector2 pivotPoint)
    {
        // Moving x and y shifts the rect so the pivot sits at the origin, the edges are multiplied
        // there, then the rect is shifted back. Example: x 2..4, pivot 3 and scale 2 give -1..1,
        // then -2..2, then 1..5.
        var result = rect;
        result.x -= pivotPoint.x;
        result.y -= pivotPoint.y;
        result.xMin *= scale;
        result.xMax *= scale;
        result.yMin *= scale;
        result.yMax *= scale;
        result.x += pivotPoint.x;
        result.y += pivotPoint.y;
        return result;
    }

    public static Rect ScaleSizeBy(this Rect rect, Vector2 scale)
        => ScaleSizeBy(rect, scale, rect.center);

    /// <summary>
    /// Same steps as the float overload, with each axis scaled by its own component.
    /// </summary>
    public static Rect ScaleSizeBy(this Rect rect, Vector2 scale, Vector2 pivotPoint)
    {
        var result = rect;
        result.x -= pivotPoint.x;
        result.y -= pivotPoint.y;
        result.xMin *= scale.x;
        result.xMax *= scale.x;
        result.yMin *= scale.y;
        result.yMax *= scale.y;
        result.x += pivotPoint.x;
        result.y += pivotPoint.y;
        return result;
    }
}
