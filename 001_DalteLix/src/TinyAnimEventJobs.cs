/*
 * Animation event hooks for work and gesture animations. Each plays a fixed SdStatics sound name
 * through the inherited onPlaySfx, except onPickaxe, which passes the hit to the mining capacity.
 * Every hook returns at once outside play mode, so previewing the animation in the editor triggers
 * nothing.
 */
using UnityEngine;

public class TinyAnimEventJobs : TinyAnimationEvent
{
    public void onPickaxe()
    {
        if (!Application.isPlaying)
            return;
        // Characters without a mining capacity are skipped by the null-conditional call.
        brain.GetConcreteCapacityOfType<KappaToMine>()?.OnPickaxeHit();
    }

    public void onEating() {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.emitter_eating);
    }

    public void onMovementShort() {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.movement_short);
    }

    public void onMovementMedium() {

        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.movement_medium);
    }

    public void onMovementLong() {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.movement_long);
    }

    public void onCallWhistleShort() {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.call_whistle_short);
    }

    public void onPopout()
    {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.popout);
    }

    public void onApplaude() {
        if (!Application.isPlaying)
            return;
        onPlaySfx(SdStatics.applaude_one_clap);
    }
}
