/*
 * Marked Obsolete. Execute only logs an error when running inside the editor, then completes in
 * every case.
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;
using UnityEngine;

[Obsolete]
public class TicoutSilenceUi : Ticout 
{
    public CommonUiMgr.ElementUiTarget target;
    [Tooltip("inverse is HIDE")]
    public bool show = true;

    public override void Execute(System.Action onDone) 
    {
        if (Application.isEditor)
        {
            Debug.LogError("obselete ticout");
        }

        onDone?.Invoke();
    }
}
