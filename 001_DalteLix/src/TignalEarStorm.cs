/*
 * Starts a lightning flash on the first StormEffect found and plays the global thunder emitter,
 * then reports completion at once without waiting for the flash.
 */
using System;
using UnityEngine;
using static FmodWrapper;

public class TignalEarStorm : TignalEar
{
    protected override void Execute(Action onDone)
    {
        StormEffect stormEffect = UnityEngine.Object.FindAnyObjectByType<StormEffect>();

        // With no StormEffect, completes before the thunder.
        if (stormEffect == null) { onDone?.Invoke(); return; }

        stormEffect.StartLightning();

        Wrapper.playGlobalEmitter("thunder");
        onDone?.Invoke();
    }
}
