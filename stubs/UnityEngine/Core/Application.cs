// Stand-in for the Unity engine: Application, Debug (its messages also go to Application.logMessageReceived),
// PlayerPrefs (kept in a file), Resources (what the host registered), WWW (file:// only; there is no network: a
// failed request is logged) and SceneManagement (runs the host's scene builders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum SystemLanguage { Belarusian, English, Russian, Ukrainian, Unknown }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static partial class Application
	{
		public static string dataPath { get { return Host.dataPath; } }
		public static string persistentDataPath { get { return Host.persistentDataPath; } }
		public static string streamingAssetsPath { get { return Host.streamingAssetsPath; } }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }
		/// <summary>
		/// Fixed answers here: the network never reads as reachable, and the app always reads as
		/// playing and never as the editor, while Unity reports real reachability and gives
		/// isEditor true in the editor.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void Quit() { Host.QuitRequested = true; }
		/// <summary>
		/// Does nothing in this stub, while Unity hands the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) { }

		// Each Debug message, as the engine hands it to its listeners.
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Logged(object message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message == null ? "Null" : message.ToString(), stackTrace ?? "", type); }
	}

	public static partial class Debug
	{
		/// <summary>
		/// Always false here, while Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); Application.Logged(message, null, LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); Application.Logged(message, null, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Application.Logged(message, null, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Application.Logged(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Logs a failed assertion as an Error, while Unity's Debug.Assert logs it with
		/// LogType.Assert.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// One "key<TAB>value" line per entry, both escaped.
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, string>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var kv = line.Split('\t');
						if (kv.Length == 2) values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
					}
				return values;
			}
		}
		internal static void Forget() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		/// <summary>
		/// Each SetString rewrites the whole file at once, while Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}

	public static partial class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			return Host.resources.TryGetValue(Host.Norm(path), out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var p = Host.Norm(path);
			return Host.resources.Where(kv => p == "" || kv.Key == p || kv.Key.StartsWith(p + "/")).Select(kv => kv.Value).OfType<T>().ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Host.resources.Values.OfType<T>().Concat(Host.objects.SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>()).Distinct().ToArray();
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public partial class WWW : IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (!url.StartsWith("file://")) throw new IOException("Cannot connect to destination host");
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e) { error = e.Message; bytes = new byte[0]; Debug.Log("WWW " + url + ": " + error); }
		}
		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Leaves the texture untouched, while Unity fills it with the downloaded image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
		public static string UnEscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlDecode(s, e); }
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
	}

	public static partial class SceneManager
	{
		public static Scene GetActiveScene() { return Host.activeScene; }
		public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName, -1); }
		public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(null, sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.RequestLoad(sceneName, -1); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Host.RequestLoad(null, sceneBuildIndex); }
	}
}
