/*
 * Healing particles on an object. Activation marks the effect visible so that TryToShow can show
 * it after the start delay, and deactivation clears that mark. DoShow plays or stops the particle
 * system on this object.
 */
using UnityEngine;

public class Healing : BaseObjectEffect {
	public override void ActivateEffect(float startDelay, float duration, float radius) {
		base.ActivateEffect(startDelay, duration, radius);
		SetVisible(true);
		GameObjectUtils.SetVisibleRecursively(gameObject, true);
	}

	public override void DeactivateEffect() {
		base.DeactivateEffect();
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
		SetVisible(false);
	}

	protected override void DoShow(bool show) {
		base.DoShow(show);

		if (show) {
			GetComponent<ParticleSystem>().Play();
		}
		else
		{
			GetComponent<ParticleSystem>().Stop();
		}

		GameObjectUtils.SetVisibleRecursively(gameObject, show);
	}
}
