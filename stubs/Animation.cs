// Stand-in for the engine's animator and audio: named states with a clip and their state
// behaviours, parameters, and audio sources that play for their clip's length. Nothing is
// animated or heard. Our own code, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float frameRate = 60;
		// Settable here, since the stand-in has no curves to measure.
		public float length = 1;
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>A controller: named states, each with a clip and its behaviours; the first state is the default.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State { public string name; public AnimationClip clip; public StateMachineBehaviour[] behaviours; }
		internal readonly List<State> states = new List<State>();
		public void AddState(string name, AnimationClip clip, params StateMachineBehaviour[] behaviours)
		{
			states.Add(new State { name = name, clip = clip, behaviours = behaviours });
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime;
		public float length;
		/// <summary>
		/// Only the bare state name matches here; Unity's IsName also accepts the name with its
		/// layer in front, such as "Base Layer.idle".
		/// </summary>
		public bool IsName(string n) { return n == name; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		[NonSerialized] RuntimeAnimatorController.State current;
		[NonSerialized] string pending;
		[NonSerialized] float stateTime;
		[NonSerialized] RuntimeAnimatorController behavioursOf;
		[NonSerialized] Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> behaviours;
		[NonSerialized] Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}

		/// <summary>
		/// Any id is stored here, defined or not, whereas Unity keeps only parameters its
		/// controller defines and warns about others.
		/// </summary>
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && v is bool && (bool)v; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		/// <summary>
		/// Once set, a trigger stays set here, since no transition ever uses it up; in Unity, a
		/// transition that uses a trigger resets it.
		/// </summary>
		public void SetTrigger(int id) { parameters[id] = true; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		/// <summary>
		/// Only "Base Layer" maps to 0 here; Unity looks the name up among the controller's layers.
		/// </summary>
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
		// The state changes at the animator's next update.
		public void Play(string stateName) { Play(stateName, -1); }
		/// <summary>
		/// The layer argument is ignored here; in Unity it chooses the layer to play on.
		/// </summary>
		public void Play(string stateName, int layer) { pending = stateName; }

		RuntimeAnimatorController.State Current
		{
			get
			{
				if (current != null || runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0) return current;
				return runtimeAnimatorController.states[0];
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			var s = Current;
			if (s == null) return new AnimatorStateInfo();
			float len = s.clip != null ? s.clip.length : 1f;
			return new AnimatorStateInfo { name = s.name, length = len, normalizedTime = current == null ? 0 : stateTime / Math.Max(len, 1e-5f) };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
		{
			var s = Current;
			if (s == null || s.clip == null) return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { clip = s.clip, weight = 1 } };
		}

		StateMachineBehaviour[] BehavioursOf(RuntimeAnimatorController.State s)
		{
			if (behavioursOf != runtimeAnimatorController) { behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>(); behavioursOf = runtimeAnimatorController; }
			StateMachineBehaviour[] list;
			if (!behaviours.TryGetValue(s, out list))
				behaviours[s] = list = s.behaviours.Select(b => (StateMachineBehaviour)Instantiate(b)).ToArray();
			return list;
		}

		void Enter(RuntimeAnimatorController.State s)
		{
			if (current != null) foreach (var b in BehavioursOf(current)) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			current = s; stateTime = 0;
			foreach (var b in BehavioursOf(s)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		void OnDisable() { current = null; pending = null; stateTime = 0; }

		internal override void Advance()
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0) return;
			if (current == null) Enter(runtimeAnimatorController.states[0]);
			if (pending != null)
			{
				var next = runtimeAnimatorController.states.FirstOrDefault(s => s.name == pending);
				pending = null;
				if (next == null) Debug.LogWarning("Animator.Play: state could not be found");
				else Enter(next);
			}
			stateTime += Time.deltaTime * speed;
			foreach (var b in BehavioursOf(current)) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool ignoreListenerVolume;
		public bool playOnAwake = true;
		public float time;
		[NonSerialized] bool playing;
		/// <summary>Every clip this source played (Play and PlayOneShot), for tests to see.</summary>
		[NonSerialized] public List<AudioClip> played = new List<AudioClip>();

		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { time = 0; playing = true; played.Add(clip); }
		public void Stop() { playing = false; time = 0; }
		public void PlayOneShot(AudioClip c) { played.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { played.Add(c); }

		void Awake() { if (playOnAwake && clip != null) Play(); }

		internal override void Advance()
		{
			if (!playing || AudioListener.pause || clip == null) return;
			time += Time.unscaledDeltaTime * pitch;
			if (time >= clip.length)
			{
				if (loop) time = clip.length > 0 ? time % clip.length : 0;
				else Stop();
			}
		}
	}
}
