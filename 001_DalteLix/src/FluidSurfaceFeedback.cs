/*
 * Plays splash, bubble and swim particle effects at points on a fluid surface. init runs on Awake
 * and on inspector validation. It pairs the splash and swim systems each with the system on their
 * first child. It also caches the main and emission modules of both splash systems and then the
 * bubble spawner, so index 2 is the bubbles. TriggerSplashEffect derives speed, size and burst
 * counts from an impact velocity. TriggerSwimEffect tilts the swim particles by horizontal
 * direction. Each trigger raises its event with the position.
 */
using System;
using UnityEngine;

public class FluidSurfaceFeedback : MonoBehaviour
{
    [Header("surface.particles")]
    public ParticleSystem bubblesSpawner;

    public ParticleSystem splashSpawner;
    public ParticleSystem swimParticles;

    public ParticleSystem[] splashSpawners;
    public ParticleSystem[] swimParticlesComponents;

    ParticleSystem.MainModule[] particlesMainModules;

    ParticleSystem.EmissionModule[] particlesEmissionModules;

    public event EventHandler<Vector3> OnSplashEffect;
    public event EventHandler<Vector3> OnSwimEffect;

    private void OnValidate() => init();
    void Awake() => init();


    void init()
    {
        // The first child of each root must hold a ParticleSystem, because the later calls index
        // both entries.
        splashSpawners = new ParticleSystem[] { splashSpawner, splashSpawner.transform.GetChild(0).GetComponent<ParticleSystem>() };
        swimParticlesComponents = new ParticleSystem[] { swimParticles, swimParticles.transform.GetChild(0).GetComponent<ParticleSystem>() };


        particlesMainModules = new ParticleSystem.MainModule[]
            {
            splashSpawners[0].main,
            splashSpawners[1].main,
            bubblesSpawner.main
            };

        particlesEmissionModules = new ParticleSystem.EmissionModule[]
        {
            splashSpawners[0].emission,
            splashSpawners[1].emission,
            bubblesSpawner.emission
        };
    }

    /// <summary>
    /// Assigns the same material as both main and trail material on every renderer under the splash
    /// and swim roots.
    /// </summary>
    public void injectMaterial(Material mat)
    {
        foreach (ParticleSystemRenderer psr in splashSpawners[0].GetComponentsInChildren<ParticleSystemRenderer>())
        {
            psr.material = psr.trailMaterial = mat;
        }
        foreach (ParticleSystemRenderer psr in swimParticlesComponents[0].GetComponentsInChildren<ParticleSystemRenderer>())
        {
            psr.material = psr.trailMaterial = mat;
        }
    }
    public void setSurfaceY(float y) => bubblesSpawner.GetComponent<Renderer>().material.SetFloat("_SurfaceY", y);

    public void TriggerSplashEffect(Vector3 pos, float vel)
    {
        // Velocities strictly between -0.1 and 0.1 produce no splash at all.
        if (vel < 0 && vel > -0.1f) return;
        if (vel >= 0f && vel < 0.1f) return;
        // Positive velocities are scaled twice (x2.25) and negative ones once (x1.5), then the
        // absolute value is capped at 5. For example 1 gives 2.25, -1 gives 1.5, and 4 gives 9,
        // which is capped to 5.
        if (vel > 0f) vel *= 1.5f;
        vel *= 1.5f;

        vel = Mathf.Abs(vel);
        vel = Mathf.Clamp(vel, 0, 5f);

        uint randSeed = (uint)UnityEngine.Random.Range(0, 999999999);
        // Index 0 is the root system and 1 its child. Lerp(.86, 1, i) makes the root's sizes 86%
        // of the child's: at vel 2 the root gets 2.15 to 4.3 and the child 2.5 to 5.
        for (int i = 0; i < 2; i++)
        {
            splashSpawners[i].Stop();
            splashSpawners[i].transform.position = pos;
            particlesMainModules[i].startSpeed = new ParticleSystem.MinMaxCurve(vel * 17, vel * 32);
            particlesMainModules[i].startSize = new ParticleSystem.MinMaxCurve(vel * 1.25f * Mathf.Lerp(.86f, 1f, i), vel * 2.5f * Mathf.Lerp(.86f, 1f, i));
            // The short casts truncate, so vel 1.5 gives a burst of 4 to 10 particles.
            particlesEmissionModules[i].SetBurst(0, new ParticleSystem.Burst(0, (short)(vel * 3), (short)(vel * 7)));
            // The check reads the root system for both iterations. When it holds no live
            // particles, both systems get the same seed.
            if (splashSpawner.particleCount == 0)
            {
                splashSpawners[i].randomSeed = randSeed;
            }

            splashSpawners[i].Play();
        }

        OnSplashEffect?.Invoke(this, pos);

        bubblesSpawner.Stop();
        // Bubbles start half a unit below the impact, with a burst count between 1.5 and 4.5.
        bubblesSpawner.transform.position = pos + Vector3.down * 0.5f;
        particlesMainModules[2].startSpeed = new ParticleSystem.MinMaxCurve(vel * 3, vel * 5);
        particlesEmissionModules[2].SetBurst(0, new ParticleSystem.Burst(0, (UnityEngine.Random.value + .5f) * 3));

        bubblesSpawner.Play();
    }

    public void TriggerSwimEffect(Vector3 pos, Vector2 vel)
    {
        swimParticles.transform.position = pos;
        // A horizontal velocity of zero falls into the -45 degree branch.
        if (vel.x > 0)
        {
            swimParticles.transform.eulerAngles = Vector3.forward * 45f;
        }
        else
        {
            swimParticles.transform.eulerAngles = Vector3.forward * -45f;
        }

        uint randSeed = (uint)UnityEngine.Random.Range(0, 999999999);
        for (int i = 0; i < 2; i++)
        {
            swimParticlesComponents[i].Stop();
            // The seed is shared only when the root swim system has no live particles, as with the
            // splash.
            if (swimParticles.particleCount == 0)
            {
                swimParticlesComponents[i].randomSeed = randSeed;
            }

            swimParticlesComponents[i].Play();
        }

        OnSwimEffect?.Invoke(this, pos);
    }
}
