/*
 * Facebook core base: Init calls the platform's ActivateApp, then reports success right away and
 * ignores the data argument. Subclasses supply ActivateApp and LogCustomEvent.
 */
using System;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.Facebook.Core
{
	public abstract class AbstractFacebookPluginCore : AbstractPluginCore<object>
	{
		public override void Init(object data, Action<bool, string> onInitCallback) {
			ActivateApp();
			onInitCallback(true, string.Empty);
		}

		protected abstract void ActivateApp();
		//LogCustomEvent
		public abstract void LogCustomEvent(string eventId);

	}
}
