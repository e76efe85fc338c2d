/*
 * Settings for the MAT core: the app id and key are fetched from HCSDKWrapper global properties on
 * every access, and both debug flags follow Debug.isDebugBuild.
 */
using UnityEngine;

namespace Utils.CrossPromotion.MAT
{
	public class MATPluginData
	{
		private const string matAppId = "MATRACKING_ADV_ID";
		private const string matAppKey = "MATRACKING_C_K";

		public string AppId { get { return HCSDKWrapper.Instance.GetGlobalPropertyString(matAppId); } }

		public string AppKey { get { return HCSDKWrapper.Instance.GetGlobalPropertyString(matAppKey); } }

		public bool IsDebugEnabled { get { return Debug.isDebugBuild; } }

		public bool IsSetDelegate { get { return Debug.isDebugBuild; } }
		
	}
}
