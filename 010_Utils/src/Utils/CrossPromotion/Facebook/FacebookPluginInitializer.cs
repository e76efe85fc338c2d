/*
 * Picks the Facebook core. Since core starts null and nothing assigns it before the check, the
 * warning is always logged and DummyFacebookPluginCore is always returned.
 */
using UnityEngine;

using Utils.Wrappers.PluginWrapper;

using Utils.CrossPromotion.Facebook.Core;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.Facebook
{
	public class FacebookPluginInitializer : AbstractPluginInitializer<object>
	{

		protected override AbstractPluginCore<object> GetCoreByPlatform() {
			AbstractPluginCore<object> core = null;

			if(core == null) {
				DebugExtension.LogWarning("Target Platform Plugin Facebook Not Found !!! Continue using Dummy Plugin.");
				core = new DummyFacebookPluginCore();
			}
			return core;
		}
	}
}
