/*
 * Adds an amount of one money type to the player's balance. Amount and type come from remote
 * configuration, with the serialized values as defaults. Process picks a handler by type, marks
 * the product purchased, saves the profile and may show the rate prompt. Store and Read move the
 * same two keys between the fields and remote configuration.
 */
using System;
using UnityEngine;

public class ProductPurchaseProcessorMoney : ProductPurchaseProcessorBase, IPurchaseItemsCountProvider 
{
    [SerializeField]
    private int amount;

    [SerializeField]
    private Money.InternalType internalMoneyType;

    private static string amountKey = "Amount";
    private static string internalMoneyTypeKey = "InternalMoneyType";

    /// <summary>
    /// A remote value overrides the inspector value; with inspector 100 and remote 250, the player
    /// is granted 250.
    /// </summary>
    public int Amount {
        get {
            return RemoteConfigurationCore.Instance.GetPurchaseProcessorConfigurationValue(this, amountKey, amount);
        }
    }

    public Money.InternalType InternalMoneyType
    {
        get 
        {
            // Carried as an int, with the same cast used when storing, so values round-trip.
            return (Money.InternalType)RemoteConfigurationCore.Instance.GetPurchaseProcessorConfigurationValue(this, internalMoneyTypeKey, (int)internalMoneyType);
        }
    }

    public override void Process(string compressedProcessData)
    {
        base.Process(compressedProcessData);

        Product product = GetComponent<Product>();
        AnalyticsProductHelperBase analyticsHelper = product.GetAnalyticsHelper();
        if (analyticsHelper != null)
        {
            analyticsHelper.OnPurchaseFinishedSuccessfully();
        }

        // Selection uses the serialized field, and each handler then reads the remote-backed
        // InternalMoneyType and Amount. After ReadFromRemoteConfiguration both hold the same type.
        // Any type other than these three throws before the product is marked or the profile
        // saved.
        switch (internalMoneyType)
        {
            case Money.InternalType.Credits:
                ProcessBuyCredits();
                break;
            case Money.InternalType.Skulls:
                ProcessBuySkulls();
                break;
            case Money.InternalType.Energy:
                ProcessBuyEnergy();
                break;
            default:
                throw new Exception("ProductPurchaseProcessorMoney: wrong money type.");
        }
        product.IsPurchased = true;
        HCPlayerProfile.Instance.Store();

        // The rate prompt needs both a shop-visible product and an external price descriptor on
        // this object.
        if (product.isVisibleInShop && GetComponent<PriceDescriptorExternal>() != null) 
        {
            Utils.Rate.SimpleRateController.Instance.ShowRateMe();
        }
    }

    /// <summary>
    /// All three handlers make the same ChangeMoney call and skip it when the profile has no money
    /// component.
    /// </summary>
    void ProcessBuyCredits()
    {
        HCPlayerProfileMoney moneyProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (moneyProfileComponent != null)
        {
            moneyProfileComponent.ChangeMoney(
                InternalMoneyType, 
                Amount,
                true, true, true, true);
        }
    }

    void ProcessBuySkulls()
    {
        HCPlayerProfileMoney moneyProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (moneyProfileComponent != null)
        {
            moneyProfileComponent.ChangeMoney(
                InternalMoneyType, 
                Amount,
                true, true, true, true);
        }
    }

    void ProcessBuyEnergy()
    {
        HCPlayerProfileMoney moneyProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (moneyProfileComponent != null)
        {
            moneyProfileComponent.ChangeMoney(
                InternalMoneyType, 
                Amount,
                true, true, true, true);
        }
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
        RemoteConfigurationCore.StorePurchaseProcessorConfiguratorValue(amountKey, amount.ToString());
        RemoteConfigurationCore.StorePurchaseProcessorConfiguratorValue(internalMoneyTypeKey, ((int)internalMoneyType).ToString());
    }

    public override void ReadFromRemoteConfiguration()
    {
        amount = Amount;
        internalMoneyType = InternalMoneyType;
    }

    public int GetCount()
    {
        return Amount;
    }

    /// <summary>
    /// True, so the granted amount is shown.
    /// </summary>
    public bool IsCountVisible()
    {
        return true;
    }
}
