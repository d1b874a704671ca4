/*
 * Finds a tiny through the tiny factory and stores its GameObject, or null if none is found.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class GetTinyByIdentity : FsmStateAction {
    public FsmString tinyJob;
    public TinyJobSelector job;
    
    [UIHint(UIHint.Variable)]
    public FsmGameObject fetchedTiny;
    public override void OnEnter() {
        base.OnEnter();

        // The job selector's identity wins; the string variable is used only when that identity is
        // null or empty.
        string identity = job.identity;
        if(string.IsNullOrEmpty(identity)) 
            identity = tinyJob.Value;

        fetchedTiny.Value = FactoryTiny.get().browse(identity, true)?.gameObject;
        Finish();
    }
}
