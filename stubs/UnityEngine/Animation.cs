// Stand-in for the Unity 4 engine (UnityEngine): animation clips, states and their playback over game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { BasedOnRenderers = 1 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			set { time = value * length; }
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool animatePhysics;
		public AnimationCullingType cullingType;
		private List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("AddClip: the clip is null");
				return;
			}
			states.RemoveAll(s => s.name == newName);
			AnimationState state = new AnimationState();
			state.name = newName;
			state.clip = clip;
			states.Add(state);
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			AnimationState state = states.Find(s => s.clip == clip);
			return Play(state != null ? state.name : clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer)
					StopState(other);
			}
			state.enabled = true;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			// Switches at once with no blend and ignores fadeLength, unlike Unity, which fades in
			// over that time.
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState state in states)
				StopState(state);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				StopState(state);
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}

		internal override void AfterClone()
		{
			states = states.ConvertAll(s => s.Copy());
		}

		private static void StopState(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		internal static void Advance(float dt)
		{
			foreach (Animation animation in Object.FindObjectsOfType(typeof(Animation)))
			{
				if (!animation.enabled)
					continue;
				foreach (AnimationState state in animation.states)
				{
					if (!state.enabled)
						continue;
					state.time += dt * state.speed;
					float length = state.length;
					// In PingPong mode the time here only grows, instead of bouncing between zero
					// and the length as it does in Unity.
					if (state.wrapMode == WrapMode.Loop)
						state.time = length > 0f ? Mathf.Repeat(state.time, length) : 0f;
					else if (state.wrapMode == WrapMode.ClampForever)
						state.time = Mathf.Clamp(state.time, 0f, length);
					else if (state.wrapMode != WrapMode.PingPong && (state.time >= length || state.time < 0f))
						StopState(state);
				}
			}
		}
	}
}
