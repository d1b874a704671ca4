/*
 * Restarts a bubble burst whose start speed and emission rate scale with the given velocity, tints
 * it from the surface height and passes that height to the particle material.
 */
using UnityEngine;

public class BurstBubblesFeedback : Feedback
{
    public ParticleSystem bubbles;
    public ParticleSystemRenderer rend;

    public void Trigger(float dashLevel, Vector2 velocity, float valueSurfaceY)
    {
        if (rend.material == null)
        {
            Debug.LogError("no material on render ? " + rend.name,  rend);
            return;
        }
        bubbles.Stop();

        var main = bubbles.main;
        main.startSpeed = velocity.magnitude * 0.1f;

        // Green is scaled by surfaceY/2000 + 0.5, so a surface at 0 gives half green and one at
        // 1000 gives full green.
        main.startColor = Color.green * ((valueSurfaceY / 2000f) + 0.5f);

        ParticleSystem.EmissionModule emission = bubbles.emission;
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(velocity.magnitude * 0.5f, velocity.magnitude * 1.5f);

        rend.material.SetFloat("_SurfaceY", valueSurfaceY);

        bubbles.Play();
    }

    public override void Hide() => bubbles.Stop();
}
