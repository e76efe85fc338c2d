/*
 * Base for components that decide whether ads may show: never after the first purchase or while
 * the timers controller disables ads, otherwise as an optional IAdsActivator on the same
 * GameObject says, else yes.
 */
using UnityEngine;

public class AdsShowControllerBase : MonoBehaviour
{
    IAdsActivator adsActivator;

    protected bool IsShowAds()
    {
        if (TransactionManager.IsFirstPurchase || (SingletonMonoBehaviour<AdShowingTimersController>.Instance != null && !SingletonMonoBehaviour<AdShowingTimersController>.Instance.adsEnabled))
        {
            return false;
        }
        if (adsActivator != null)
            return adsActivator.IsShowAds();
        return true;
    }

    /// <summary>
    /// Subclasses overriding Awake must call base.Awake so the activator is found.
    /// </summary>
    protected virtual void Awake()
    {
        adsActivator = (IAdsActivator)GetComponent(typeof(IAdsActivator));
    }

    protected virtual void OnDestroy()
    {
        adsActivator = null;
    }
}
