// Stand-in for the Unity 4 engine (UnityEngine): audio clips, sources that keep their playing state, and the listener.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Linear = 1 }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float time;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public List<AudioClip> oneShots = new List<AudioClip>();
		private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = clip != null;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			// Only records the clip: nothing plays and volumeScale is ignored, whereas Unity plays
			// the clip alongside whatever is already playing.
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
				source.time += dt;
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
