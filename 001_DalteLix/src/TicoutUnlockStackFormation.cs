/*
 * Ticout that unlocks the stack exploration feature, then completes at once.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

public class TicoutUnlockStackFormation : Ticout
{

    public override void Execute(Action onDone)
    {
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.stack);
        onDone?.Invoke();
    }
}
