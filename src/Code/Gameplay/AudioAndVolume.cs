using UnityEngine;

//Contains a sound effect audio clip, and a volume ratio (0 = no sound -> 1 = Full sound) applied on top of the master volume
//Used for when in a random, or transitioning list of sounds, to specify the volume of the sound compared to master volume
[System.Serializable]
public class AudioAndVolume
{
	public AudioClip soundEffect;
	/// <summary>
	/// Defaults to 1, so entries left unset play at the full master volume.
	/// </summary>
	public float volumeRatio = 1.0f;
}
