/*
 * Starts or stops one assigned particle system through two public methods.
 */
using UnityEngine;

public class AnimEventPlayParticleSystem : MonoBehaviour
{
    public ParticleSystem ps;

    public void PlayParticleSystem()
    {
        ps.Play();
    }

    public void StopParticleSystem()
    {
        ps.Stop();
    }
}
