/*
 * Writes the construction manager's last constructed building into a GameObject variable, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmGetLastBuilding : FsmStateAction {
    [UIHint(UIHint.Variable)]
    public FsmGameObject lastBuilding;
    public override void OnEnter() {
        base.OnEnter();
        // Each warning branch returns before Finish, so the action stays unfinished. The state
        // then cannot complete through this action.
        if (TiniesConstructionManager.instance == null) {
            Debug.LogWarning("asking for last building but construction manager does not exist");
            return;
        }

        OisterBuilding building = TiniesConstructionManager.instance.lastConstructedBuilding;

        if (building == null) {
            Debug.LogWarning("asking for last building but no building has been built");
            return;
        }

        MonoBehaviour unit = building;
        if (unit == null) {
            Debug.LogWarning("asking for selectino : has a selection but not a mono ? " +building);
            return;
        }
        // The variable receives the building's GameObject, not the component.
        lastBuilding.Value = unit.gameObject;
        
        Finish();
    }
}
