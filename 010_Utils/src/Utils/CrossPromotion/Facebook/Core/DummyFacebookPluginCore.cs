/*
 * Dummy Facebook core: activation and custom events are only written to the debug log.
 */
namespace Utils.CrossPromotion.Facebook.Core
{
	public class DummyFacebookPluginCore : AbstractFacebookPluginCore
	{
		public override void LogCustomEvent(string eventId) {
			DebugExtension.Log("FB Analytics Wrapper : Log Custom Event : " + eventId);
		}

		protected override void ActivateApp() {
			DebugExtension.Log("FB Analytics Wrapper : Activate App");
		}
	}
}
