/*
 * Adds the configured amount to the village happiness bar, passing Vector3.zero and true, then
 * finishes. Without a VillageHappiness instance it finishes without changing anything.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Custom/Village")]
[HutongGames.PlayMaker.Tooltip("Increase the happiness bar value in the VillageHappiness component.")]
public class IncreaseHappiness : FsmStateAction {
    [HutongGames.PlayMaker.Tooltip("Amount to increase the happiness by.")]
    public FsmFloat amount;

    /// <summary>
    /// Reset sets the amount back to 1.
    /// </summary>
    public override void Reset() {
        amount = (FsmFloat)1f;
    }

    public override void OnEnter() {
        if (VillageHappiness.Instance == null) {
            Finish();
            return;
        }
        
        VillageHappiness.Instance.IncHappinessBar(amount.Value, Vector3.zero, true);
        Finish();
    }
}
