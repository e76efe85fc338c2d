/*
 * Tracks one purchase. Watch records the starting balance of a money type, subscribes to
 * purchase-state changes, logs a resource event and activates the object. Update then sends the
 * given event and deactivates the object once the balance changes or the purchase fails.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class EndTransactionPPMWatcher : MonoBehaviour
{
    private GlobalEvents endWatchEvent;
    private HCPlayerProfileMoney ppm;
    private Money.InternalType moneyType;
    private int startValue;
    private bool isPurchaseCanceled;

    public void Watch(Money.InternalType moneyType, GlobalEvents endWatchEvent, string packId, int price)
    {
        this.endWatchEvent = endWatchEvent;
        this.moneyType = moneyType;
        ppm = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (ppm != null)
        {
            startValue = ppm.GetMoney(moneyType);
        }

        HCSDKWrapper.Instance.PurchaseStateChangedObserver.Subscribe(OnPurchaseStateChanged);

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, moneyType.ToString(), price, "EmergencyKit", packId);

        gameObject.SetActive(true);
    }

    private void OnPurchaseStateChanged(int productId, bool success)
    {
        if (!success)
        {
            // A failed purchase leaves the balance unchanged, so this flag is what lets Update
            // still end the watch.
            isPurchaseCanceled = true;
        }

        HCSDKWrapper.Instance.PurchaseStateChangedObserver.UnSubscribe(OnPurchaseStateChanged);
    }

    private void Update()
    {
        // This runs every frame while the object is active; if no money component was found, the
        // watch never ends.
        if (ppm != null && (startValue != ppm.GetMoney(moneyType) || isPurchaseCanceled))
        {
            EventManager.SendEvent(endWatchEvent);
            startValue = ppm.GetMoney(moneyType);

            gameObject.SetActive(false);
        }
    }

}
