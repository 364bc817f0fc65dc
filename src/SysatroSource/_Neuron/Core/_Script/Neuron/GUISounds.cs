/*
 * Persistent singleton: the first instance survives scene loads and later duplicates destroy
 * themselves. It indexes inspector clips by name and plays them through the audio facade on its
 * own AudioSource, caching a full-volume AudioAndVolume wrapper for each requested name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUISounds : MonoBehaviour {
    public AudioClip[]              audioClips;
    public static GUISounds         Instance;
    private Dictionary<string, AudioClip>     _clipLookup;
    private Dictionary<string, AudioAndVolume>     _avLookup;

    private void Awake() {
        if (Instance == null) {
            DontDestroyOnLoad(gameObject);
            Instance        = this;
            _clipLookup     = new Dictionary<string, AudioClip>();
            int nClips      = audioClips.Length;
            for (int i = 0; i < nClips; ++i) {
                // With duplicate clip names, the later array entry wins.
                _clipLookup[audioClips[i].name] = audioClips[i];
            }
        } else {
            Destroy(gameObject);
        }
    }

    public static void ClearInstance() {
    }

    public void PlaySound(string clipName) {

        if (_avLookup == null) {
            _avLookup = new Dictionary<string, AudioAndVolume>();
        }

        // Unknown names are cached too, with a null clip taken from GetAudioClip.
        if (!_avLookup.ContainsKey(clipName)) {
            AudioAndVolume av   = new AudioAndVolume();
            av.soundEffect      = GetAudioClip(clipName);
            av.volumeRatio      = 1.0f;
            _avLookup[clipName] = av;
        }
		
		Facades<AudioFacade>.Instance.playSFX(_avLookup[clipName], GetAudioSource());
    }
    public AudioClip GetAudioClip(string clipName) {
        if (_clipLookup.ContainsKey(clipName)) {
            return _clipLookup[clipName];
        }
        return null;
    }
    public AudioSource GetAudioSource() {
        return this.audio;
    }
}
