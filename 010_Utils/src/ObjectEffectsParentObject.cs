/*
 * Keeps track of which effect components on this GameObject or its children are running, and
 * announces when none are left. ActivateEffect finds an effect by type, starts it and records it
 * if it then reports active. Update prunes finished effects every frame, and whenever the list is
 * empty it raises EffectsArePlayedObserver with this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectEffectsParentObject : MonoBehaviour
{
    //оповещение о том, что эффекты проиграли и можно обновлять объект
    private readonly Observer<ObjectEffectsParentObject> effectsArePlayedObserver = new Observer<ObjectEffectsParentObject>();
    /// <summary>
    /// Holds only effects that reported IsActive right after activation; activating the same effect
    /// twice adds it twice.
    /// </summary>
    List<BaseObjectEffect> activeEffects = new List<BaseObjectEffect>();

    public Observer<ObjectEffectsParentObject> EffectsArePlayedObserver
    {
        get { return effectsArePlayedObserver; }
    }

    public void Init()
    {

    }

    void Update()
    {
        TidyUpActiveEffects();
    }

    void TidyUpActiveEffects()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = activeEffects.Count - 1; i >= 0; i--)
        {
            if (!activeEffects[i].IsActive())
                activeEffects.RemoveAt(i);
        }

        // Fires on every frame the list is empty, including before any effect was activated, so
        // subscribers can be called many times.
        if (activeEffects.Count == 0)
            effectsArePlayedObserver.RaiseEvent(this);
    }


    public void ActivateEffect(Type effectType, float startDelay, float duration, float radius)
    {
        BaseObjectEffect effect = GetComponentInChildren(effectType) as BaseObjectEffect;
        if (effect == null)
        {
            DebugExtension.Log("Unabel to find object effect of type " + effectType.Name +
                               " or there is no conversion available form type to BaseObjectEffect");
            return;
        }
        effect.ActivateEffect(startDelay, duration, radius);
        if (effect.IsActive())
            activeEffects.Add(effect);
    }

    public void DeactivateEffect(Type effectType)
    {
        BaseObjectEffect effect = GetComponentInChildren(effectType) as BaseObjectEffect;
        if (effect == null)
        {
            DebugExtension.Log("Unabel to find object effect of type " + effectType.Name +
                               " or there is no conversion available form type to BaseObjectEffect");
            return;
        }

        if (effect.IsActive())
        {
            effect.DeactivateEffect();
            // Pruning at once lets the observer fire within this call instead of on the next
            // Update.
            TidyUpActiveEffects();
        }
    }

    public bool IsEffectActive(Type effectType)
    {
        bool res = false;
        foreach (BaseObjectEffect activeEffect in activeEffects)
        {
            // Matches the exact type only, so a subclass of effectType does not count as active.
            if (activeEffect.GetType() == effectType)
            {
                res = true;
                break;
            }
        }
        return res;
    }

}
