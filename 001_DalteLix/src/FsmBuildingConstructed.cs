/*
 * This obsolete state action waits until the construction manager reports a building whose
 * signature matches the configured one. It subscribes on enter and unsubscribes on exit.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[Obsolete("il faut utiliser les postcards")]
public class FsmBuildingConstructed : FsmStateAction {
    public SignatureBuilding building;


    public override void OnEnter() {
        base.OnEnter();

        // Without a construction manager there is no event to listen to, so the action finishes
        // instead of blocking the state.
        if (TiniesConstructionManager.instance == null) {
            Debug.LogWarning("called in wrong context");
            Finish();
            return;
        }

        TiniesConstructionManager.instance.onBuildingConstructed += onConstructed;
    }

    private void onConstructed(OisterBuilding constructedBuilding) {
        Debug.Log(constructedBuilding + " BUILT ! " + building);
        // Non-matching buildings are ignored and the action keeps waiting.
        if (constructedBuilding.signature.compare(building)) {
            Finish();
        }
    }


    public override void OnExit() {
        base.OnExit();
        if (TiniesConstructionManager.instance != null)
            TiniesConstructionManager.instance.onBuildingConstructed -= onConstructed;
    }
}
