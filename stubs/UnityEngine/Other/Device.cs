// Stand-in for the Unity engine: input (no touch, no key), device info, quality settings, layers,
// JSON, platform plugins and other small engine services.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, BackQuote = 96, R = 114, X = 120 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ShadowProjection { CloseFit, StableFit }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public static partial class Input
	{
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKeyDown { get { return false; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		/// <summary>
		/// Every axis name reads 0 here, even one that is not defined; Unity throws an
		/// ArgumentException for an axis that is not set up in the input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public static partial class GUIUtility { public static int hotControl { get; set; } }

	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		/// <summary>
		/// Graphics memory and processor frequency are fixed at 0 here, where Unity reports figures
		/// read from the device.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
		public static int processorFrequency { get { return 0; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	public static partial class QualitySettings
	{
		public static int pixelLightCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static int antiAliasing { get; set; }
		public static float shadowDistance { get; set; } = 150f;
		public static ShadowProjection shadowProjection { get; set; }
		public static int shadowCascades { get; set; }
		public static bool softVegetation { get; set; }
		public static int vSyncCount { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int maxQueuedFrames { get; set; } = 2;
		public static int particleRaycastBudget { get; set; } = 256;
		public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
		public static float lodBias { get; set; } = 1f;
		public static int maximumLODLevel { get; set; }
	}

	public partial struct LayerMask
	{
		// Built-in layers; any other name gets the next free index on first use, so names map consistently.
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (names)
			{
				int i = names.IndexOf(layerName);
				// A new name takes the next index only while fewer than 32 entries exist, and gets
				// -1 after that; the blank slots are never reused. Unity does not add names: it
				// returns -1 for any layer name not set up in the project.
				if (i < 0 && names.Count < 32) { i = names.Count; names.Add(layerName); }
				return i;
			}
		}
	}

	public partial class LightmapData { }
	public static partial class LightmapSettings { public static LightmapData[] lightmaps { get; set; } = new LightmapData[0]; }
	public partial class LODGroup : Component { }
	public partial class TerrainData : Object { public Vector3 size { get; set; } }
	public partial class Terrain : Behaviour { public TerrainData terrainData { get; set; } }

	public static partial class JsonUtility
	{
		static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true }, pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		public static string ToJson(object obj) { return ToJson(obj, false); }
		/// <summary>
		/// System.Text.Json writes public properties as well as public fields, and skips private
		/// fields marked SerializeField; Unity's JsonUtility works only on serializable fields, so
		/// the JSON can differ from Unity's.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : opts); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, opts); }
	}

	// No network here: a ping never completes.
	public sealed partial class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; private set; }
		public bool isDone { get { return false; } }
		public int time { get { return -1; } }
	}

	// No Java runtime here: calls do nothing and answer default values.
	public partial class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}
	public partial class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.Rendering { public enum ShadowCastingMode { Off, On } }
namespace UnityEngine.SocialPlatforms { public partial interface ILocalUser { } }
namespace UnityEditor { public static partial class EditorApplication { } }
