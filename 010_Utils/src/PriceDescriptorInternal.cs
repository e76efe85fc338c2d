/*
 * A price paid in an in-game currency from the player's profile. Price, currency kind and sale
 * flag are read through remote configuration with the inspector values as defaults. MakePayment
 * deducts the price at once and reports the outcome to the delegate before returning. The
 * store-related members return fixed values or do nothing, which marks the price as internal.
 */
using UnityEngine;

public class PriceDescriptorInternal : PriceDescriptorBase
{
    [SerializeField]
    int price;
    [SerializeField]
    Money.InternalType internalMoneyType;
    [SerializeField]
    bool isSale;

    static string priceKey = "Price";
    static string internalMoneyTypeKey = "InternalMoneyType";
    static string isSaleKey = "IsSale";

    public int Price
    {
        get
        {
            return RemoteConfigurationCore.Instance.GetPriceDescriptorConfigurationValue(this, priceKey, price);
        }
    }

    public Money.InternalType InternalMoneyType
    {
        get
        {
            // The currency kind travels as its integer value.
            return (Money.InternalType)RemoteConfigurationCore.Instance.GetPriceDescriptorConfigurationValue(this, internalMoneyTypeKey, (int)internalMoneyType);
        }
    }

    public override Money.Type GetMoneyType()
    {
        return Money.Type.Internal;
    }

    public override string GetPriceString()
    {
        return Price.ToString();
    }

    public override bool IsSale()
    {
        // Stored as 1 or 0; any remote value other than 1 reads as false.
        return RemoteConfigurationCore.Instance.GetPriceDescriptorConfigurationValue(this, isSaleKey, isSale ? 1 : 0) == 1 ? true : false;
    }

    public override  string GetSKU()
    {
        return null;
    }

    public override int GetExternalIndex()
    {
        return -1;
    }
    


    public override void SetPriceString(string value)
    {
        
    }

    public override void UpdateDescriptorData()
    {
        return;
    }

    public override void SetPriceF(double value)
    {
        
    }

    public override double GetPriceF()
    {
        return 0;
    }

    public override void MakePayment( TransactionManager.OnTransactionFinishedDelegate del)
    {
        bool result = false;
        // Only Credits, Skulls and Energy are handled, and all three end in the same deduction.
        // Any other kind, such as LedderAttempt, leaves result false.
        switch (InternalMoneyType)
        {
            case Money.InternalType.Credits:
                result = DecreaseCredits();
                break;
            case Money.InternalType.Skulls:
                result = DecreaseSkulls();
                break;
            case Money.InternalType.Energy:
                result = DecreaseEnergy();
                break;
        };

        if(result == true)
        {
			// The profile is saved only after a successful deduction.
			HCPlayerProfile.Instance.Store();
        }

		Product product = GetComponent<Product>();

        AnalyticsProductHelperBase analyticsHeleper = product.GetAnalyticsHelper();
		if(analyticsHeleper != null)
		{
			analyticsHeleper.OnPurchaseStarted(null);
		}

        // Called synchronously on every path, after the analytics start notice, with false when
        // the deduction failed.
        del( product.InternalProductId, result);
    }

    bool MakePayment()
    {
        bool result = false;
        HCPlayerProfileMoney moneyData = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();

        if (moneyData != null)
        {
            // Deducts by passing the negated price, so 50 becomes -50. Without a money component
            // the result stays false.
            result = moneyData.ChangeMoney(InternalMoneyType, -Price, true, true, true, true);
        }

        return result;
    }

    bool DecreaseCredits()
    {
        return MakePayment();
    }

    bool DecreaseSkulls()
    {
        return MakePayment();
    }

    bool DecreaseEnergy()
    {
        return MakePayment();
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
        RemoteConfigurationCore.StorePriceDescriptorConfiguratorValue(priceKey, price.ToString());
        RemoteConfigurationCore.StorePriceDescriptorConfiguratorValue(internalMoneyTypeKey, ((int)internalMoneyType).ToString());
        RemoteConfigurationCore.StorePriceDescriptorConfiguratorValue(isSaleKey, (isSale ? 1 : 0).ToString());
    }

    public override void ReadFromRemoteConfiguration()
    {
        // Overwrites the fields with the resolved values so later stores write them back.
        price = Price;
        internalMoneyType = InternalMoneyType;
        isSale = IsSale();
    }

    public override string GetCurrency()
    {
        return string.Empty;
    }

    public override void SetCurrency(string _Currency)
    {
        
    }
}
