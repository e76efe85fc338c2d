/*
 * Dummy MAT core: Init keeps the data through the base and logs a line, and SendEvent logs only
 * the event name and ignores eventData.
 */
using System;
using Utils.CrossPromotion.MAT;

namespace Utils.CrossPromotion.MAT.Core
{
	public class DummyMATPluginCore : AbstractMATPluginCore
	{
		public override void Init(MATPluginData data, Action<bool, string> onInitCallback) {
			base.Init(data, onInitCallback);
			DebugExtension.Log("Init Dummy MAT Plugin Successful");
		}
		
		public override void SendEvent (string eventName, MATEventData eventData)
		{
			DebugExtension.Log("Mat Wrapper Send Event : "+ eventName);
		}
		
	}
}
