/*
 * Death explosion on an object. The child particle systems, cached on enable, play when the effect
 * is shown and stop when it is hidden, and the explosion may appear even after the container is no
 * longer alive. Deactivation waits for one showing and for every cached system to stop.
 */
using UnityEngine;

public class Death : BaseObjectEffect {
	bool wasShown = false;
	private ParticleSystem[] deathExplosionPS;

	protected override void Init()
	{
		base.Init();
		deathExplosionPS = gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	public override void ActivateEffect(float startDelay, float duration, float radius) {
		base.ActivateEffect(startDelay, duration, radius);
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
		wasShown = false;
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
			foreach (ParticleSystem particle in deathExplosionPS) {
				particle.Play();
			}
		} else {
			foreach (ParticleSystem particle in deathExplosionPS) {
				particle.Stop();
			}
		}

		GameObjectUtils.SetVisibleRecursively(gameObject, show);
	}

	protected override bool CanDeactivate() {
		bool isParticlePlaying = false;
		foreach (ParticleSystem particle in deathExplosionPS) {
			// The flags are ORed together, so any single playing system keeps the effect active.
			// With no particle systems the flag stays false.
			isParticlePlaying |= particle.isPlaying;
		}
		return state != EffectState.Deactivated && wasShown && !isParticlePlaying;
	}

	protected override bool CanBeShownOnDeadContainer()
	{
		return true;
	}
}
