using Utils.Wrappers.PluginWrapper;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils
{
	public class PingPluginInitializer : AbstractPluginInitializer<PingPluginData>
	{
		private AbstractPluginCore<PingPluginData> core;

		protected override AbstractPluginCore<PingPluginData> GetCoreByPlatform()
		{
			// Constructs the Android core only when running on an Android device.
#if UNITY_ANDROID && !UNITY_EDITOR
			core = new AndroidPingPluginCore();
#endif

			if (core == null)
			{
				core = new DummyPingPluginCore();
			}

			return core;
		}
	}
}
