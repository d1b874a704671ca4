/*
 * Configures and plays a two-part splash. The speed is scaled, made positive and clamped to [0,
 * 8], then sets the burst count, start speed and start size of both particle systems. Both systems
 * share the given material and random seed.
 */
using UnityEngine;

public class SplashParticles : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    public ParticleSystemRenderer[] particleSystemRenderers;

    private float multSize = 0.86f;

    public void SetUp(float valueSurfaceY, float velocity, uint seed, Material mat)
    {
        // Upward speeds are scaled by 2.25 and downward ones by 1.5: 2 becomes 4.5, and -2 becomes
        // 3 after Abs.
        if (velocity > 0) velocity *= 1.5f;
        velocity *= 1.5f;

        velocity = Mathf.Abs(velocity);
        velocity = Mathf.Clamp(velocity, 0f, 8f);

        // Each array needs at least two entries. The first system gets alpha 1 and the second
        // alpha 0.
        for (int i = 0; i < 2; i++)
        {
            particleSystems[i].Stop();
            particleSystemRenderers[i].material = particleSystemRenderers[i].trailMaterial = mat;

            var em = particleSystems[i].emission;
            // A speed of 3 gives a burst of 9 to 21 particles.
            em.SetBurst(0,
                new ParticleSystem.Burst(0f, (short)(velocity * 3f),
                    (short)(velocity * 7f)));
            var main = particleSystems[i].main;
            main.startSpeed = new ParticleSystem.MinMaxCurve(velocity * 20f * 0.7f, velocity * 40f * 0.7f);
            main.startSize = new ParticleSystem.MinMaxCurve(velocity * 1f * multSize, velocity * 2f * multSize);
            main.startColor = new Color(0f, valueSurfaceY, 1f, 1 - i);
            particleSystems[i].randomSeed = seed;
            particleSystems[i].Play();
            // The 0.86 size factor applies only to the first system, and it stays 1 on later calls
            // to this object.
            multSize = 1f;
        }
    }
}
