/*
 * On Start, plays the configured sound through the audio facade on this object's AudioSource.
 */
using UnityEngine;

public class PlaySoundOnStart : MonoBehaviour {
    public AudioAndVolume sound;
    private void Start() {
		Facades<AudioFacade>.Instance.playSFX(sound, this.audio);
    }
}
