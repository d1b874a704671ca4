/*
 * Creates speech bubbles from a resource prefab, parents them to the scene's UI canvas and places
 * them at the screen point of a world position.
 */
using System.Linq;
using UnityEngine;

public class SpeechBubble : UiOpenCloseObject
{
    static UnityEngine.Object bubbleObject;

    public RectTransform pivot;
    public RectTransform sizer;

    public static SpeechBubble create()
    {
        // The prefab is loaded once and kept in a static field for every later create call.
        if (bubbleObject == null) { bubbleObject = Resources.Load("ui/speech-bubble"); }
        GameObject go = GameObject.Instantiate(bubbleObject) as GameObject;
        return go.GetComponent<SpeechBubble>();
    }

    protected override void uiCreate()
    {
        base.uiCreate();
        var canvas = getUiCanvas();
        transform.SetParent(canvas.transform);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public SpeechBubble setup(Vector2 wPosition, Vector2 size)
    {
        ExtRectTransform.setWidth(sizer, size.x);
        ExtRectTransform.setHeight(sizer, size.y);
        var wPos = (Vector3)wPosition;
        // Converts through Camera.main, so a main camera must exist; pivot then receives screen
        // coordinates.
        var screenPos = (Vector2)Camera.main.WorldToScreenPoint(wPos);
        pivot.position = screenPos;
        return this;
    }

    public static Canvas getUiCanvas()
    {
        // First throws when no canvas name contains "ui"; with several matches, the one returned
        // depends on the unsorted find order.
        return GameObject.FindObjectsByType<Canvas>(FindObjectsSortMode.None)
            .Where(x => x.name.Contains("ui")).First();
    }
}
