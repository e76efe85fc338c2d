/*
 * iOS core whose purchase tracking does nothing; all other behaviour comes from the shared base.
 */
namespace Utils.CrossPromotion.ChartBoostPlugin.Core
{
	public class IOSChartBoostPluginCore : AbstractChartBoostPluginCore
	{
		public override void TrackInAppEvent(string title, string desc, string price, string currency, string productId, string purchaseData, string purchaseSignature) {}
	}
}
