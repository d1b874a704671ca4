/*
 * Calls TiniesStatics.NotInBuild, then asks the map to reveal each listed miome uid before
 * completing.
 */
using System;
using DalteLix.Map;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutRevealMapArea : Ticout {
    [MiomeStringPicker]
    public string[] miomes;
    public override void Execute(Action onDone) {
        TiniesStatics.NotInBuild();
        foreach(var miome in miomes) {
            Map.instance.TicoutReveal(miome);
        }

        onDone?.Invoke();
    }
}
