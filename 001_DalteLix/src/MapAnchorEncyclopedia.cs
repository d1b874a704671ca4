/*
 * World anchor for an encyclopedia entry that marks the entry as seen once the selected character
 * comes within detection range. After delayed setup it opts out of updates if the entry is already
 * found. Otherwise it polls the distance through the opt-in update and stops polling once the
 * entry is seen. In the editor, forced validation fills a missing signature from the nearest
 * ancestor that carries one.
 */
using fwp.save;
using UnityEngine;

public class MapAnchorEncyclopedia : MapWorldAnchor, iMapAnchor, iSignaturable {
    [SerializeField] SignatureEncyclopedia signature;
    [Header("proximity")]
    [SerializeField, ReadOnly] int    lastUpdateDelay;
    [SerializeField, ReadOnly] float  lastDistance;
    [SerializeField, ReadOnly] bool   seen;

    const int   factor_distance   = 10;
    const int   max_frame_delay   = 180;
    const float detection_distance = 25f;


    public DataSignature GetSignature()    => signature;
    public Transform GetAlignPivot()       => transform;

    /// <summary>
    /// False when the encyclopedia or the signature is missing, so setup then treats the entry as
    /// unseen and starts polling.
    /// </summary>
    bool Found { get {
            if (Encyclopedia.Instance == null) { return false; }
            if (signature == null) { return false; }
            return Encyclopedia.Instance.Contains(signature);
    } }

    protected override void validateSource(bool force = false) {
        base.validateSource(force);
        if (force) { edFetchSignature(); }
    }
    protected override void validateInstance(bool force = false) {
        base.validateInstance(force);
        if (force) { edFetchSignature(); }
    }

    protected override void setupDelayed() {
        base.setupDelayed();

        // A far starting value, so with no selected character the distance test fails and polling
        // continues at the longest delay.
        lastDistance    = 9999f;
        seen = Found;

        if (!seen) {
            evalProximity();
        }
        else {
            optout_update();
        }
    }

    /// <summary>
    /// Keeps the previous distance when there is no selector or no selected character.
    /// </summary>
    float evalDistance() {
        if(TinySelector.instance != null) {
            var selected = TinySelector.instance.getCurrentTiny();
            if(selected != null) {
                lastDistance = Vector2.Distance(selected.position, this.position); 
            }
        }
        return lastDistance;
    }

    protected override void optiUpdate() {
        base.optiUpdate();
        evalProximity();
    }

    void evalProximity() {
        if (!seen) {
            lastDistance = evalDistance();

            if (lastDistance < detection_distance) {
                atProximity();
                lastUpdateDelay = 0;
            }
            else {
                // Outside the 25 range the product is at least 250, so the delay is always the 180
                // cap; e.g. distance 30 gives 300, clamped to 180.
                lastUpdateDelay = Mathf.Min( max_frame_delay, (int)(lastDistance * factor_distance) );
            }
        }
        if (lastUpdateDelay <= 0) {
            optout_update();
        }
        else {
            optin_update((uint)lastUpdateDelay);
        }
    }

    [ContextMenu("sim : at proximity")]
    void atProximity() {
        // Without a signature nothing is recorded and seen stays false, but updates still stop.
        if (signature != null) {
            SaveViewEncyclopedia.SetSeen(signature);
            seen = true;
        }
        optout_update();
    }

    void edFetchSignature() {
        if (signature != null) {
            return;
        }
        if (transform.parent == null) {
            return;
        }

        if (signature == null) {
            // Searches from the parent upward so this anchor, itself an iSignaturable, is not
            // found. A signature of another type leaves the field null.
            iSignaturable found = transform.parent.GetComponentInParent<iSignaturable>();
            if (found != null) {
                signature = found.GetSignature() as SignatureEncyclopedia;
            }
        }

        if (signature != null) {
            setDirty();
        }
    }
    public override bool isTarget(string filter) {
        // Matches by GameObject tag.
        return gameObject.CompareTag(filter);
    }

    public override string stringify() {
        string result = base.stringify();

        if (GetSignature() == null) {
            result += "\nNO SIGNATURE";
        }
        else {
            result += "\nsignature: " + GetSignature();
        }
        
        return result;
    }
}
