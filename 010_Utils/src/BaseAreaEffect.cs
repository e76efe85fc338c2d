/*
 * Records the activation radius for subclasses before passing activation on to BaseEffect.
 */
using UnityEngine;

public abstract class BaseAreaEffect : BaseEffect
{
	protected float radius;

	public override void ActivateEffect(float startDelay, float duration, float radius)
	{
		this.radius = radius;
		base.ActivateEffect(startDelay, duration, radius);
	}
}
