/*
 * Tracks whether the creature is muddy and shows it by switching sprite renderers under its visual
 * root. Init must run first: it fetches the sound emitter and collects every descendant whose name
 * contains the serialized pattern. GetDirty sets the flag, tints the debug appearance yellow,
 * plays a sound and enables those sprites. CleanUp reverses all of this and plays the wash sound
 * only if the flag was set; a brain state reset calls CleanUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaDirtyMud : KappaAction
{
    [SerializeField] string particlesPattern;
    bool isDirty;

    List<SpriteRenderer> mudParticles;
    KappaEmitterBridge emitter;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        mudParticles = new List<SpriteRenderer>();
        GetAllMudParticles(brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetVisualRoot(), mudParticles);
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        CleanUp();
    }

    /// <summary>
    /// Depth-first walk: a matching child is added and its own children are still searched, so
    /// nested matches are collected too.
    /// </summary>
    private void GetAllMudParticles(Transform root, List<SpriteRenderer> particles)
    {
        foreach (Transform child in root) {
            if (child.name.Contains(particlesPattern)) {
                particles.Add(child.GetComponent<SpriteRenderer>());
            }
            GetAllMudParticles(child, particles);
        }
    }

    public void GetDirty()
    {
        isDirty = true;
        Appearance.debug.setColor(Color.yellow);
        emitter?.playLocalSfx("get_dirty");
        if (mudParticles !=  null) {
            foreach (SpriteRenderer particleSystem in mudParticles) {
                particleSystem.enabled = true;
            }
        }
    }

    public void CleanUp()
    {
        Appearance.debug.hide();
        if (IsDirty()) {
            emitter?.playLocalSfx("wash");
        }
        isDirty = false;
        if (mudParticles != null) {
            foreach (SpriteRenderer particleSystem in mudParticles) {
                particleSystem.enabled = false;
            }
        }
    }

    public bool IsDirty() => isDirty;

    public override string stringify() => base.stringify() + " dirty ? " + isDirty;
}
