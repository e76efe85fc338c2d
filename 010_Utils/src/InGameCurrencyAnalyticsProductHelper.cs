/// <summary>
/// Nothing is sent on purchase start. On success it activates a game shop lead event of type
/// HardCurrency and a common purchase event built from the Product component on the same
/// GameObject.
/// </summary>
public class InGameCurrencyAnalyticsProductHelper : AnalyticsProductHelperBase
{
    public override void OnPurchaseStarted(string parameters = null)
    {
    }

    public override void OnPurchaseFinishedSuccessfully(string parameters = null)
    {
        var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.HardCurrency);

        var product = GetComponent<Product>();
        var commonPurchaseEvnt = AnalyticsManager.Instance.GetEvent<CommonPurchaseAnalyticsEvent>();
        commonPurchaseEvnt.SetDataAndActivate(product);
    }
}
