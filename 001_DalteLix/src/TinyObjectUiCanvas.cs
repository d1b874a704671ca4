/*
 * UI object that also switches its own nested canvas with its visibility and always starts hidden.
 */
using UnityEngine;

public abstract class TinyObjectUiCanvas : TinyObjectUi
{
    [SerializeField, ReadOnly]
    private Canvas parentCanvas;

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (parentCanvas == null || force)
        {
            parentCanvas = GetComponent<Canvas>();
            if (parentCanvas == null) { parentCanvas = GetComponentInParent<Canvas>(); }
            // The canvas is dropped when it sits at the scene root or is a root canvas, so only a
            // nested canvas gets enabled and disabled.
            if (parentCanvas != null && parentCanvas.transform.parent == null) { parentCanvas = null; }
            if (parentCanvas != null && parentCanvas.isRootCanvas) { parentCanvas = null; }
            if (parentCanvas != null) { setDirty(""); }
        }
    }

    protected sealed override bool hideOnStartup()
    {
        return true; //canvases are generaly primary elements
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        if (parentCanvas != null) { parentCanvas.enabled = visible; }
    }
}
