/*
 * Fixed Chartboost settings: click confirmation and ad auto-caching are both off, and Google Play
 * is the Android store that selects the purchase-tracking call.
 */
namespace Utils.CrossPromotion.ChartBoostPlugin
{
	public class ChartBoostPluginData
	{
		public enum StoreProvider
		{
			GooglePlay,
			Amazon
		}
		
		public bool ShouldPauseClickForConfirmation {
			get { return false; }
		}
		
		public bool AutoCacheAds {
			get { return false; }
		}

		public StoreProvider AndroidStoreProvider {
			get { return StoreProvider.GooglePlay; }
		}
		
	}
}
