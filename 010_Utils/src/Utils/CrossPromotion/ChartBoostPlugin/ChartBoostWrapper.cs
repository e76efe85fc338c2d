/*
 * Singleton entry point for Chartboost, built once by the static constructor. The base wrapper
 * gets a ChartBoostPluginInitializer to pick the core and a new ChartBoostPluginData on each call.
 */
using Utils.CrossPromotion.ChartBoostPlugin.Core;
using Utils.Wrappers.PluginWrapper;

namespace Utils.CrossPromotion.ChartBoostPlugin
{
	public class ChartBoostWrapper : AbstractPluginWrapper<AbstractChartBoostPluginCore, ChartBoostPluginData>
	{
		private static readonly ChartBoostWrapper _instance;

		private ChartBoostWrapper() {}

		static ChartBoostWrapper() {
			_instance = new ChartBoostWrapper();
		}

		public static ChartBoostWrapper Instance { get { return _instance; } }

		protected override AbstractPluginInitializer<ChartBoostPluginData> GetInitializer() {
			return new ChartBoostPluginInitializer();
		}

		protected override ChartBoostPluginData GetPluginData() {
			return new ChartBoostPluginData();
		}
	}
}
