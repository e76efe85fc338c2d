/*
 * Android core that sends purchase tracking to the Google Play or Amazon call chosen by
 * pluginData.AndroidStoreProvider. pluginData comes from Init, so Init must run before
 * TrackInAppEvent. With the provider fixed at GooglePlay, only the first call runs.
 */
namespace Utils.CrossPromotion.ChartBoostPlugin.Core
{
	public class AndroidChartBoostPluginCore : AbstractChartBoostPluginCore
	{
		public override void TrackInAppEvent(string title, string desc, string price, string currency, string productId, string purchaseData, string purchaseSignature) {
			if(pluginData.AndroidStoreProvider == ChartBoostPluginData.StoreProvider.GooglePlay) {
				ChartboostSDK.Chartboost.trackInAppGooglePlayPurchaseEvent(title, desc, price, currency, productId, purchaseData, purchaseSignature);
			}
			if(pluginData.AndroidStoreProvider == ChartBoostPluginData.StoreProvider.Amazon) {
				ChartboostSDK.Chartboost.trackInAppAmazonStorePurchaseEvent(title, desc, price, currency, productId, purchaseData, purchaseSignature);
			}
		}
	}
}
