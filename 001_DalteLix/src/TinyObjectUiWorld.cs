/*
 * World-space UI object that finds its SpriteRenderer among its children, inactive ones included,
 * at creation and on validation.
 */
using JetBrains.Annotations;
using UnityEngine;

public class TinyObjectUiWorld : UiObjectSilencable
{
    [SerializeField, ReadOnly]
    protected SpriteRenderer render;

    protected override void uiCreate()
    {
        base.uiCreate();
        fetchRender();
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        fetchRender();
    }

    private void fetchRender()
    {
        // An existing reference is kept, even on forced validation.
        if (render == null) { render = GetComponentInChildren<SpriteRenderer>(true); }
    }
}
