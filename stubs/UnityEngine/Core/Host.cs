// Stand-in for the Unity engine: Host (not a Unity type) is what a host program or test drives:
// registries (scenes, resources, paths), the frame loop and the object bookkeeping behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Host
	{
		internal sealed class Pending { public MonoBehaviour target; public string method; public double at; public float repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<(string name, int index, Action build)> scenes = new List<(string, int, Action)>();
		static (string name, int index, Action build, AsyncOperation op)? pendingLoad;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static Scene activeScene = new Scene("", -1);
		internal static int suspended;
		static bool quitSent;
		internal static string dataPath = Directory.GetCurrentDirectory(), streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets"),
			persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage Language { get; set; } = SystemLanguage.English;
		public static bool QuitRequested { get; internal set; }

		public static void SetPaths(string dataPath, string persistentDataPath, string streamingAssetsPath)
		{
			Host.dataPath = dataPath; Host.persistentDataPath = persistentDataPath; Host.streamingAssetsPath = streamingAssetsPath;
		}
		public static void RegisterScene(string name, int buildIndex, Action build) { scenes.RemoveAll(s => s.name == name); scenes.Add((name, buildIndex, build)); }
		// A GameObject registered here leaves the scene and becomes an asset: build its components after registering it to avoid their Awake.
		public static void RegisterResource(string path, Object asset)
		{
			resources[Norm(path)] = asset;
			if (asset is GameObject go) { go.m_transform.Link(null); go.asset = true; Relinked(go); }
		}
		internal static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			if (pendingLoad != null) DoLoad();
			for (int i = 0; i < 100; i++)
			{
				var todo = Behaviours().Where(b => b.isOn && !b.started).ToList();
				if (todo.Count == 0) break;
				foreach (var b in todo)
					if (b.isOn && !b.started) { b.started = true; if (Message(b, "Start") is IEnumerator e) StartCoroutine(b, e, "Start"); }
			}
			while (Time.fixedDeltaTime > 0 && Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time + 1e-5)
			{
				Time.m_fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				try { Each("FixedUpdate"); } finally { Time.inFixed = false; }
			}
			Each("Update");
			foreach (var p in invokes.ToArray())
			{
				if (!p.target) { invokes.Remove(p); continue; }
				if (Time.m_time + 1e-5 < p.at) continue;
				if (p.repeat > 0) p.at += p.repeat; else invokes.Remove(p);
				var m = FindMethod(p.target.GetType(), p.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
				else Call(p.target, m, null);
			}
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			for (int i = 0; i < 100; i++)
			{
				var due = destroyQueue.Where(d => d.at <= Time.m_time + 1e-4).ToList();
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(d => d.at <= Time.m_time + 1e-4);
				foreach (var d in due) DestroyNow(d.obj);
			}
			if (QuitRequested) Quit();
		}

		public static void Quit() { if (!quitSent) { quitSent = true; Broadcast("OnApplicationQuit", null); } }
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", new object[] { paused }); }
		public static void Focus(bool focused) { Broadcast("OnApplicationFocus", new object[] { focused }); }

		public static void Reset()
		{
			// Objects made while others are torn down (an OnDestroy reading an auto-created singleton) go too.
			for (int i = 0; i < 8 && objects.Count > 0; i++)
				foreach (var g in objects.Where(g => g.m_transform.m_parent == null).ToArray()) DestroyNow(g);
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); resources.Clear(); scenes.Clear();
			pendingLoad = null; activeScene = new Scene("", -1); suspended = 0; quitSent = false; QuitRequested = false;
			Platform = RuntimePlatform.LinuxPlayer; Language = SystemLanguage.English;
			Time.Reset(); PlayerPrefs.Forget();
		}

		// Scenes
		internal static AsyncOperation RequestLoad(string name, int index)
		{
			var s = scenes.FirstOrDefault(x => name != null ? x.name == name : x.index == index);
			if (s.build == null) { Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings"); return null; }
			var op = new AsyncOperation();
			pendingLoad = (s.name, s.index, s.build, op);
			return op;
		}
		static void DoLoad()
		{
			var p = pendingLoad.Value;
			pendingLoad = null;
			foreach (var g in objects.Where(g => g.m_transform.m_parent == null && !g.keep).ToArray()) DestroyNow(g);
			activeScene = new Scene(p.name, p.index);
			suspended++;
			try { p.build(); } catch (Exception e) { Debug.LogException(e); } finally { suspended--; }
			foreach (var g in objects.Where(g => g.m_transform.m_parent == null).ToArray()) RefreshTree(g);
			p.op.isDone = true;
		}

		// Messages
		static IEnumerable<MonoBehaviour> Behaviours() { return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
		static void Each(string message) { foreach (var b in Behaviours().Where(b => b.started && b.isOn).ToList()) if (b.isOn && !b.destroyed) Message(b, message); }
		static void Broadcast(string message, object[] args) { foreach (var b in Behaviours().Where(b => b.isOn).ToList()) Message(b, message, args); }
		internal static object Message(MonoBehaviour b, string name, object[] args = null)
		{
			var m = FindMethod(b.GetType(), name, args?.Length ?? 0);
			return m == null ? null : Call(b, m, args);
		}
		// argc -1: a method with no or one parameter.
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, argc), out var found)) return found;
				MethodInfo r = null;
				for (var t = type; t != null && t != typeof(MonoBehaviour) && r == null; t = t.BaseType)
					r = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc));
				return methods[(type, name, argc)] = r;
			}
		}
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.m_gameObject.Live) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines) if (c.owner == owner && (match == null || match(c))) c.done = true;
		}
		static void Step(Coroutine c)
		{
			while (!c.done && c.stack.Count > 0)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); break; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y; c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.resumeAt = Time.m_time + w.seconds;
				return;
			}
			c.done = true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				var y = c.wait;
				bool ready = y is WaitForEndOfFrame ? endOfFrame : !endOfFrame && Time.frameCount > c.frame && (
					y is WaitForSeconds ? Time.m_time + 1e-5 >= c.resumeAt :
					y is Coroutine o ? o.done : y is AsyncOperation a ? a.isDone : !(y is WWW w) || w.isDone);
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Object bookkeeping
		internal static void RefreshTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) c.Refresh();
			foreach (var ch in go.m_transform.m_children.ToArray()) RefreshTree(ch.gameObject);
		}
		// After a parent change: a tree under an asset root leaves the scene list, any other tree is in it.
		internal static void Relinked(GameObject go)
		{
			if (go.m_transform.m_parent != null) go.asset = false;
			bool inScene = !go.m_transform.root.gameObject.asset;
			foreach (var g in go.Tree(true))
			{
				if (g.listed == inScene) continue;
				g.listed = inScene;
				if (inScene) objects.Add(g); else objects.Remove(g);
			}
			RefreshTree(go);
		}
		/// <summary>
		/// Destroying a Transform here destroys its whole GameObject, while Unity logs an error
		/// that a Transform component can't be destroyed and leaves the object in place.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go)
			{
				foreach (var ch in go.m_transform.m_children.ToArray()) DestroyNow(ch.gameObject);
				foreach (var c in go.components.ToArray()) Kill(c);
				go.m_transform.Link(null);
				if (go.listed) { go.listed = false; objects.Remove(go); }
				go.destroyed = true;
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c) { Kill(c); c.m_gameObject.components.Remove(c); }
			else o.destroyed = true;
		}
		static void Kill(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (b.isOn) { b.isOn = false; Message(b, "OnDisable"); }
				StopCoroutines(b, null);
				invokes.RemoveAll(i => i.target == b);
				if (b.awoken) Message(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		// Instantiate: a copy of the tree, its components and their serialized fields, with references inside the tree remapped.
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// Instantiate of an Object that is neither a GameObject nor a component gives a
			// memberwise copy here, so reference fields such as lists stay shared with the
			// original; Unity copies the serialized data instead.
			if (src == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map.ToArray()) if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
			var st = src.m_transform; var t = copy.m_transform;
			Vector3 wp = st.position, ws = st.lossyScale; Quaternion wr = st.rotation;
			copy.asset = false;
			t.Link(parent);
			if (parent != null && worldStays) { t.position = wp; t.rotation = wr; t.m_scale = new Vector3(ws.x / parent.lossyScale.x, ws.y / parent.lossyScale.y, ws.z / parent.lossyScale.z); }
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			Relinked(copy);
			return map[original];
		}
		// A component class without a parameterless constructor (the game has one) is made without running one; its bases' constructors run.
		internal static Component NewComponent(Type type)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetConstructor(all, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
			var c = RuntimeHelpers.GetUninitializedObject(type);
			var b = type.BaseType;
			while (b.GetConstructor(all, null, Type.EmptyTypes, null) == null) b = b.BaseType;
			b.GetConstructor(all, null, Type.EmptyTypes, null).Invoke(c, null);
			return (Component)c;
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_active = src.m_active, hideFlags = src.hideFlags };
			if (src.m_transform is RectTransform) dst.m_transform.ToRect();
			Transform st = src.m_transform, dt = dst.m_transform;
			dt.m_pos = st.m_pos; dt.m_rot = st.m_rot; dt.m_scale = st.m_scale;
			map[src] = dst; map[st] = dt;
			foreach (var c in src.components)
				if (!(c is Transform) && !c.destroyed) { var n = NewComponent(c.GetType()); dst.Attach(n); map[c] = n; }
			foreach (var ch in st.m_children) { var cc = CopyTree(ch.gameObject, map); cc.m_transform.Link(dt); cc.asset = false; }
			return dst;
		}
		static readonly object Skip = new object();
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				CopyDeclared(t, src, dst, map, 0);
		}
		// Fields of game types follow the serializer's rules (public or [SerializeField], not [NonSerialized]); stand-in types copy all.
		static void CopyDeclared(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			bool strict = t.Assembly != typeof(Object).Assembly;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized || (strict && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))) continue;
				var v = CopyValue(f.GetValue(src), strict, map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}
		static object CopyValue(object v, bool strict, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy, whereas Unity's serializer gives a null string
			// field an empty string and a null field of a serializable class a new default
			// instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (v is Delegate) return Skip;
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), strict, map, depth); if (e != Skip) n.SetValue(e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) { var c = CopyValue(e, strict, map, depth); n.Add(c == Skip ? null : c); }
				return n;
			}
			if (depth < 8 && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly)
			{
				(v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) CopyDeclared(bt, v, n, map, depth + 1);
				(n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
				return n;
			}
			return strict ? Skip : v;
		}
	}
}
