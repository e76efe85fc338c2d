/*
 * MAT core base: Init only keeps the plugin data for subclasses, which do the SDK setup and
 * implement SendEvent.
 */
using System;
using Utils.CrossPromotion.MAT;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.MAT.Core
{
	public abstract class AbstractMATPluginCore : AbstractPluginCore<MATPluginData>
	{
		protected MATPluginData pluginData;
		public override void Init(MATPluginData data, Action<bool, string> onInitCallback) {
			pluginData = data;
		}
		
		public abstract void SendEvent(string eventName, MATEventData eventData);


	}
}
