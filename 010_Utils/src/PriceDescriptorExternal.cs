/*
 * A price paid through the platform store. The external index picks the store product, and
 * UpdateDescriptorData fetches its SKU while the SDK is ready. Price text, currency and sale flag
 * are filled in from outside through the public fields and setters. Only the external index goes
 * to remote configuration.
 */
using UnityEngine;

public class PriceDescriptorExternal : PriceDescriptorBase
{
    [SerializeField]
    int externalIndex;

    [HideInInspector]
    public string priceString;
    [HideInInspector]
    public string SKU;
	[HideInInspector]
	public string Currency;
	[HideInInspector]
	public double price_float;
    [HideInInspector]
    public bool isSale;

    static string externalIndexKey = "ExternalIndex";
    public int ExternalIndex
    {
        get 
        {
            // Remote value with the inspector index as default. GetExternalIndex and MakePayment
            // read the field, which holds this value only after ReadFromRemoteConfiguration.
            return RemoteConfigurationCore.Instance.GetPriceDescriptorConfigurationValue(this, externalIndexKey, externalIndex);
        }
    }

    public override Money.Type GetMoneyType()
    {
        return Money.Type.External;
    }

    public override string GetPriceString()
    {
        return priceString;
    }

    public override string GetSKU()
    {
        return SKU;
    }
    public override int GetExternalIndex()
    {
        return externalIndex;
    }
    public override bool IsSale()
    {
        return isSale;
    }

    public override void SetPriceString(string value)
    {
        string cleanUpedString = CleanUpPriceString(value);
        if(cleanUpedString != null )
            priceString = cleanUpedString;
        else
            priceString = "ERROR PRICE";
    }

    public override void UpdateDescriptorData()
	{
		if( HCSDKWrapper.IsReady() )
			SKU = HCSDKWrapper.Instance.GetSKUForProduct( externalIndex );
	}
	
	public override string GetCurrency()
	{
		return Currency;
	}
	
	public override void SetCurrency(string _Currency)
	{
		Currency = _Currency;
	}
	
	public override void SetPriceF(double value)
	{
		price_float = value;
	}

	public override double GetPriceF()
	{
		return price_float;
	}

	public override void MakePayment( TransactionManager.OnTransactionFinishedDelegate del)
	{
		Product product = GetComponent<Product>();

		AnalyticsProductHelperBase analyticsHeleper = product.GetAnalyticsHelper();
		if(analyticsHeleper != null)
		{
			analyticsHeleper.OnPurchaseStarted(null);
		}

        if (HCSDKWrapper.IsReady())
        {
            // The delegate is not called on this path; when the SDK is not ready it gets false at
            // once.
            TransactionManager.Instance.StartExternalPurchase(externalIndex, product.InternalProductId);
        }
        else
        {
            del(product.InternalProductId, false);
        }
	}

    protected override void StoreValuesToRemoteConfiguration()
    {
        RemoteConfigurationCore.StorePriceDescriptorConfiguratorValue(externalIndexKey, externalIndex.ToString());
    }

    public override void ReadFromRemoteConfiguration()
    {
        externalIndex = ExternalIndex;
    }

}
