/*
 * Shows a radius indicator while the effect runs and uses the required AreaIndicatorController to
 * size it.
 */
using UnityEngine;

[RequireComponent(typeof(AreaIndicatorController))]
public class AreaIndicator : BaseAreaEffect
{
	private AreaIndicatorController cachedController;

	protected override void Init()
	{
		// ActivateEffect uses this cached controller, so Init must run before any activation.
		cachedController = GetComponent<AreaIndicatorController>();
		base.Init();
	}

	public override void ActivateEffect(float startDelay, float duration, float radius)
	{
		base.ActivateEffect(startDelay, duration, radius);
		GameObjectUtils.SetVisibleRecursively(gameObject, true);

		cachedController.SetAreaRadius(radius);
	}

	public override void DeactivateEffect()
	{
		base.DeactivateEffect();
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}
}
