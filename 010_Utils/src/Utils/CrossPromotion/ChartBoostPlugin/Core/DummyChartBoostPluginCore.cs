/*
 * Fallback core used when no platform core is built; purchase tracking only writes a log line, and
 * the display methods are inherited.
 */
namespace Utils.CrossPromotion.ChartBoostPlugin.Core
{
	public class DummyChartBoostPluginCore : AbstractChartBoostPluginCore
	{
		public override void TrackInAppEvent(string title, string desc, string price, string currency, string productId, string purchaseData, string purchaseSignature) {
			DebugExtension.Log("Dummy ChartBoost Plugin Track In App Event");
		}
	}
}
