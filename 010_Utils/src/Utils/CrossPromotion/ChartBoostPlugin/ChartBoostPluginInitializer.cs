using UnityEngine;
using Utils.CrossPromotion.ChartBoostPlugin.Core;
using Utils.Wrappers.PluginWrapper;

using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.ChartBoostPlugin
{
	/// <summary>
	/// Chooses the platform core that backs ChartBoostWrapper.
	/// </summary>
	public class ChartBoostPluginInitializer : AbstractPluginInitializer<ChartBoostPluginData>
	{

		protected override AbstractPluginCore<ChartBoostPluginData> GetCoreByPlatform() {
			AbstractPluginCore<ChartBoostPluginData> core = null;
			// A new expression never gives null, so the dummy fallback below is not reached from
			// this line.
			core = new AndroidChartBoostPluginCore();
			if(core == null) {
				DebugExtension.LogWarning("Target Platform Plugin ChartBoost Not Found !!! Continue using Dummy Plugin.");
				core = new DummyChartBoostPluginCore();
			}
			return core;
		}
	}
}
