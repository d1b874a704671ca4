/*
 * Starts or stops one particle system from an assigned array, chosen by index.
 */
using UnityEngine;

public class AnimEventPlayParticleSystems : MonoBehaviour
{
    public ParticleSystem[] particleSystems;

    public void PlayParticleSystem(int i)
    {
        particleSystems[i].Play();
    }

    public void StopParticleSystem(int i)
    {
        particleSystems[i].Stop();
    }
}
