/*
 * Base for UI objects whose visibility is a local show/hide flag that readiness and masking can
 * override. build fetches cached component references and then calls uiCreate, and setupDelayed
 * applies the startup visibility. show and hide store the flag and call reevalVisibility. It
 * computes the effective value and passes it to applyVisiblity, the hook that subclasses override
 * to change how visibility is applied.
 */
using UnityEngine;

public abstract class TinyObjectUi : TiniesObjectUpdateOptIn
{
    [Header("ui object")]
    protected WrapperAppearance appearance; //providing most combo in this class

    [SerializeField, ReadOnly]
    protected UiResourceCanvas resCanvas;
    [SerializeField, ReadOnly]
    protected Transform tr;
    [SerializeField, ReadOnly]
    protected RectTransform rectTr;
    [SerializeField]
    protected CanvasGroup group;
    //-----
    bool _localVisibility = true;

    public float getTransparency()
    {
        // Without a CanvasGroup the object counts as fully opaque.
        if (group == null) { return 1f; }
        return group.alpha;
    }

    protected virtual bool hideOnStartup() { return false; }

    /// <summary>
    /// Sealed so every subclass follows the same order: base setup, then references, then uiCreate,
    /// which can rely on tr, rectTr, resCanvas and group having been fetched.
    /// </summary>
    protected sealed override void build()
    {
        base.build();
        fetch();
        uiCreate();
    }

    protected virtual void uiCreate()
    {
        appearance = new WrapperAppearance(this);
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        if (hideOnStartup()) { hide(); }
        else { reevalVisibility(); }
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        fetch(force);
    }

    /// <summary>
    /// Fills only the missing references, or refreshes all of them when force is set.
    /// </summary>
    void fetch(bool force = false)
    {
        if (tr == null || force) { tr = transform; }
        if (rectTr == null || force) { rectTr = GetComponent<RectTransform>(); }
        if (resCanvas == null || force) { resCanvas = GetComponentInParent<UiResourceCanvas>(); }
        if (group == null || force) { group = GetComponent<CanvasGroup>(); }
    }

    public void show() { setVisibility(true); }
    public void hide() { setVisibility(false); }
    // may be overrified by implementations, as some object may be hard masked at some point.
    public virtual bool isMasked()
    {
        return false;
    }
    public void reevalVisibility() //compute visibility with overwrites
    {
        var desired = _localVisibility;
        // Until IsReadyDelayed, the object is shown whatever the local flag says; once ready,
        // isMasked hides it even when the flag is true.
        if (!IsReadyDelayed) { desired = true; } //ignore when not ready, show over startup, this is used to initialise afer multiple delays
        else if (isMasked()) { desired = false; } //hidden by master-like objects
        applyVisiblity(desired);
    }


    private void setVisibility(bool desired) { _localVisibility = desired; reevalVisibility(); }
    protected virtual void applyVisiblity(bool visible) //actually apply
    {
        if (IsGameObjectDestroyed) { return; }
        // The active state follows the local flag, while the canvas subscription follows the
        // computed value, so a masked object stays active but is unsubscribed.
        base.gameObject.SetActive(_localVisibility);
        if (resCanvas != null)
        {
            if (visible)
            {
                resCanvas.sub(this);
            }
            else
            {
                resCanvas.unsub(this);
            }
        }
    }
    public virtual bool isVisible()
    {
        // Uses activeInHierarchy, so an inactive parent also makes this false.
        return base.gameObject.activeInHierarchy;
    }

    // position

    public void SetPosition(Vector3 position)
    {
        rectTr.position = position;
    }

    // canvas

    protected void enableParentCanvas()
    {
        Canvas c = GetComponent<Canvas>();
        // Prefers a Canvas on this object and falls back to the nearest one among the parents.
        if (c == null) { c = GetComponentInParent<Canvas>(); }
        if (c != null) { c.enabled = true; }
    }

    // diag
    public override string stringify()
    {
        return base.stringify() + stringifyFormatStatus(_localVisibility, "visib.local") +
            stringifyFormatStatus(isVisible(), "isVisible") +
            "getTransparency ? " + getTransparency();
    }
}
