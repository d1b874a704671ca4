/*
 * When its state is entered, this PlayMaker state action adds each configured encyclopedia
 * signature to the encyclopedia singleton and can show discovery feedback for it. It then finishes
 * in the same call.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class DiscoverEncyclopedicItems : FsmStateAction {
    public FsmBool triggerFeedback = (FsmBool)true;
    public SignatureEncyclopedia[] items;

    public override void OnEnter() {
        base.OnEnter();

        foreach (var elt in items) {
            // A null entry is logged with the owning FSM and the state name, then skipped, so the
            // other items are still added.
            if (elt == null) {
                Debug.LogError("an item is null in items[] of maker", Fsm.GameObject);
                Debug.LogError("concerned FSM : " + Fsm.GameObject, Fsm.GameObject);
                Debug.LogError("concerned STATE : " + State.Name);
                continue;
            }
            Encyclopedia.Instance.AddItem(elt);
            if (triggerFeedback.Value) {
                // Tiny signatures get the dedicated tiny feedback; every other signature goes
                // through the generic encyclopedia feedback with false.
                if (elt is SignatureTiny tiny) {
                    CommonUiMgr.instance.discoveryFeedback.callTiny(tiny);
                }
                else {
                    CommonUiMgr.instance.discoveryFeedback.callEncyclopedia(elt, false);
                }
            }
        }
        
        Finish();
    }
}
