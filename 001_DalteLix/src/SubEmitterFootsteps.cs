/*
 * Plays footsteps for one character through a single emitter taken from its emitter bridge. Each
 * call picks a surface, using a grabbed ladder's surface first and otherwise the current ground
 * type. It then writes surface, step type and whether the character is unselected as initial
 * parameters before triggering the emitter. References are fetched once in the constructor, so
 * capacities that change later are not picked up.
 */
using UnityEngine;
using FMODUnity;


public class SubEmitterFootsteps
{
    public StudioEventEmitter footstepEmitter;

    private KappaEmitterBridge owner;
    private KappaCollisionInfo infoCollision;
    private KappaToClimb kappaToClimb;

    private const string PARAM_FOOTSTEP_SURFACE = "FootstepSurfaces";
    private const string PARAM_FOOTSTEP_TYPE = "FootstepType";
    private const string PARAM_OTHER_TINIES = "OtherTinies";

    public SubEmitterFootsteps(KappaEmitterBridge owner) {
        this.owner = owner;

        // Both capacities are fetched once here. The collision info is null-checked later, but the
        // climb capacity is used directly in GetFootstepSurfaces.
        infoCollision = owner.brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        kappaToClimb = owner.brain.GetConcreteCapacityOfType<KappaToClimb>();
        footstepEmitter = owner.getEmitterContains(SdStatics.emitter_footstep);
        if(footstepEmitter == null) {
            Debug.LogWarning(owner + " need to have an emitter for footsteps ; footsteps won't work");
        }
    }

    public void PlayFootstep(FootstepType type) {
        if(footstepEmitter == null) {
            return;
        }

        // Non-materialized characters stay silent even when the emitter exists.
        if(!owner.brain.isMaterialized()){
            return;
        }

        FootstepSurfaces surface = GetFootstepSurfaces();
        SetFootstepSurface(surface);
        SetFootstepType(type);
        // OtherTinies is set to 1 for characters that are not currently selected and 0 for the
        // selected one.
        SetOtherTinies(!owner.brain.isSelected());

        // The label joins the two enum names with an ampersand; for example, surface Dirt with a
        // jump gives "Dirt&Jump".
        FmodWrapper.Wrapper.playSpecificEmitter(footstepEmitter, surface + "&" + type);
    }

    public FootstepSurfaces GetFootstepSurfaces()
    {
        // A grabbed ladder's surface overrides the ground underneath.
        if (kappaToClimb.HasGrabbedLadder())
        {
            return kappaToClimb.GetGrabbedLadder().GetFootstepSurface();
        }

        if (infoCollision == null)
        {
            return FootstepSurfaces.Dirt;
        }
        // If the ground type text names no FootstepSurfaces member, TryParse fails and leaves
        // surface at its default, the member with value 0. The bool result is not checked.
        System.Enum.TryParse<FootstepSurfaces>(infoCollision.GetCurrentGroundType(), out FootstepSurfaces surface);
        return surface;
    }

    public void SetFootstepSurface(FootstepSurfaces surface) {
        FmodWrapper.updateInitialParameterValue(footstepEmitter, PARAM_FOOTSTEP_SURFACE, (int) surface);
    }

    private void SetFootstepType(FootstepType type) {
        FmodWrapper.updateInitialParameterValue(footstepEmitter, PARAM_FOOTSTEP_TYPE, (int) type);
    }

    private void SetOtherTinies(bool value) {
        FmodWrapper.updateInitialParameterValue(footstepEmitter, PARAM_OTHER_TINIES, value ? 1 : 0);
    }

    public void PlayJump() {
        PlayFootstep(FootstepType.Jump);
    }

}
