/*
 * Raises the maximum of a money type by an amount, with both amount and type open to remote
 * override. Only Energy changes anything: Credits and Skulls pass through, and any other type
 * throws. Like the money processor, it then marks the product purchased, saves the profile and may
 * show the rate prompt.
 */
using System;
using UnityEngine;

public class ProductPurchaseProcessorMaxValueIncrement : ProductPurchaseProcessorBase, IPurchaseItemsCountProvider
{
    [SerializeField]
    private int amount;

    [SerializeField]
    private Money.InternalType internalMoneyType;

    private static string amountKey = "Amount";
    private static string internalMoneyTypeKey = "InternalMoneyType";

    public int Amount {
        get {
            return RemoteConfigurationCore.Instance.GetPurchaseProcessorConfigurationValue(this, amountKey, amount);
        }
    }

    public Money.InternalType InternalMoneyType
    {
        get 
        {
            // The enum travels through remote configuration as its int value, and the same cast is
            // used when storing it.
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

        // The case is chosen from the serialized field, while ProcessIncreaseMaxEnergy reads the
        // remote-backed getters, and ReadFromRemoteConfiguration copies the remote values into the
        // fields. A thrown exception leaves the product unmarked and the profile unsaved.
        switch (internalMoneyType)
        {
            case Money.InternalType.Credits:
            case Money.InternalType.Skulls:
                break;
            case Money.InternalType.Energy:
                ProcessIncreaseMaxEnergy();
                break;
            default:
                throw new Exception("ProductPurchaseProcessorMoney: wrong money type.");
        }
        product.IsPurchased = true;
        HCPlayerProfile.Instance.Store();

        if (product.isVisibleInShop && GetComponent<PriceDescriptorExternal>() != null) 
        {
            Utils.Rate.SimpleRateController.Instance.ShowRateMe();
        }
    }

    /// <summary>
    /// Does nothing when the profile has no money component.
    /// </summary>
    void ProcessIncreaseMaxEnergy()
    {
        HCPlayerProfileMoney moneyProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (moneyProfileComponent != null)
        {
            moneyProfileComponent.IncreaseMaxValue(InternalMoneyType, Amount);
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
    /// False, so the count is hidden here, unlike the money and booster processors.
    /// </summary>
    public bool IsCountVisible()
    {
        return false;
    }
}
