/*
 * Holds one process-wide ping plugin wrapper. It gives the base wrapper a PingPluginInitializer
 * and new PingPluginData, then forwards the delay, completion, start and stop calls to the
 * selected core.
 */
namespace Utils
{
	public class PingPluginWrapper
		: Utils.Wrappers.PluginWrapper.AbstractPluginWrapper<AbstractPingPluginCore, PingPluginData>
	{
		private static PingPluginWrapper _instance;

		public static PingPluginWrapper Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// The static constructor creates the single instance before any static member is first
		/// used, so Instance returns it.
		/// </summary>
		static PingPluginWrapper()
		{
			_instance = new PingPluginWrapper();
		}

		private PingPluginWrapper() : base()
		{
			
		}
		
		/// <summary>
		/// Core에대한 초기화
		/// </summary>
		/// <returns>The initializer.</returns>
		protected override Utils.Wrappers.PluginWrapper.AbstractPluginInitializer<PingPluginData> GetInitializer ()
		{
			return new PingPluginInitializer();
		}
		
		/// <summary>
		/// 초기화에 필요한 데이터 획득        
		/// </summary>
		/// <returns>The plugin data.</returns>
		protected override PingPluginData GetPluginData ()
		{
			return new PingPluginData();
		}




		public int GetPingDelay()
		{
			// The core is queried once for the log line and again for the returned value.
			DebugExtension.Log("Get Ping Plugin Delay : " + Core.GetPingDelay());
			return Core.GetPingDelay();
		}
		public bool IsDone()
		{
			DebugExtension.Log("Get Ping Plugin Is Done : " + Core.IsDone());
			return Core.IsDone();
		}


		public void StartService()
		{
			Core.StartService();
		}

		public void StopService()
		{
			Core.StopService();
		}
	}
}
