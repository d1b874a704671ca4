/*
 * Ticout that passes a special moment and its parameter value to the FmodWrapper; the none moment
 * completes without calling the wrapper.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutFMODSpecialMoment : Ticout
{
    public SdStatics.SpecialMoment specialMoment;
    public float parameterValue;

    public override void Execute(Action onDone)
    {
        if(specialMoment == SdStatics.SpecialMoment.none)
        {
            onDone?.Invoke();
            return;
        }
        FmodWrapper.Wrapper.UpdateSpecialMoment(specialMoment, parameterValue);
        onDone?.Invoke();
    }
}
