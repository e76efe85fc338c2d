/*
 * Tracks which child area effects are still running and announces through its observer when none
 * is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaEffectsParentObject : MonoBehaviour
{
	private readonly List<BaseAreaEffect> activeEffects = new List<BaseAreaEffect>();
	private readonly Observer<AreaEffectsParentObject> effectsArePlayedObserver = new Observer<AreaEffectsParentObject>();

	public Observer<AreaEffectsParentObject> EffectsArePlayedObserver
	{
		get { return effectsArePlayedObserver; }
	}

	public void Init()
	{

	}

	private void Update()
	{
		// Iterating backwards keeps RemoveAt from shifting entries that have not been checked yet.
		for (int i = activeEffects.Count - 1; i >= 0; i--)
		{
			if (!activeEffects[i].IsActive())
			{
				activeEffects.RemoveAt(i);
			}
		}

		// The event fires on every frame with no active effect, including frames before any effect
		// has been started.
		if (activeEffects.Count == 0)
		{
			effectsArePlayedObserver.RaiseEvent(this);
		}
	}

	public void ActivateEffect(Type effectType, float startDelay, float duration, float radius)
	{
		// Searches this object and its active children. A found component that is not a
		// BaseAreaEffect becomes null through the as cast.
		var effect = GetComponentInChildren(effectType) as BaseAreaEffect;

		if (effect == null)
		{
			DebugExtension.Log("Unabel to find area effect of type " + effectType.Name + " or there is no conversion available form type to BaseAreaEffect");
			return;
		}

		effect.ActivateEffect(startDelay, duration, radius);

		if (effect.IsActive())
		{
			activeEffects.Add(effect);
		}
	}
}
