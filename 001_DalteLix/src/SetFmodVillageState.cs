/*
 * Logs the chosen state, writes the enum's name into the FMOD global village state through the
 * wrapper, then finishes.
 */
using HutongGames.PlayMaker;

using UnityEngine;

public class SetFmodVillageState : FsmStateAction
{
    public BGMVillageState villageState;

    public override void OnEnter()
    {
        base.OnEnter();
        Debug.LogError("FSM : " + this.villageState);
        FmodWrapper.Wrapper.globalVillageState.setValue(this.villageState.ToString());
        Finish();
    }
}
