/*
 * Waits each frame until both the flow and audio facades exist, then removes a named leftover
 * object carrying an AudioListener, keeping its AudioSource playback time, and asks the audio
 * facade to play the configured clip, or the "mu_intro" resource when none is set, from that time.
 * It retries every frame until the facade reports success.
 */
using UnityEngine;

public class SceneMusicStarter : MonoBehaviour {

	public string replaceSource;			// a listner will be destroyed with this name
	public AudioClip replaceMusic;
	AudioClip musicToUse;
	float previousMusicTime;
	bool hasStartedMusic;

	// Use this for initialization
	void Awake () {
		Debug.Log ("Scene music starting...");
		hasStartedMusic = false;
		musicToUse = replaceMusic;
	}

	void replaceMusicSource()
	{
		if(replaceSource == null || replaceSource == string.Empty) return;

		var replacedObject = GameObject.Find(replaceSource);
		if(replacedObject == null) return;

		var listener = replacedObject.GetComponent<AudioListener>();
		if(listener == null) return;

		var source = replacedObject.GetComponent<AudioSource>();
		if(source != null) previousMusicTime = source.time;

		// The listener is removed at once, while Destroy on the object is deferred to the end of
		// the frame, so the facade's listener search later in this same Update cannot pick up the
		// old listener.
		DestroyImmediate(listener);
		Destroy(replacedObject);

		replaceSource = null;
		Debug.Log ("Old splash listener destroyed!");
	}
	
	// Update is called once per frame
	void Update () {
		if(hasStartedMusic || Facades<FlowFacade>.Instance == null || Facades<AudioFacade>.Instance == null) return;

		replaceMusicSource();

		if(musicToUse == null)
			hasStartedMusic = Facades<AudioFacade>.Instance.playNewMusicClip("mu_intro", false, 0.0f, previousMusicTime);
		else
			hasStartedMusic = Facades<AudioFacade>.Instance.playNewMusicClip(musicToUse, false, 0.0f, previousMusicTime);

		if(hasStartedMusic) Debug.Log("Scene music started [" + (musicToUse == null ? "mu_intro" : musicToUse.name) + "]");
		else Debug.Log("Failed to start scene music [" + (musicToUse == null ? "mu_intro" : musicToUse.name) + "]");
	}
}
