/*
 * Triggers mining whenever the mine action reports it can interact, at most once every half second
 * of fixed time.
 */
using UnityEngine;

public class AutoMineAI : MachinaState {

    KappaToMine kappaToMine;

    const float COOLDOWN_DURATION = 0.5f;
    float cooldown;

    #region INIT

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToMine);

        // A zero cooldown lets the first mining happen on the first fixed step after entering.
        cooldown = 0;
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        if (kappaToMine == null) { return; }

        cooldown -= fdt;
        if (cooldown <= 0 && kappaToMine.CanInteract()) {
            kappaToMine.GetToWork();
            cooldown = COOLDOWN_DURATION;
        }
    }

}
