/*
 * Receives footstep, jump and land animation events and forwards them to the character's footstep
 * sub-emitter. Plain footsteps also play oil or water step particles, chosen from the same surface
 * rule. Particle references are looked up under the brain after the base class fetches its own
 * references. The water system's particle systems are cached so that each water step can reseed
 * the idle ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class TinyAnimEventFootstep : TinyAnimationEvent
{
    [Header("footsteps particles")]
    public ParticleSystem particle_oil;
    public ParticleSystem particle_water;
    public List<ParticleSystem> particlesStepsWaterComponents = new List<ParticleSystem>();


    protected override void fetchRefs(bool force = false)
    {
        base.fetchRefs(force);

        if (brain != null)
        {
            fetchParticles(force);
        }
    }

    private void fetchParticles(bool force)
    {
        // The non-short-circuit | gives the same result as || here. A forced fetch replaces a
        // reference that is already assigned.
        if(particle_oil == null | force) {
            // Finds the particle child whose name contains "_oil".
            particle_oil = brain.fetchChildElement<ParticleSystem>(containName: "_oil");
        }
        if (particle_water == null | force)
        {
            particle_water = brain.fetchChildElement<ParticleSystem>(containName: "_water");
        }
        // The cache is cleared and rebuilt on each fetch. GetComponentsInChildren includes the
        // water system itself as well as its children.
        if (particle_water != null)
        {
            particlesStepsWaterComponents.Clear();
            particlesStepsWaterComponents.AddRange(particle_water.GetComponentsInChildren<ParticleSystem>());
        }
    }

    public void OnFootstep() {
        if (kEmitter == null)
        {
            Debug.LogWarning("no capacity to emit: footstep"); return;
        }

        // SUBEMITTER START
        SubEmitterFootsteps sub = kEmitter.footsteps;
        if (sub == null)
        {
            Debug.LogWarning("not setup to emit: footstep");
            return;
        }
        // The surface is evaluated again for the particles after the sound, applying the same
        // ladder-then-ground rule a second time.
        sub.PlayFootstep(FootstepType.Walk);

        // gestion des particules
        PlayParticlesSteps(sub.GetFootstepSurfaces());

    }

    /// <summary>
    /// Jump and land only play sound with no particles, and stay silent when the bridge or its
    /// footstep sub-emitter is missing.
    /// </summary>
    public void OnJump() {
        kEmitter?.footsteps?.PlayFootstep(FootstepType.Jump);
    }

    public void OnLand() {
        kEmitter?.footsteps?.PlayFootstep(FootstepType.Land);
    }

    void PlayParticlesSteps(FootstepSurfaces surface) {
        // Oil particles play on Boue and water particles on Water; any other surface shows no
        // particles.
        if(particle_oil != null && surface == FootstepSurfaces.Boue) {
            particle_oil.Play();
        }
        else if (particle_water != null &&  surface == FootstepSurfaces.Water)

        {
            // One seed is shared by all idle water systems so each step looks different. Systems
            // that still hold particles keep their current seed, so an effect already running is
            // left as it is.
            uint newRandomSeed = (uint)UnityEngine.Random.Range(0, 1000000);
            foreach(var thisPart in particlesStepsWaterComponents) {
                if (thisPart.particleCount == 0)
                    thisPart.randomSeed = newRandomSeed;
            }
            particle_water.Play();
        }
    }

}
