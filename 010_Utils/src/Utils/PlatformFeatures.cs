/*
 * Reads device, hardware and screen facts live from Unity's SystemInfo, Screen and Application and
 * never caches them. Every property except GPUVendorName also logs the value through
 * DebugExtension on each read, so callers that read a property repeatedly add a log line each
 * time.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Utils {
	public static class PlatformFeatures {
	    /// <summary>
	    /// SystemInfo reports processorFrequency in MHz and may report 0 when it is unknown;
	    /// QualityController skips its check on a 0.
	    /// </summary>
	    public static int CPUFrequency {
	        get {
	            DebugExtension.Log ("CPUFrequency : " + SystemInfo.processorFrequency);
	            return SystemInfo.processorFrequency;
	        }
	    }

	    public static int SystemMemory {
	        get {
	            DebugExtension.Log ("SystemMemory : " + SystemInfo.systemMemorySize);
	            return SystemInfo.systemMemorySize;
	        }
	    }

	    public static int GPUMemory {
	        get {
	            DebugExtension.Log ("GPUMemory : " + SystemInfo.graphicsMemorySize);
	            return SystemInfo.graphicsMemorySize;
	        }
	    }

	    public static int ScreenWidth {
	        get {
	            DebugExtension.Log ("ScreenWidth : " + Screen.width);
	            return Screen.width;
	        }
	    }

	    /// <summary>
	    /// Returns SystemInfo.graphicsDeviceName, the string QualityController matches by prefix
	    /// and by its last four characters.
	    /// </summary>
	    public static string GPUVendorName {
	        get {	    
	            return SystemInfo.graphicsDeviceName;
	        }
	    }

		public static string DeviceName {
			get {
				DebugExtension.Log ("DeviceName : " + SystemInfo.deviceName);
				return SystemInfo.deviceName;
			}
		}

		public static string DeviceUID {
			get {
				DebugExtension.Log ("DeviceUID : " + SystemInfo.deviceUniqueIdentifier);
				return SystemInfo.deviceUniqueIdentifier;
			}
		}

		public static string DeviceModel {
			get {
				DebugExtension.Log ("Device Model : " + SystemInfo.deviceModel);
				return SystemInfo.deviceModel;
			}
		}	
	    public static RuntimePlatform Platform {
            get
            {
                DebugExtension.Log("Platform : " + Application.platform);
                return Application.platform;
            }
	    }
	}
}
