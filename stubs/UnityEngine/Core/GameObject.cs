// Stand-in for the Unity engine: GameObject (name, tag, layer, active state, components, finders, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true, asset, keep, listed;
		internal Scene m_scene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			Attach(new Transform());
			m_scene = SceneManager.GetActiveScene();
			if (inScene) { Host.objects.Add(this); listed = true; } else asset = true;
		}

		internal void Attach(Component c) { c.m_gameObject = this; components.Add(c); if (c is Transform t) m_transform = t; }

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Accepts any string, while Unity rejects a tag not defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Scene scene { get { var r = m_transform.root.gameObject; return r.keep ? new Scene("DontDestroyOnLoad", -1) : r.m_scene; } }
		internal bool InScene { get { return !destroyed && !m_transform.root.gameObject.asset; } }
		internal bool Live { get { return InScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Host.RefreshTree(this);
		}
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		readonly List<Type> adding = new List<Type>(); // types whose requirements are being added (two may require each other)
		public Component AddComponent(Type type)
		{
			adding.Add(type);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null && !adding.Exists(req.IsAssignableFrom)) AddComponent(req);
			adding.Remove(type);
			if (type == typeof(RectTransform) && !(m_transform is RectTransform)) return m_transform.ToRect();
			if (typeof(Transform).IsAssignableFrom(type)) return m_transform;
			var c = Host.NewComponent(type);
			Attach(c);
			c.Refresh();
			return c;
		}

		static bool Has(Component c, Type t) { return t.IsInstanceOfType(c) && !c.destroyed; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => Has(c, type)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)); }
		public Component[] GetComponents(Type type) { return components.Where(c => Has(c, type)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in m_transform.m_children.ToArray())
				foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

		IEnumerable<GameObject> Ancestry() { for (var t = m_transform; t != null; t = t.m_parent) yield return t.gameObject; }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return Ancestry().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray(); }
		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type).FirstOrDefault(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { if (!Deliver(methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }
		public void BroadcastMessage(string methodName, object value)
		{
			bool any = false;
			foreach (var g in Tree(false).ToArray()) any |= g.Deliver(methodName, value);
			if (!any) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.destroyed) continue;
				var m = Host.FindMethod(mb.GetType(), methodName, -1);
				if (m == null) continue;
				any = true;
				Host.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return any;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var parts = name.Split(new[] { '/' }, 2);
			bool rooted = name.StartsWith("/");
			if (rooted) parts = name.Substring(1).Split(new[] { '/' }, 2);
			foreach (var g in Host.objects.ToArray())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.m_transform.m_parent != null)) continue;
				if (parts.Length == 1) return g;
				var t = g.m_transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives an empty array here, while Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}
}
