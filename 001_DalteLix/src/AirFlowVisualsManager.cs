/*
 * Drives an air-flow visual made of a sprite sized to a bounding box and two particle systems
 * whose emitter shape and particle lifetimes scale with the box size and with an open progress
 * between 0 and 1. Start sets the initial progress and particle state, then calls onResize, which
 * reads the box size and refreshes the visuals. Update then moves progress toward the open or
 * closed target at one unit per second, refreshing the visuals each frame. OpenAirFlow starts the
 * particles at once, while CloseAirFlow only changes the target, so the particles stop only after
 * the fade reaches zero.
 */
using UnityEngine;

public class AirFlowVisualsManager : MonoBehaviour, iBoundingBoxHandler
{
    public BoundingBoxBounds bbox;

    public SpriteRenderer spriteRenderer;
    public ParticleSystem dotsParticles;
    public ParticleSystem trailParticles;
    
    public bool openAtStart;
    bool isOpen;

    Vector3 size = Vector3.one;
    float progressOpen, ratio = 1f;
    
    void Start()
    {
        if (openAtStart)
        {
            progressOpen = 1;
            OpenAirFlow();
            ActivateParticlesSystems(true);
        }
        else
        {
            progressOpen = 0;
            CloseAirFlow();
            ActivateParticlesSystems(false);
        }

        onResize();
    }
    public void onResize()
    {
        size = bbox.bbLocal.size;
        size.z = 1;
        // Ratio is half the box height over 30, so lifetimes grow with height: a height of 60
        // gives 1, and fully open dots then live 3 to 4 seconds.
        ratio = (0.5f*size.y) / 30f;

        UpdateVisuals();
    }

    public void UpdateVisuals()
    {
        spriteRenderer.transform.localScale = size;

        // Reading renderer.material gives a per-renderer instance, so it is only touched in play
        // mode and not while editing.
        if (Application.isPlaying)
        {
            spriteRenderer.material.SetFloat("_Open", progressOpen);
        }

        //Dots
        ParticleSystem.ShapeModule dotsShapeModule = dotsParticles.shape;
        // Multiplying by progress shrinks the emitter to nothing when closed, and the emitter sits
        // lower by 0.115 of the height when open.
        dotsShapeModule.scale = (new Vector3(size.x, 0.77f * size.y, 1) * progressOpen);
        dotsShapeModule.position = (Vector3.up * (- 0.115f * size.y) * progressOpen);

        ParticleSystem.MainModule dotsMainModule = dotsParticles.main;
        dotsMainModule.startLifetime = new ParticleSystem.MinMaxCurve(3 * ratio * progressOpen, 4 * ratio * progressOpen);

        //Trail
        ParticleSystem.ShapeModule trailShapeModule = trailParticles.shape;
        trailShapeModule.scale = (new Vector3(size.x, 0.77f * size.y, 1) * progressOpen);
        trailShapeModule.position = (Vector3.up * (- 0.115f * size.y) * progressOpen);

        ParticleSystem.MainModule trailMainModule = trailParticles.main;
        trailMainModule.startLifetime = new ParticleSystem.MinMaxCurve(3 * ratio * progressOpen, 5 * ratio * progressOpen);
    }

    void Update()
    {
        // && binds tighter than ||, so this reads as opening and not yet full, or closing and not
        // yet empty.
        if (isOpen && progressOpen < 1f || isOpen == false && progressOpen > 0f)
        {
            // Example: closing from 0.5 with a deltaTime of 0.02 gives 0.48, so a full open or
            // close takes one second.
            progressOpen = Mathf.Clamp01((progressOpen) + (Time.deltaTime * (isOpen ? 1f : -1f)));

            UpdateVisuals();
            // Particles are stopped only once fully closed, so the fade-out can still be seen.
            if (isOpen == false && progressOpen == 0f)
            {
                ActivateParticlesSystems(false);
            }
        }

    }

    public void ActivateParticlesSystems(bool activate)
    {
        if (activate)
        {
            dotsParticles.Play();
            trailParticles.Play();
            return;
        }

        dotsParticles.Stop();
        trailParticles.Stop();
    }

    public void OpenAirFlow()
    {
        ActivateParticlesSystems(true);

        isOpen = true;
    }

    public void CloseAirFlow()
    {
        isOpen = false;
    }
}
