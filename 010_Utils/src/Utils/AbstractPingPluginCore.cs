/*
 * Base class for platform ping cores: each subclass reports a ping delay and whether pinging is
 * done, while the start and stop hooks do nothing unless overridden.
 */
using Utils.Wrappers.PluginWrapper;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils
{
	public abstract class AbstractPingPluginCore : AbstractPluginCore<PingPluginData> {		

		protected PingPluginData pluginData;
		public static string PingURL { get; set; }
		
		public abstract int GetPingDelay();
		public abstract bool IsDone();

		public virtual void StartService()
		{
		}

		public virtual void StopService()
		{
		}
	}
}
