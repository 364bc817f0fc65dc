// Stand-in for the Unity 4 engine (UnityEngine): audio clips, sources that keep their playing state, and the listener.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;
		public bool playOnAwake = true;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public List<AudioClip> oneShots = new List<AudioClip>();
		private bool playing;
		private bool paused;

		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		public void Play()
		{
			playing = clip != null;
			paused = false;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			time = 0f;
		}

		public void Pause()
		{
			paused = playing;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			oneShots.Add(clip);
		}

		internal override void AfterClone()
		{
			oneShots = new List<AudioClip>();
		}

		internal static void Advance(float dt)
		{
			foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
			{
				if (!source.enabled || !source.isPlaying)
					continue;
				if (source.clip == null)
				{
					source.Stop();
					continue;
				}
				source.time += dt * source.pitch;
				if (source.time < source.clip.length)
					continue;
				if (source.loop && source.clip.length > 0f)
					source.time = Mathf.Repeat(source.time, source.clip.length);
				else
					source.Stop();
			}
		}
	}
}
