/*
 * Ticout that unlocks the leaderSwap exploration feature, then completes at once.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockWheelFormation : Ticout
{

    public override void Execute(Action onDone)
    {
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.leaderSwap);
        onDone?.Invoke();
    }
}
