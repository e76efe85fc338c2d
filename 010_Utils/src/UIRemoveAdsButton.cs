/*
 * A remove-ads button. It hides itself at start when TransactionManager.IsFirstPurchase is true or
 * ads are disabled. A press buys "DisableAds" if that product is not yet purchased.
 */
using UnityEngine;

public class UIRemoveAdsButton : MonoBehaviour {

    void Start() {
        if (TransactionManager.IsFirstPurchase || (SingletonMonoBehaviour<AdShowingTimersController>.Instance != null && !SingletonMonoBehaviour<AdShowingTimersController>.Instance.adsEnabled))
        { 
            this.gameObject.SetActive(false);
        }

        // The subscription is made even when the button was just hidden. Any product purchase
        // hides it, not only "DisableAds".
        EventManager.Subsribe(GlobalEvents.AnyProductPurchased, onPurchase);
    }
	
    public void RemoveAdsPress()
    {
		
			Debug.Log("disable ads press");
			if (ProductsManager.Instance.GetProductById("DisableAds").IsPurchased == false)
			{
				ProductsManager.Instance.PurchaseProduct("DisableAds");
			}
		
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.AnyProductPurchased, onPurchase);
    }

    public void onPurchase(System.Object obj)
    {
        Debug.Log("onPurchase callback");
        gameObject.SetActive(false);
    }
}
