/*
 * Fills the member variables with every team brain except the filtered one, in team order, then
 * finishes.
 */
using HutongGames.PlayMaker;
using DalteLix.Singleton;
using UnityEngine;

public class GetTeamExcept : FsmStateAction {
    [UIHint(UIHint.Variable)]
    public FsmGameObject[] members;

    public BrainSelector filter;
    public override void OnEnter() {
        base.OnEnter();
        BrainBase fil = filter.Get();

        int index = 0;
        foreach (var elt in DalteLix.Singleton.Singleton<TinyTeam>.instance) {
            if (elt == fil) continue;
            // Brains beyond the array are skipped but still counted. Slots marked none still use
            // up their index, so slot positions follow team order.
            if (index < members.Length) {
                if (!members[index].IsNone) {
                    members[index].Value = elt.gameObject;
                }
            }

            index++;
        }
        
        Finish();
    }
}
