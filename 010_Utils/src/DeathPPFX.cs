/*
 * Death effect built from a prefab. On the first enable an instance is created under this object,
 * placed at the local origin with no rotation, and left inactive, and later enables reuse it.
 * Showing activates the instance, while hiding leaves it unchanged. The effect may also show on a
 * dead container.
 */
using UnityEngine;

public class DeathPPFX : BaseObjectEffect {
	[SerializeField] private GameObject effectsPrefab;
	
	private bool wasShown = false;
	private GameObject effectsInstance = null;

	protected override void Init()
	{
		base.Init();
		if (effectsInstance == null)
		{
			effectsInstance = Instantiate(effectsPrefab) as GameObject;
			effectsInstance.transform.parent = gameObject.transform;
			effectsInstance.transform.localPosition = Vector3.zero;
			effectsInstance.transform.localRotation = Quaternion.identity;
			effectsInstance.SetActive(false);
		}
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
			effectsInstance.SetActive(true);
		}
		
		GameObjectUtils.SetVisibleRecursively(gameObject, show);
	}
	
	protected override bool CanDeactivate() {
		// The effect ends once it has been shown and the instance's activeSelf is false again.
		// This class only ever sets the instance active.
		return state != EffectState.Deactivated && wasShown && !effectsInstance.activeSelf;
	}
	
	protected override bool CanBeShownOnDeadContainer()
	{
		return true;
	}
}
