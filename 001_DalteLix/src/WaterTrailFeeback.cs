/*
 * Drives a trail particle effect from a vertical speed. Trigger scales that speed, then sets the
 * inherit-velocity range, the lifetime range and the trail material's surface height, burst time
 * and alpha. Hide stops the trails.
 */
using UnityEngine;

public class WaterTrailFeeback : Feedback
{
    public ParticleSystem trails;
    public ParticleSystemRenderer rend;

    /// <summary>
    /// The curve structs are kept as fields and overwritten on each Trigger call.
    /// </summary>
    ParticleSystem.MinMaxCurve valuesInheritVelocityCurve = new ParticleSystem.MinMaxCurve(0.1f, 0.2f);

    ParticleSystem.MinMaxCurve valuesTrailsStartLifetime = new ParticleSystem.MinMaxCurve(0.1f, 0.2f);

    Color color = Color.white;

    public void Trigger(float dashLevel, float velY, float valueSurfaceY)
    {
        // A velY of 20 becomes 0.5, giving an inherit range of -0.035 to -0.06, a lifetime of 0.25
        // to 0.5 and an alpha of 0.775.
        velY *= 0.025f;
        trails.Play();
        ParticleSystem.InheritVelocityModule trailsInherit = trails.inheritVelocity;
        valuesInheritVelocityCurve.constantMin = -0.07f * velY;
        valuesInheritVelocityCurve.constantMax = -0.12f * velY;
        trailsInherit.curve = valuesInheritVelocityCurve;

        ParticleSystem.MainModule trailsMain = trails.main;
        valuesTrailsStartLifetime.constantMin = 0.5f * velY;
        valuesTrailsStartLifetime.constantMax = 1f * velY;
        trailsMain.startLifetime = valuesTrailsStartLifetime;

        rend.trailMaterial.SetFloat("_SurfaceY", valueSurfaceY);
        rend.trailMaterial.SetFloat("_LastBurst", Time.time);
        color.a = Mathf.Clamp01(velY * 1.25f + 0.15f);
        rend.trailMaterial.SetColor("_Color", color);
    }


    public override void Hide()
    {
        trails.Stop();
    }
}
