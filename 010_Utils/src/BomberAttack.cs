/*
 * Area effect driven by the Animation on this object. Showing plays that animation and every child
 * particle system, hiding stops them, and the hierarchy's visibility follows. Deactivation ignores
 * the duration and waits until the effect has been shown once and the animation has stopped
 * playing.
 */
using UnityEngine;

public class BomberAttack : BaseAreaEffect {
	bool wasShown = false;

	public override void ActivateEffect(float startDelay, float duration, float radius) {
		wasShown = false;

		base.ActivateEffect(startDelay, duration, radius);
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}

	public override void DeactivateEffect() {
		base.DeactivateEffect();
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}

	protected override void DoShow(bool show)
	{
		base.DoShow(show);

		if (show) {
			wasShown = true;

			// This needs an Animation component on this object. Particle systems are gathered from
			// the children again on every call.
			GetComponent<Animation>().Play();
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles) {
				particle.Play();
			}
		}
		else
		{
			GetComponent<Animation>().Stop();
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles) {
				particle.Stop();
			}
		}

		GameObjectUtils.SetVisibleRecursively(gameObject, show);
	}

	protected override bool CanDeactivate() {
		return state != EffectState.Deactivated && wasShown && !GetComponent<Animation>().isPlaying;
	}
}
