/*
 * Timed show/hide state machine for visual effects. ActivateEffect stores a start delay and a
 * duration. Each Update advances the clock and calls TryToShow, which checks NeedHide and then
 * NeedShow and routes through ShowEffect to the DoShow hook that subclasses override. Once
 * CanDeactivate holds, the effect returns to Deactivated with its timings reset to -1.
 */
using UnityEngine;

public abstract class BaseEffect : MonoBehaviour {
	float timeSinceActivation = 0;
	bool visible = false;

	protected enum EffectState 
	{
		Deactivated,
		ActivatedWaiting,
		ActivatedShown,
		ActivatedHidden
	};

    protected EffectState state = EffectState.Deactivated;

	float duration = -1;
	float startDelay = -1;

	protected virtual void Init()
	{
		state = EffectState.Deactivated;
		timeSinceActivation = startDelay = duration = -1;
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
	}

	protected virtual void OnEnable()
	{
		Init();
	}

	protected virtual void Update()
	{
		// The clock advances only while BattleControllers.IsLocked() returns false, so the delay
		// and duration pause while it returns true.
		if (!BattleControllers.IsLocked() && state != EffectState.Deactivated) {
			timeSinceActivation += Time.deltaTime;
		}

		if (state != EffectState.Deactivated) {
            TryToShow();

			if (CanDeactivate()) {
				DeactivateEffect();
			}
		}
	}

	public virtual void ActivateEffect(float startDelay, float duration, float radius) {
		this.duration = duration;
		this.startDelay = startDelay;

		timeSinceActivation = 0;
		// If SetVisible(true) was not called, the effect starts hidden and TryToShow never shows
		// it. A visible effect starts waiting, and the first Update hides it until the delay has
		// passed.
		state = visible ? EffectState.ActivatedWaiting : EffectState.ActivatedHidden;
		
		DoShow(false);
	}

	public virtual void DeactivateEffect() {
		state = EffectState.Deactivated;
		timeSinceActivation = startDelay = duration = -1;

		DoShow(false);
	}

	protected virtual void ShowEffect(bool show) {
		state = show ? EffectState.ActivatedShown : EffectState.ActivatedHidden;

		DoShow(show);

		if (CanDeactivate()) {
			DeactivateEffect();
		}
	}

	protected virtual bool NeedShow() {
		return state != EffectState.ActivatedShown && (startDelay >= 0) && (timeSinceActivation > startDelay);
	}

	protected virtual bool NeedHide() {
		return state != EffectState.ActivatedHidden && ((startDelay < 0) || (startDelay >= 0 && timeSinceActivation <= startDelay) || CanDeactivate());
	}

	protected virtual bool CanDeactivate() {
		// A negative duration turns off timed deactivation. For example, startDelay 1 and duration
		// 2 deactivate once the clock passes 3.
		return duration >= 0 && timeSinceActivation > startDelay + duration;
	}

	protected void TryToShow() {
		if (NeedHide()) {
			// Hide.
			ShowEffect(false);
		} else if (NeedShow() && visible) {
			// Show.
			ShowEffect(true);
		}
	}

	protected virtual void DoShow(bool show)
	{
	}

	public bool IsActive() {
		return !(state == EffectState.Deactivated);
	}


	public void SetVisible(bool v) {
		visible = v;
	}
}
