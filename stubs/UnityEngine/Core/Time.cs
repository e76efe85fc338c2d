// Stand-in for the Unity engine: Time (advanced by Host.Frame) and the coroutine yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Time
	{
		internal static double m_time, m_fixedTime, m_real;
		internal static bool inFixed;
		static float m_delta, m_unscaled;

		public static float time { get { return (float)(inFixed ? m_fixedTime : m_time); } }
		public static float fixedTime { get { return (float)m_fixedTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_delta; } }
		public static float unscaledDeltaTime { get { return m_unscaled; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)m_real; } }
		public static int frameCount { get; private set; }

		/// <summary>
		/// The step is used as given: deltaTime is not capped by a maximum as in Unity, and
		/// realtimeSinceStartup follows these steps rather than the wall clock.
		/// </summary>
		internal static void Advance(float dt)
		{
			frameCount++;
			m_unscaled = dt; m_delta = dt * timeScale;
			m_time += m_delta; m_real += dt;
		}
		internal static void Reset()
		{
			m_time = m_fixedTime = m_real = 0; m_delta = m_unscaled = 0; frameCount = 0;
			fixedDeltaTime = 0.02f; timeScale = 1f; inFixed = false;
		}
	}

	public partial class YieldInstruction { }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal double resumeAt;
		internal bool done;
		internal Coroutine() { }
	}
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
