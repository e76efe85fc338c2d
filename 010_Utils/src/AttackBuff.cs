/*
 * Hides its visuals on both activation and deactivation; in this class, DoShow is the method that
 * can make them visible.
 */
using UnityEngine;

public class AttackBuff : BaseObjectEffect
{
	public override void ActivateEffect(float startDelay, float duration, float radius)
	{
		base.ActivateEffect(startDelay, duration, radius);
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}

	public override void DeactivateEffect()
	{
		base.DeactivateEffect();
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}

	protected override void DoShow(bool show)
	{
		base.DoShow(show);
		GameObjectUtils.SetVisibleRecursively(gameObject, show);
	}
}
