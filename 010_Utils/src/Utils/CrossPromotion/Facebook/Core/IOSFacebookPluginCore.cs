/*
 * iOS Facebook core whose activation and event logging both do nothing.
 */
namespace Utils.CrossPromotion.Facebook.Core
{
	public class IOSFacebookPluginCore : AbstractFacebookPluginCore
	{
		public override void LogCustomEvent(string eventId) {}

		protected override void ActivateApp() {}
	}
}
