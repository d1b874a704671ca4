/*
 * Animates a jiggling melasse shader and spawns particle bursts when a 2D collider enters or
 * leaves its trigger, or when OnSomethingEnter is called. GoJiggle sets target speed and
 * intensity, both scaled by an intensity factor, and starts a countdown. Update eases the current
 * values toward those targets and drops the targets to zero when the countdown ends. It also
 * advances a phase value and sends it with the intensity to the material every frame.
 */
using UnityEngine;

public class MelasseVisual : MonoBehaviour
{
    float progressJiggle;
    float speedProgressJiggle;
    float intensityJiggle;

    public Renderer rend;

    float targetSpeedProgressJiggle;
    float targetIntensityJiggle;

    float counterReset;

    public float valueTargetSpeedProgressJiggle;
    public float valueTargetIntensityJiggle;
    public float valueDurationJiggle;

    public ParticleSystem particlesMelasse;

    void Awake()
    {
    }

    void Update()
    {
        if (counterReset > 0)
        {
            counterReset -= Time.deltaTime;
            if(counterReset <= 0)
            {
                targetSpeedProgressJiggle = 0f;
                targetIntensityJiggle = 0f;
            }
        }

        // The lerp factor is per frame: 0.5 while the countdown runs, and 0.02 afterwards so the
        // jiggle dies out slowly. After ten frames about 82% still remains.
        float lerpDuration = counterReset > 0 ? 0.5f : 0.02f;
        speedProgressJiggle = Mathf.Lerp(speedProgressJiggle, targetSpeedProgressJiggle, lerpDuration);
        intensityJiggle = Mathf.Lerp(intensityJiggle, targetIntensityJiggle, lerpDuration);

        // The phase keeps accumulating and is never wrapped.
        progressJiggle += Time.deltaTime * speedProgressJiggle;
        rend.material.SetFloat("_ProgressJiggle", progressJiggle);
        rend.material.SetFloat("_IntensityJiggle", intensityJiggle);
    }

    public void OnSomethingEnter(Vector2 pos, float intensity = 1f)
    {
        GoJiggle(intensity);
        SpawnParticles(pos, intensity);
    }


    public void GoJiggle(float intensity = 1f)
    {
        // Jiggles are only started in play mode.
        if (Application.isPlaying == false) return;
        targetSpeedProgressJiggle = valueTargetSpeedProgressJiggle * intensity;
        targetIntensityJiggle = valueTargetIntensityJiggle * intensity;
        // Duration also scales with intensity, so 0.5 halves both the strength and the duration.
        counterReset = valueDurationJiggle * intensity;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        GoJiggle();
        SpawnParticles(collision.gameObject.transform.position);
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        GoJiggle();
        SpawnParticles(collision.gameObject.transform.position);
    }

    void SpawnParticles(Vector2 pos, float intensity = 1f)
    {
        if (particlesMelasse == null) return;
        ParticleSystem.MainModule main = particlesMelasse.main;
        ParticleSystem.MinMaxCurve size = main.startSize;
        // Start size spans 0.175 to 0.45 times intensity, and the burst 3 to 5 times intensity.
        size.constantMin = 0.175f * intensity;
        size.constantMax = 0.45f * intensity;
        main.startSize = size;

        particlesMelasse.emission.SetBurst(0, new ParticleSystem.Burst(0, new ParticleSystem.MinMaxCurve(3f * intensity, 5f * intensity)));
        particlesMelasse.transform.position = pos;
        particlesMelasse.Play();
    }
}
