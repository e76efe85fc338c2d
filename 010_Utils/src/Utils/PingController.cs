/*
 * Keeps one persistent component that picks the ping URL for the running platform and drives the
 * ping wrapper's lifecycle. Awake initializes the wrapper, Start starts its service and
 * application quit stops it, so initialization comes before the service starts. PingPluginData
 * reads URL through this singleton.
 */
using System;
using UnityEngine;

namespace Utils
{
	public class PingController : SingletonMonoBehaviour<PingController>
	{
		[Serializable]
		class PlatformPingData
		{
			public RuntimePlatform platform;
			public string url;
		}

		[SerializeField]
		private PlatformPingData[] data;

		[SerializeField]
		private string fallbackURL;

		public string URL
		{
			get
			{
				// Array.FindLast means the last entry wins when several share a platform; no
				// matching entry falls back to fallbackURL.
				PlatformPingData pData = Array.FindLast(data, p => p.platform == Application.platform);
				
				if (pData != null)
				{
					DebugExtension.Log("Ping Controller : Return url by platform : " + pData.url);
					return pData.url;
				}
				DebugExtension.Log("Ping Controller : Return fallback url : " + fallbackURL);
				return fallbackURL;
			}
		}

		protected override void Awake ()
		{
			DebugExtension.Log("<-- Ping Service Start Init -->");
			base.Awake ();	
			DontDestroyOnLoad(gameObject);
			PingPluginWrapper.Instance.Init(OnInitCallback);
		}
		private void Start()
		{
			PingPluginWrapper.Instance.StartService();
		}

		private void OnApplicationQuit()
		{
			PingPluginWrapper.Instance.StopService();
		}

		private void OnInitCallback(bool res, string msg)
		{
			DebugExtension.Log("<-- Ping Service Was Initialized -->");
		}
	}
}
