/*
 * At Awake, turns its game object off when IsSwitch1 is true and IsSwitch2 is false, but only for
 * defcon_0; defcon_1 objects stay active.
 */
using UnityEngine;
public class SwitchLOD : MonoBehaviour
{
    public bool NeedApply => 
        TiniesStatics.IsSwitch2 ? false : 
        TiniesStatics.IsSwitch1;
    
    public enum DefCon { defcon_0=0, defcon_1=1}
    public DefCon defcon;

    private void Awake() {
        if(!NeedApply) return;

        switch(defcon)
        {
            case DefCon.defcon_0:
                off();
            break;
        }
    }

    private void off() {
        gameObject.SetActive(false);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void log(string msg) {
        Debug.Log($"[LOD] {gameObject.scene.name}/{name} | {msg}", this);
    }
}
