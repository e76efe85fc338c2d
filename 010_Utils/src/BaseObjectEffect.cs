/*
 * Binds an effect to the nearest ObvoNexGameObject parent, looked up on each enable. The effect
 * shows only while that container is visible and alive, or dead if a subclass allows it, and hides
 * as soon as either condition fails.
 */
using UnityEngine;

public abstract class BaseObjectEffect : BaseEffect {
	protected ObvoNexGameObject container = null;

	protected override void Init() {
		container = GetComponentInParent<ObvoNexGameObject>();
		base.Init();
	}

	protected virtual bool CanBeShownOnDeadContainer() {
		return false;
	}

	protected override bool NeedShow() {
		return container != null ? base.NeedShow() && container.IsVisible() && (container.IsAlive() || CanBeShownOnDeadContainer()) : base.NeedShow(); 
	}

	protected override bool NeedHide() {
		return container != null ? (state != EffectState.ActivatedHidden && (base.NeedHide() || !container.IsVisible() || !(container.IsAlive() || CanBeShownOnDeadContainer()))) : base.NeedHide();
	}
}
