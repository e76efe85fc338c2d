// Stand-in for the Unity engine: animation, particles and audio. Nothing plays: calls do nothing,
// "is playing" answers false and clips have length 0, so waits for them end at once.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	public partial class AnimationClip : Object { public float length { get; set; } }

	public partial class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float speed = 1f, time, normalizedTime, weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		[System.NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool isPlaying { get { return false; } }
		// Any name answers a state (of length 0), as no clip data is loaded.
		public AnimationState this[string name]
		{
			get
			{
				// An unknown name gets a new state and clip, which then also appear in
				// enumeration. The engine gives null for a name it has no clip for.
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public AnimationClip GetClip(string name) { return this[name].clip; }
		public bool IsPlaying(string name) { return false; }
		public bool Play() { return false; }
		public bool Play(string animation) { return false; }
		public bool Play(string animation, PlayMode mode) { return false; }
		public bool Play(string animation, AnimationPlayMode mode) { return false; }
		/// <summary>
		/// Gives the named state itself, where the engine creates and returns a separate queued
		/// copy of the state.
		/// </summary>
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return this[animation]; }
		public void CrossFade(string animation) { }
		public void CrossFade(string animation, float fadeLength) { }
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { }
		public void Stop() { }
		public void Stop(string name) { }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public partial class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	public partial class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f, startDelay, time, playbackSpeed = 1f;
		public bool loop = true, enableEmission = true;
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return false; } }
		public bool isStopped { get { return true; } }
		public void Play() { }
		public void Stop() { }
	}

	public partial class AudioClip : Object { }
}
