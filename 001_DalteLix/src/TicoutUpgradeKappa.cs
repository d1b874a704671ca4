/*
 * Ticout that replaces a brain's capacity with an upgraded type on the same GameObject. The
 * upgraded type is found by adding "2" to the type name in kappaToUpgrade. With no such type, or
 * when the brain already has it, nothing changes. Otherwise the old capacity is removed and
 * destroyed, the new one is added, and the controller's current state is entered again.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUpgradeKappa : Ticout
{
    public BrainSelector brain;

    public string kappaToUpgrade;

    public override void Execute(Action onDone)
    {

        // Type.GetType with a bare name looks only in the calling assembly and the core library; a
        // value of "KappaX" looks for "KappaX2".
        Type nextKappa = Type.GetType(kappaToUpgrade + "2");

        if (nextKappa == null)
        {
            onDone?.Invoke();
            return;
        }

        BrainBase target = brain.Get();
        if (target.HasCapacityOfType(nextKappa))
        {
            onDone?.Invoke();
            return;
        }

        GameObject kappaSlot;
        RemoveOutdatedKappaFor(target, out kappaSlot);
        CreateAndAddKappaTo(target, nextKappa, kappaSlot);
        target.controller?.ReenterState();

        onDone?.Invoke();
    }


    private void RemoveOutdatedKappaFor(BrainBase brain, out GameObject go)
    {
        Type currentKappa = Type.GetType(kappaToUpgrade);
        KappaBase capacity = brain.GetCapacityOfType(currentKappa);

        brain.Remove(capacity);
        go = capacity.gameObject;
        // Destroys only the component, at once so that the states entered again fetch the new one;
        // the GameObject stays to host the replacement.
        GameObject.DestroyImmediate(capacity);
    }

    private void CreateAndAddKappaTo(BrainBase brain, Type kappaType, GameObject goKapTarget)
    {
        KappaBase newCap = goKapTarget.AddComponent(kappaType) as KappaBase;
        brain.Add(newCap, false);
    }
}
