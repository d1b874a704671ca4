/*
 * Sets the target's active flag to value and completes immediately; since value defaults to false,
 * the default deactivates.
 */
using UnityEngine;
using DalteLix.Tico;
using DalteLix.Singleton;

[System.Serializable]
public class TicoutSetActive : Ticout {
    public GameObject target;
    public bool value = false;

    public override void Execute(System.Action onDone) {
        target?.SetActive(value);
        onDone?.Invoke();
    }
}
