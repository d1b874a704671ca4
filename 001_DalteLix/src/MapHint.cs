/*
 * Map icon for an encyclopedia entry whose visual state is chosen from the save each time
 * evalPresence runs: collected when unlocked, otherwise the hint state stored for the entry,
 * otherwise hidden.
 */
using fwp.save;
using DalteLix.Map;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

public class MapHint : MapIcon {
    /// <summary>
    /// Ordered so a numeric comparison can test progress; the names double as visual state keys.
    /// </summary>
    public enum IconState {
        hidden    = 0,
        revealed  = 1,
        seen      = 2,
        collected = 3
    }

    public SignatureEncyclopedia signature;
    WrapperAppearanceVisual      appear;
    
    [SerializeField] IconState lastEvalState;
    [Header("visual")]
    [SerializeField] GameObject  trLabel;
    [SerializeField] TMPro.TextMeshPro txtLabel;
    

    protected override void Awake() {
        base.Awake();

        appear = new WrapperAppearanceVisual(this);
        appear.setup();

        if (!appear.HasStates) Debug.LogWarning("hint:" + this + " has no Visual/States ?", this);
    }

    public virtual void evalPresence() {
        if (signature == null) {
            Debug.LogError(" /! no signature for hint : " + this.name,this);
            return;
        }

        // An unlocked entry wins over any stored hint state.
        lastEvalState = (SaveViewEncyclopedia.IsUnlocked(signature) ? IconState.collected : IconState.hidden);
        if (lastEvalState == IconState.hidden) {
            var data = SaveViewEncyclopedia.GetData(signature.Identity);
            if(data != null) { lastEvalState = data.HintState; }
        }

        // Selects the visual state by enum name, so the appearance states must be named hidden,
        // revealed, seen and collected.
        appear.toggleVisualState(lastEvalState.ToString());

        // collected is the highest value, so the label shows only for collected entries.
        if(txtLabel != null && (int)lastEvalState >= (int)IconState.collected) {
            txtLabel.SetText(signature.ui.DisplayNameLocalized);
            trLabel. gameObject.SetActive(true);
        }
    }


}
