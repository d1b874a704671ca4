/*
 * Keeps one particle alive whose trigger collider is the linked melasse visual. When that particle
 * triggers, the visual jiggles and spawns particles at half intensity at the particle's position,
 * then the system is cleared.
 */
using UnityEngine;

public class MelasseParticlesTrigger : TiniesObject
{
    public ParticleSystem particleSys;
    public MelasseVisual melasseVisual;

    /// <summary>
    /// A one-element buffer, so only the first particle's position is ever read.
    /// </summary>
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1];

    protected override void validate(bool force = false)
    {
        base.validate(force);
        if (particleSys == null)
        {
            particleSys = GetComponent<ParticleSystem>();
        }
    }

    protected override void setupInternal()
    {
        base.setupInternal();

        particleSys.SetParticles(particles, 1);

        if (melasseVisual != null)
        {
            particleSys.trigger.SetCollider(0, melasseVisual.transform);
        }
    }

    void OnParticleTrigger()
    {
        // Triggers are ignored until the delayed readiness from the base class holds.
        if (IsReadyDelayed == false) return;

        if (melasseVisual == null) return;

        particleSys.GetParticles(particles);

        melasseVisual.OnSomethingEnter(particles[0].position, 0.5f);

        particleSys.Clear();
    }
}
