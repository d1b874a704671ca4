/*
 * Ticout that records a tiny in the Encyclopedia, with discovery feedback the first time only, and
 * can also make the matching instance playable. With makePlayable set, it finds the instance by
 * the signature's sub identity. It then marks that instance recruitable before ordering it to
 * become playable, both through a ByReference selector.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockTiny : Ticout
{
    public SignatureTiny tiny;

    public bool makePlayable;

    public override void Execute(Action onDone)
    {
        if(tiny == null) {
            onDone?.Invoke();
            return;
        }

        if(!Encyclopedia.Instance.Contains(tiny)) {
            Encyclopedia.Instance.AddItem(tiny);
            CommonUiMgr.instance.discoveryFeedback.callTiny(tiny);
        }

        if(makePlayable) {
            var identity = tiny.getSignature().Identity;
            var found = SignatureTiny.browse(identity.sub);

            // When no live instance is found, a warning is logged and the Encyclopedia entry
            // stays.
            if(found == null) {
                Debug.LogWarning("can't make " + identity.sub + " playable, no instance present");
            }
            else {
                var playerControl = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = found };
                new TicoutSetTinyRecruitable() { tiny = playerControl, value = true }.Execute();
                new TicoutOrderToSetPlayable() { brainToOrder = playerControl, value = true }.Execute();
            }
        }
        onDone?.Invoke();
    }
}
