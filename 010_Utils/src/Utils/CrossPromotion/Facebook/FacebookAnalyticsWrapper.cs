/*
 * Singleton wrapper for Facebook analytics, built once in the static constructor. It hands the
 * base wrapper a FacebookPluginInitializer and null plugin data, which the core's Init ignores.
 */
using Utils.CrossPromotion.Facebook.Core;

using Utils.Wrappers.PluginWrapper;

namespace Utils.CrossPromotion.Facebook
{
	public class FacebookAnalyticsWrapper : AbstractPluginWrapper<AbstractFacebookPluginCore, object>
	{
		private static readonly FacebookAnalyticsWrapper _instance;
		
		private FacebookAnalyticsWrapper() {}
		
		static FacebookAnalyticsWrapper() {
			_instance = new FacebookAnalyticsWrapper();
		}
		
		public static FacebookAnalyticsWrapper Instance { get { return _instance; } }

		protected override AbstractPluginInitializer<object> GetInitializer() {
			return new FacebookPluginInitializer();
		}

		protected override object GetPluginData() {
			return null;
		}
	}
}
