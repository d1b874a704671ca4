/*
 * Places a screen-space UI cursor over world objects, projecting through the output camera of the
 * Cinemachine brain. The cursor's own position goes to the box or point centre. The four corner
 * rects can be stretched onto a bounding box's corners or collapsed back onto their anchors. Init
 * must run before any positioning because it fetches rectTr.
 */
using UnityEngine;

public class ConstructionCursor : DalteLix.UIComponent.UIComponent
{
    RectTransform rectTr;

    [Header("corners")]
    public RectTransform bottomLeft;
    public RectTransform bottomRight;
    public RectTransform topRight;
    public RectTransform topLeft;

    public override void Init()
    {
        base.Init();

        rectTr = gameObject.GetComponent<RectTransform>();
    }

    public void SetSizeAndPositionToBBox(BoundingBoxBounds bbox)
    {
        var cam = TiniesCameraMgrCinemachine.cinema.brainCamera.OutputCamera;

        Bounds bounds = bbox.bbWorld;

        rectTr.position = cam.WorldToScreenPoint(bounds.center);

        var b = bounds.min;
        var t = bounds.max;

        // min and max give the bottom-left and top-right corners. The other two corners mix their
        // coordinates, with z set to 0: l is (min.x, max.y) for the top-left and r is (max.x,
        // min.y) for the bottom-right.
        var l = new Vector3(b.x, t.y, 0);
        var r = new Vector3(t.x, b.y, 0);

        bottomLeft.position = cam.WorldToScreenPoint(b);
        bottomRight.position = cam.WorldToScreenPoint(r);
        topLeft.position = cam.WorldToScreenPoint(l);
        topRight.position = cam.WorldToScreenPoint(t);
    }

    public void SetPosition(OisterBuildable buildable)
    {
        if (buildable == null)
        {
            Debug.LogError("must give buidlable");
            return;
        }

        SetPosition(buildable.AbsoluteBounds.center);
    }

    public void SetPosition(Vector3 worldPos)
    {
        var cam = TiniesCameraMgrCinemachine.cinema.brainCamera.OutputCamera;
        rectTr.position = cam.WorldToScreenPoint(worldPos);
    }

    public void ResetToDefaultSize()
    {
        // Zeroing anchored positions puts each corner back on its anchor and leaves the cursor
        // centre where it is.
        bottomLeft.anchoredPosition = Vector3.zero;
        bottomRight.anchoredPosition = Vector3.zero;
        topRight.anchoredPosition = Vector3.zero;
        topLeft.anchoredPosition = Vector3.zero;
    }
}
