using Utils.Wrappers.PluginWrapper;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils
{
	public class PingPluginInitializer : AbstractPluginInitializer<PingPluginData>
	{
		private AbstractPluginCore<PingPluginData> core;

		protected override AbstractPluginCore<PingPluginData> GetCoreByPlatform()
		{
			// Always constructs the Android core here, whatever platform the game runs on.
			core = new AndroidPingPluginCore();

			if (core == null)
			{
				core = new DummyPingPluginCore();
			}

			return core;
		}
	}
}
