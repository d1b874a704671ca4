/*
 * Ticout that unlocks the recruit exploration feature, then completes at once.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockRecruitment : Ticout
{

    public override void Execute(Action onDone)
    {
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.recruit);
        onDone?.Invoke();
    }
}
