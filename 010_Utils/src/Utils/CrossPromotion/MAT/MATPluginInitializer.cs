/*
 * Selects the MAT core. EmbeddedMATPluginCore is assigned unconditionally, so the null check never
 * passes and the dummy core and its warning are not reached on any platform.
 */
using UnityEngine;

using Utils.Wrappers.PluginWrapper;

using Utils.CrossPromotion.MAT.Core;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.MAT
{
	public class MATPluginInitializer : AbstractPluginInitializer<MATPluginData>
	{
		protected override AbstractPluginCore<MATPluginData> GetCoreByPlatform ()
		{
			AbstractPluginCore<MATPluginData> core = null;
			
			core = new EmbeddedMATPluginCore();
			
			if(core == null) {
				DebugExtension.LogWarning("Target Platform Plugin MAT Not Found !!! Continue using Dummy Plugin.");
				core = new DummyMATPluginCore();
			}
			return core;
		}
	}
}
