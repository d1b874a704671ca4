/*
 * Ticout that either adds one wheel slot or sets the slot count to unlockTotal; a negative total
 * turns that second mode off.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockWheelSlot : Ticout
{

    public bool unlockIncrement = true;
    public int unlockTotal = -1;

    public override void Execute(Action onDone)
    {
        // Both modes at once are refused with an error. With unlockIncrement false and unlockTotal
        // 3, the slot count is set to 3.
        if (unlockIncrement && unlockTotal >= 0)
        {
            Debug.LogError("can't use both");
            onDone?.Invoke();
            return;
        }

        if (unlockIncrement)
        {
            GlobalTeamExplo.Instance.featureWheel.addWheelSlot();
        }

        if (unlockTotal >= 0)
        {
            GlobalTeamExplo.Instance.featureWheel.setSlotCount(unlockTotal);
        }
        onDone?.Invoke();
    }
}
