/*
 * Records a store product's price, currency and SKU, then on Send reports the purchase twice: as a
 * one-item purchase event through the MAT provider and as a GameAnalytics business event.
 */
using GameAnalyticsSDK;

public class CommonPurchaseAnalyticsEvent : AnalyticsEventBase
{
	private double price;
	private string currency;
	private string SKU;

	public CommonPurchaseAnalyticsEvent()
	{
	}

	public void SetDataAndActivate(Product product)
	{	
		price = product.GetPriceDescriptor().GetPriceF();
		currency = product.GetPriceDescriptor().GetCurrency();
		SKU = product.GetPriceDescriptor().GetSKU();

		SetDirty();
	}
	
	protected override void Send()
	{
		DebugExtension.Log("START_NewBusinessEvent");
		
		MATEventData mapData = new MATEventData();
		mapData.Items = new MATItemData[1];
		mapData.Items[0] = new MATItemData();
		mapData.Items[0].Quantity = 1;
		mapData.Items[0].UnitPrice = price;
		mapData.Items[0].Revenue = price;
		mapData.Items[0].Name = SKU;
		mapData.Revenue = price;
		mapData.CurrencyCode = currency;
		mapData.Id = 1008442013;
		
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderMAT>().SendEvent("purchase", mapData);
		
		// The amount is the price in hundredths, truncated to an int; a price of 2.5 becomes 250.
		GameAnalytics.NewBusinessEvent(currency.ToString(), (int)(price * 100), SKU, "4", "shop");
	}
}
