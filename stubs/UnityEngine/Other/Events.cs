// Stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract partial class UnityEventBase
	{
		[NonSerialized] List<Delegate> calls;
		List<Delegate> listeners { get { return calls ?? (calls = new List<Delegate>()); } }
		protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
		/// <summary>
		/// List.Remove drops only the first equal delegate, so a listener added twice stays
		/// registered once. The engine's RemoveListener removes every matching call.
		/// </summary>
		protected void Remove(Delegate d) { listeners.Remove(d); }
		// Persistent (inspector-wired) listeners come from scene data, which is not loaded: there are none.
		public int GetPersistentEventCount() { return 0; }
		public Object GetPersistentTarget(int index) { return null; }
		public string GetPersistentMethodName(int index) { return null; }
		protected void Call(params object[] args)
		{
			foreach (Delegate d in listeners.ToArray())
			{
				try { d.DynamicInvoke(args); }
				catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
			}
		}
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { Call(); }
	}

	[Serializable]
	public abstract partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { Call(arg0); }
	}
}
