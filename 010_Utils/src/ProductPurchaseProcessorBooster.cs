/*
 * Grants a number of boosters of one id, with both values open to remote override. After the grant
 * it opens the booster screen if any boosters remain unopened. It then marks the product purchased
 * and saves the profile.
 */
using UnityEngine;

public class ProductPurchaseProcessorBooster : ProductPurchaseProcessorBase, IPurchaseItemsCountProvider
{
    [SerializeField]
    private HCString boosterId;
    [SerializeField]
    private int count = 1;

    /// <summary>
    /// The serialized id is the default and a remote value replaces it.
    /// </summary>
    public string BoosterId 
    { 
        get 
        {
            return RemoteConfigurationCore.Instance.GetPurchaseProcessorConfigurationValue(this, boosterIdKey, boosterId.internalString, true);
        }
    }

    public int Count 
    { 
        get 
        {
            return RemoteConfigurationCore.Instance.GetPurchaseProcessorConfigurationValue(this, countKey, count);
        }
    }

    /// <summary>
    /// Without a booster profile component, the grant and screen change are skipped, but the
    /// product is still marked purchased and the profile stored.
    /// </summary>
    public override void Process(string compressedProcessData)
    {
        base.Process(compressedProcessData);

        Product currentProduct = GetComponent<Product>();
        AnalyticsProductHelperBase analyticsHelper = currentProduct.GetAnalyticsHelper();
        if (analyticsHelper != null)
        {
            analyticsHelper.OnPurchaseFinishedSuccessfully();
        }

        HCPlayerprofileBooster boosterProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
        if (boosterProfileComponent != null)
        {
            boosterProfileComponent.TakeBooster(BoosterId, Count);
            if (boosterProfileComponent.GetUnopenedBoostersCnt() > 0)
            {
                GlobalControllers.Instance.LevelLoadController.LoadLevel("BoosterScreen", string.Empty, "MainScreen,OpenShop");
            }
        }
        currentProduct.IsPurchased = true;
        HCPlayerProfile.Instance.Store();
    }

    private static string boosterIdKey = "BoosterId";
    private static string countKey = "Count";

    protected override void StoreValuesToRemoteConfiguration()
    {
        RemoteConfigurationCore.StorePurchaseProcessorConfiguratorValue(boosterIdKey, boosterId.internalString);
        RemoteConfigurationCore.StorePurchaseProcessorConfiguratorValue(countKey, count.ToString());
    }

    /// <summary>
    /// Pulls remote overrides into the fields; a remote Count of 5 replaces an inspector count of
    /// 1.
    /// </summary>
    public override void ReadFromRemoteConfiguration()
    {
        boosterId.internalString = BoosterId;
        count = Count;
    }

    public int GetCount()
    {
        return Count;
    }

    /// <summary>
    /// True, so the booster count is shown.
    /// </summary>
    public bool IsCountVisible()
    {
        return true;
    }
}
