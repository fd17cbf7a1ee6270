// Stands in for part of Unity's UnityEngine: audio, legacy Animation, Animator and ParticleSystem (they hold what scripts set and keep time; nothing is played).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AudioClip : Object
	{
		public float length;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float maxDistance = 500f;
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;
		[NonSerialized] float m_Start;
		public static AudioClip lastPlayed;

		// plays while the clip's length lasts (or forever when looping)
		public bool isPlaying {
			get {
				if (!m_Playing || m_Paused) return false;
				if (loop) return true;
				return clip != null && Time.time - m_Start < clip.length;
			}
		}
		/// <summary>
		/// Counted on Time.time, so it follows Time.timeScale and ignores pitch; Unity's playback
		/// runs at the rate pitch sets, whatever the time scale.
		/// </summary>
		public float time { get { return m_Playing ? Time.time - m_Start : 0f; } set { m_Start = Time.time - value; } }
		public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.time; lastPlayed = clip; }
		/// <summary>
		/// The delay is ignored and playback starts at once; Unity waits the given number of
		/// samples first.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastPlayed = clip; }
		public void Stop() { m_Playing = false; m_Paused = false; }
		/// <summary>
		/// Play time keeps counting while paused here; Unity holds the playback position.
		/// </summary>
		public void Pause() { m_Paused = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { lastPlayed = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { lastPlayed = clip; }
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public Bounds localBounds;
		public AnimationClip() { }
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal float m_Start;
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode;
		/// <summary>
		/// Does nothing; Unity limits the state to animating that transform and its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public float length { get { return clip != null ? clip.length : 0f; } }
		/// <summary>
		/// Time since start times the current speed, so changing speed rescales what was already
		/// played; Unity advances time frame by frame at each frame's speed.
		/// </summary>
		public float time { get { return enabled ? (Time.time - m_Start) * speed : 0f; } set { m_Start = Time.time - (speed != 0f ? value / speed : 0f); } }
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
		internal bool Playing {
			get {
				if (!enabled) return false;
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				return time < length;
			}
		}
	}

	// legacy animation: states by name, playing while their clip's length lasts
	public sealed class Animation : Behaviour, IEnumerable
	{
		[NonSerialized] List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public Bounds localBounds;

		public AnimationState this[string name] { get { return State(name, false); } }
		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			if (!create) return null;
			AnimationState st = new AnimationState();
			st.m_Owner = this;
			st.name = name;
			if (clip != null && clip.name == name) st.clip = clip;
			m_States.Add(st);
			return st;
		}
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Playing) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.Playing; }

		public bool Play() { return clip != null ? Play(clip.name) : false; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			// An unknown name gets a new state without a clip, and Play still returns true; Unity
			// returns false when no clip of that name exists.
			AnimationState st = State(animation, true);
			foreach (AnimationState s in m_States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.enabled = false;
			st.enabled = true;
			st.weight = 1f;
			st.m_Start = Time.time;
			return true;
		}
		/// <summary>
		/// Switches at once, ignoring fadeLength; Unity fades the weights over that time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState st = State(animation, true);
			if (!st.enabled) { st.enabled = true; st.m_Start = Time.time; }
			st.weight = targetWeight;
		}
		/// <summary>
		/// Plays at once instead of after the current ones end; Unity waits for the others to
		/// finish.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return State(animation, false); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return State(animation, false); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation, mode); return State(animation, false); }
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return State(animation, false); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { Play(animation); return State(animation, false); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { Play(animation); return State(animation, false); }
		public void Stop() { foreach (AnimationState s in m_States) s.enabled = false; }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) s.enabled = false; }
		public void Rewind() { foreach (AnimationState s in m_States) s.m_Start = Time.time; }
		public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.m_Start = Time.time; }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState st = State(newName, true);
			st.clip = clip;
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_States.RemoveAll(delegate(AnimationState s) { return s.name == clipName; }); }
		public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(delegate(AnimationState s) { return s.clip == clip; }); }
	}

	// Mecanim: parameters and the state last asked to play; no state machine runs
	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		[NonSerialized] string m_State = "";
		public float speed = 1f;

		T Get<T>(string name) { object v; return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once; Unity moves it toward
		/// the value over time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Params[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		/// <summary>
		/// Does nothing; Unity steps the animator's state machine by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
	}

	// keeps its play time: alive while playing and (looping or within duration + lifetime), and for a lifetime after Stop
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public float rotation;
			public float angularVelocity;
			public Color32 color;
			public uint randomSeed;
		}

		public float startSize = 1f;
		public float startLifetime = 5f;
		public float startRotation;
		public Color startColor = Color.white;
		public bool loop = true;
		public float playbackSpeed = 1f;
		public float duration = 5f;
		public bool playOnAwake = true;
		public uint randomSeed;
		[NonSerialized] int m_State = -1;      // -1 not yet started (plays on awake), 0 stopped, 1 playing, 2 paused, 3 stopping
		[NonSerialized] float m_Start;
		[NonSerialized] float m_StopAt;
		[NonSerialized] float m_Offset;

		void Begin() { if (m_State == -1) { m_State = playOnAwake ? 1 : 0; m_Start = Time.time; } }
		float Elapsed { get { return (Time.time - m_Start) * playbackSpeed + m_Offset; } }

		public float time { get { Begin(); return m_State == 1 ? (loop ? Elapsed % Math.Max(duration, 0.0001f) : Math.Min(Elapsed, duration)) : 0f; } set { m_Offset = value; m_Start = Time.time; } }
		public bool isPlaying { get { Begin(); return m_State == 1 && (loop || Elapsed < duration); } }
		public bool isPaused { get { Begin(); return m_State == 2; } }

		ParticleSystem[] Children(bool withChildren)
		{
			if (!withChildren) return new ParticleSystem[] { this };
			List<ParticleSystem> r = new List<ParticleSystem>();
			foreach (Component c in m_GameObject.GetComponentsInChildren(typeof(ParticleSystem), true)) r.Add((ParticleSystem)c);
			return r.ToArray();
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Children(withChildren)) {
				if (p.m_State == 2) { p.m_State = 1; continue; }
				if (p.m_State == 1 && (p.loop || p.Elapsed < p.duration)) continue;
				p.m_State = 1; p.m_Start = Time.time; p.m_Offset = 0f;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Children(withChildren)) { p.Begin(); if (p.m_State == 1 || p.m_State == 2) { p.m_State = 3; p.m_StopAt = Time.time; } } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Children(withChildren)) { p.Begin(); if (p.m_State == 1) p.m_State = 2; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Children(withChildren)) { p.Begin(); if (p.m_State == 3) p.m_State = 0; } }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Children(withChildren)) {
				p.Begin();
				if (restart) { p.m_Start = Time.time; p.m_Offset = 0f; }
				p.m_Offset += t;
				p.m_State = 2;
			}
		}
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Children(withChildren)) {
				p.Begin();
				if (p.m_State == 2) return true;
				if (p.m_State == 1 && (p.loop || p.Elapsed < p.duration + p.startLifetime)) return true;
				if (p.m_State == 3 && Time.time - p.m_StopAt < p.startLifetime) return true;
			}
			return false;
		}
		/// <summary>
		/// Nothing is emitted here; Unity emits the particles at once.
		/// </summary>
		public void Emit(int count) { Begin(); }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { Begin(); }
		public void SetParticles(Particle[] particles, int size) { }
	}
}
