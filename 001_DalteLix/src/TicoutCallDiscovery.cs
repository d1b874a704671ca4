/*
 * Shows one discovery popup. The ingredient identity takes priority when its meta type is not
 * none; otherwise the encyclopedia item is shown if one is set. With neither, it just completes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutCallDiscovery : Ticout {
    public DataSignature identityToDisplay;
    public SignatureEncyclopedia itemToDisplay;
    public override void Execute(Action onDone) {
        // An identity whose meta type is none counts as not set, so control falls through to the
        // encyclopedia item.
        if (!identityToDisplay.isMeta(MetaType.none)) {
            CommonUiMgr.instance.discoveryFeedback.callIngredient(identityToDisplay);
            onDone?.Invoke();
            return;
        }

        if (itemToDisplay != null) {
            CommonUiMgr.instance.discoveryFeedback.callEncyclopedia(itemToDisplay);
            onDone?.Invoke();
            return;
        }

        onDone?.Invoke();
    }
}
