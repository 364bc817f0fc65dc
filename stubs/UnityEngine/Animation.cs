// Stand-in for the Unity 4 engine (UnityEngine): animation clips, states and their playback over game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public int layer;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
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
		private WrapMode mode;
		private List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public WrapMode wrapMode
		{
			get { return mode; }
			set
			{
				mode = value;
				foreach (AnimationState state in states)
					state.wrapMode = value;
			}
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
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
			state.wrapMode = mode != WrapMode.Default ? mode : clip.wrapMode;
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

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in states)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
					StopState(other);
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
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

		public void Rewind()
		{
			foreach (AnimationState state in states)
				state.time = 0f;
		}

		public void Sample()
		{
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
