/*
 * Singleton MAT analytics wrapper built in the static constructor. The base wrapper gets a
 * MATPluginInitializer and a new MATPluginData, and SendEvent forwards to the chosen core.
 */
using Utils.CrossPromotion.MAT.Core;

using Utils.Wrappers.PluginWrapper;

namespace Utils.CrossPromotion.MAT
{
	public sealed class MATAnalyticsWrapper : AbstractPluginWrapper<AbstractMATPluginCore, MATPluginData>
	{
		private static readonly MATAnalyticsWrapper _instance;
		private MATAnalyticsWrapper() {}
		static MATAnalyticsWrapper() {
			_instance = new MATAnalyticsWrapper();
		}

		public static MATAnalyticsWrapper Instance { get { return _instance; } }

		protected override AbstractPluginInitializer<MATPluginData> GetInitializer ()
		{
			return new MATPluginInitializer();
		}

		protected override MATPluginData GetPluginData ()
		{
			return new MATPluginData();
		}
		
		public void SendEvent(string eventName, MATEventData eventData)
		{
			// While Core is null the event is dropped without an error.
			if (Core != null)
			{
				Core.SendEvent(eventName, eventData);
			}
		}
	}
}
