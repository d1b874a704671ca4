/*
 * Sets enabled to value on any MonoBehaviour, does nothing if target is null, and completes in
 * both cases.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSetComponentActive : Ticout {
    public MonoBehaviour target;
    public bool value = false;

    public override void Execute(System.Action onDone) {
        if (target != null)
        {
            target.enabled = value;
        }
        onDone?.Invoke();
    }
}
