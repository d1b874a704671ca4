using System;
using UnityEngine;
using static FmodWrapper;

/// <summary>
/// Signal receiver that starts the storm flash and plays the thunder emitter.
/// </summary>
public class TignalEarStorm : TignalEar
{
    protected override void Execute(Action onDone)
    {
        StormEffect stormEffect = UnityEngine.Object.FindAnyObjectByType<StormEffect>();

        // With no StormEffect, returns before the thunder and without calling onDone.
        if (stormEffect == null) return;

        stormEffect.StartLightning();

        Wrapper.playGlobalEmitter("thunder");
    }
}
