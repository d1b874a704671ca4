/*
 * Tracks and shows whether a character is covered in melasse. Init collects every SpriteRenderer
 * under the visual root whose object name contains the serialized pattern. GetDirty sets the flag,
 * plays a sound and turns those sprites on. CleanUp reverses this and plays the wash sound only
 * when the character was dirty. A brain state reset always runs CleanUp.
 */
using System.Collections.Generic;

using UnityEngine;

public class KappaDirtyMelasse : KappaAction {

	[SerializeField] private string particlesPattern;
	private bool isDirty = false;

	private List<SpriteRenderer> melasseParticles;
	private KappaEmitterBridge emitter;

	public override void Init(BrainBase brain) {
		base.Init(brain);
		emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
		melasseParticles = new List<SpriteRenderer>();
		GetAllMelasseParticles(brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetVisualRoot(), melasseParticles);
	}

	public override void OnBrainResetState() {
		base.OnBrainResetState();
		CleanUp();
	}

	private void GetAllMelasseParticles(Transform root, List<SpriteRenderer> particles) {
		// Depth-first over the whole hierarchy; children of a matching object are searched too.
		foreach (Transform child in root) {
			if (child.name.Contains(particlesPattern)) {
				particles.Add(child.GetComponent<SpriteRenderer>());
			}
			GetAllMelasseParticles(child, particles);
		}
	}

	public void GetDirty() {
		isDirty = true;

		Appearance.debug.setColor(Color.yellow);

		emitter?.playLocalSfx("get_dirty");
		if (melasseParticles != null) {
			foreach (SpriteRenderer sprite in melasseParticles) {
				sprite.enabled = true;
			}
		}
	}

	public void CleanUp() {
		Appearance.debug.hide();

		// Checked before the flag is cleared, so the wash sound plays only on a dirty-to-clean
		// change.
		if (IsDirty()) { 
			emitter?.playLocalSfx("wash");
		}

		isDirty = false;

		if (melasseParticles != null) {
			foreach (SpriteRenderer sprite in melasseParticles) {
				sprite.enabled = false;
			}
		}
	}

	public bool IsDirty() {
		return isDirty;
	}

	public override string stringify() {
		return base.stringify() + " dirty ? "+isDirty.ToString();
	}
}
