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
			// Constructs the Android core only when running on an Android device.
#if UNITY_ANDROID && !UNITY_EDITOR
			core = new AndroidChartBoostPluginCore();
#endif
			if(core == null) {
				DebugExtension.LogWarning("Target Platform Plugin ChartBoost Not Found !!! Continue using Dummy Plugin.");
				core = new DummyChartBoostPluginCore();
			}
			return core;
		}
	}
}
