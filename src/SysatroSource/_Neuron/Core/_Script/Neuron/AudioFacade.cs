/*
 * Central audio node. On its initialise message it registers as the shared AudioFacade, loads
 * volume and mute properties with saved PlayerPrefs volumes taking priority, finds the scene's
 * AudioListener, attaches child AudioSources for music, shared SFX and a five-slot positional
 * pool, and adds a tick relay so update runs each tick. update fades the global listener volume
 * toward the mute state and steps music fades; a finished fade-out starts any queued clip and then
 * runs any stored callback. Public methods start music, fade it out, and play SFX.
 */
using UnityEngine;
using System;
using DeepThought;

public class AudioFacade : Neuron
{
	#region Public Consts
	/// <summary>
	/// Stored music volume is scaled by this, so the default 0.5 gives a source volume of 0.2.
	/// </summary>
	public const float MUSIC_MASTER_MODIFIER = 0.4f;
	public const float SFX_MASTER_MODIFIER = 1.0f;
	/// <summary>
	/// Seconds for a full mute or unmute fade of the global listener volume.
	/// </summary>
	public const float MUTE_FADE_TIME = 0.75f;
	#endregion

	#region Private Consts
	private const string SFX_VOLUME_STRING = "SFXVolume";
	private const string MUSIC_VOLUME_STRING = "MusicVolume";
	private const string IS_MUTE_STRING = "IsMute";
	private const string SFX_SOURCE_STRING = "SFXSource";
	private const string MUSIC_SOURCE_STRING = "MusicSource";

	#endregion

	#region Private Members
	private Neuron musicVolumeNeuron;
	private Neuron sfxVolumeNeuron;
	private Neuron muteNeuron;
	private AudioListener audioListner;
	private AudioSource musicSource;
	private AudioSource sfxSource;
	/// <summary>
	/// Used round-robin by playSFXFromPool; the children are named sfxPool00 to sfxPool04.
	/// </summary>
	private AudioSource[] sfxSourcePool = new AudioSource[5];
	private Type audioListenerType = typeof(AudioListener);
	private int currentPoolPos;

	private AudioClip nextMusicClip;
	/// <summary>
	/// Seconds between ticks, measured with realtimeSinceStartup, so fades ignore Time.timeScale.
	/// </summary>
	public static float REAL_DELTA_TIME = 0;
	private float lastFrameTime;
	/// <summary>
	/// Multiplier from 0 to 1 on music volume while a fade runs.
	/// </summary>
	private float fadeRatio = 0.0f;
	private float fadeTime = 0.0f;
	/// <summary>
	/// Guards against creating a second relay if initialise arrives again.
	/// </summary>
	bool hasSetTickRelay;
	private bool doFadeInNext;
	bool doFadeOutMusic;
	bool doFadeInMusic;
	DeepThoughtBehaviour.ReturnFunction fadeOutMusicCallback;
	#endregion

	public AudioFacade (Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	#region Constructors & Overrides
	public override void onMessage( Neuron messageItem, Neuron resultItem )
	{
		base.onMessage (messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			intialise();
			break;
		case TICK_STRING:
			update();
			break;
		default:
			break;
		}
	}
	#endregion

	#region Private Methods
	private void intialise()
	{
		Facades<AudioFacade>.Register(this);
		//read saved properties
		musicVolumeNeuron = this.VerifyProperty(MUSIC_VOLUME_STRING, "0.5");
		sfxVolumeNeuron = this.VerifyProperty(SFX_VOLUME_STRING, "0.5");
		muteNeuron = this.VerifyProperty(IS_MUTE_STRING, "false");

		// -1 marks "never saved"; saved volumes are clamped to 0–1, so they can never equal it.
		var savedVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_STRING, -1.0f);
		if(savedVolume != -1.0f) musicVolumeNeuron.Number = savedVolume;

		savedVolume = PlayerPrefs.GetFloat(SFX_VOLUME_STRING, -1.0f);
		if(savedVolume != -1.0f) sfxVolumeNeuron.Number = savedVolume;

		Debug.Log ("AudioFacade: Initialised with music volume [" + musicVolumeNeuron.Number + "] and sfx volume [" + sfxVolumeNeuron.Number + "]");

		findMainAudioListener();

		if(!hasSetTickRelay){
			Neuron tickRelayList = Facades<DeepThoughtRoot>.Instance.GetTickRelayList();
			var relay = Extensions.CreateNode(string.Format("{0}_relay",getName()), "relay", tickRelayList, string.Empty) as Relay;
			relay.SetTarget(this);
			hasSetTickRelay = true;
		}
	}

	private void update()
	{
		REAL_DELTA_TIME = Time.realtimeSinceStartup - lastFrameTime;
		lastFrameTime = Time.realtimeSinceStartup;

		// update mute
		if(isMute && AudioListener.volume > 0.0f){
			// Example: at 60 ticks per second, delta ≈ 0.0167, so volume drops about 0.022 per
			// tick and reaches 0 in about 45 ticks.
			AudioListener.volume = Mathf.Clamp01(AudioListener.volume - REAL_DELTA_TIME / MUTE_FADE_TIME);
		}else if (!isMute && AudioListener.volume < 1.0f){
			AudioListener.volume = Mathf.Clamp01(AudioListener.volume + REAL_DELTA_TIME / MUTE_FADE_TIME);
		}

		//update music fade
		if(doFadeOutMusic || doFadeInMusic){
			//check music source still exists
			if(musicSource == null){
				doFadeOutMusic = false;
				doFadeInMusic = false;
			}else{
				// Example: fadeTime 0.5 with a 0.1 s delta moves the ratio by 0.2 per tick, upward
				// when fading in and downward otherwise.
				fadeRatio = Mathf.Clamp01(fadeRatio + REAL_DELTA_TIME / fadeTime * (doFadeInMusic ? 1 : -1));

				musicSource.volume = musicVolume * fadeRatio;

				// When a fade-out completes, the source is stopped and cleared, then any queued
				// clip starts from time 0 with the stored fade-in choice and the same fadeTime,
				// and the callback runs last.
				if(doFadeOutMusic && fadeRatio <= 0.0f){
					doFadeOutMusic = false;
					musicSource.Stop();
					musicSource.clip = null;
					if(nextMusicClip != null){
						playNewMusicClip(nextMusicClip, doFadeInNext, fadeTime, 0.0f, false);
						nextMusicClip = null;
					}
					if(fadeOutMusicCallback != null){
						fadeOutMusicCallback();
						fadeOutMusicCallback = null;
					}
				}else if(doFadeInMusic && fadeRatio >= 1.0f){
					doFadeInMusic = false;
				}
			}
		}
	}

	private bool findMainAudioListener()
	{
		// Unity's null check also treats a destroyed listener as null, so a fresh search follows a
		// scene change.
		if(audioListner != null)
			return true;

		audioListner = FindObjectOfType(audioListenerType) as AudioListener;
		if(audioListner == null)
			return false;

		// Sources live as named children of the listener and are created if missing; only the
		// music source loops.
		getSourceChild(audioListner.transform, out musicSource, MUSIC_SOURCE_STRING);
		musicSource.loop = true;
		getSourceChild(audioListner.transform, out sfxSource, SFX_SOURCE_STRING);

		for (int i = 0; i < sfxSourcePool.Length; i++) {
			// Pool sources use linear rolloff, so they are full volume up to 10 units away and
			// silent beyond 20.
			getSourceChild(audioListner.transform, out sfxSourcePool[i], "sfxPool" + i.ToString("D2"));
			sfxSourcePool[i].rolloffMode = AudioRolloffMode.Linear;
			sfxSourcePool[i].minDistance = 10.0f;
			sfxSourcePool[i].maxDistance = 20.0f;
		}
		return audioListner != null;
	}

	private void getSourceChild(Transform parent, out AudioSource source,string name)
	{
		// Reuses a child with this name and adds an AudioSource if it lacks one; a new child sits
		// at the parent origin with a small random negative z offset.
		var child = parent.Find(name);
		if(child == null){
			child = new GameObject().transform;
			child.parent = parent;
			child.localRotation = Quaternion.identity;
			child.localPosition = new Vector3(0.0f, 0.0f, -UnityEngine.Random.value * 0.01f);
			child.gameObject.name = name;
			source = child.gameObject.AddComponent<AudioSource>();
		}else{
			source = child.gameObject.GetComponent<AudioSource>();
			if(source == null)
				source = child.gameObject.AddComponent<AudioSource>();
		}
	}
	#endregion

	#region Public Interface
	public bool playNewMusicClip(string newResourcesMusicClipName, bool doFadeIn, float fadeTime = 0.5f, float playbackTime=0.0f, bool doFadeoutCurrent = false)
	{
		if(!findMainAudioListener()){
			Debug.Log ("AUDIO FACADE: Unable to find audio listner. Cannot play new music track [" + newResourcesMusicClipName + "].");
			return false;
		}

		// The check compares the playing clip's name with the requested string, so it skips the
		// load only when the two match exactly.
		if(musicSource.isPlaying && musicSource.clip.name == newResourcesMusicClipName){
			Debug.Log ("AUDIO FACADE: Already playing music track [" + newResourcesMusicClipName + "].");
			return true;
		}

		AudioClip musicClip = null;

		// In low-memory mode the "_LOW_QUALITY" variant is tried first, with the normal resource
		// as the fallback.
		if( GameFacade.IS_LOW_MEMORY_MODE )
		{
			musicClip = (AudioClip)Resources.Load(newResourcesMusicClipName+"_LOW_QUALITY");
		}

		if( musicClip == null )
		{
			musicClip = (AudioClip)Resources.Load(newResourcesMusicClipName);
		}

		if(musicClip == null){
			Debug.Log ("AUDIO FACADE: Unable to find new audio clip in resources. Cannot play new music track [" + newResourcesMusicClipName + "].");
			return false;
		}

		return playNewMusicClip(musicClip, doFadeIn, fadeTime, playbackTime, doFadeoutCurrent);
	}

	public bool playNewMusicClip(AudioClip newMusicClip, bool doFadeIn, float fadeTime = 0.5f, float playbackTime=0.0f, bool doFadeoutCurrent = false)
	{
		if(!findMainAudioListener()){
			Debug.Log ("AUDIO FACADE: Unable to find audio listner. Cannot play new music track [" + newMusicClip.name + "].");
			return false;
		}
		
		if(musicSource.isPlaying && musicSource.clip == newMusicClip){
			Debug.Log ("AUDIO FACADE: Already playing music track [" + newMusicClip.name + "].");
			return true;
		}
		
		// Only records the next clip and returns true; update starts it once the fade-out reaches
		// zero.
		if(musicSource.isPlaying && doFadeoutCurrent){
			doFadeOutMusic = true;
			doFadeInMusic = false;
			doFadeInNext = doFadeIn;
			nextMusicClip = newMusicClip;
			this.fadeTime = fadeTime;
			Debug.Log ("AUDIO FACADE: Fading out current track.");
			return true;
		}

		doFadeOutMusic = false;
		musicSource.Stop();
		musicSource.clip = newMusicClip;

		// Starts silent with ratio 0 so that update raises the volume over fadeTime.
		if(doFadeIn){
			this.fadeTime = fadeTime;
			musicSource.volume = 0.0f;
			fadeRatio = 0.0f;
			doFadeInMusic = true;
			Debug.Log ("AUDIO FACADE: Fading in new track.");
		}else{
			Debug.Log ("AUDIO FACADE: Playing new track.");
			musicSource.volume = musicVolume;
			fadeRatio = 1.0f;
		}
		musicSource.Play();
		// The time is set after Play so playback starts from playbackTime.
		musicSource.time = playbackTime;

		return true;
	}

	/// <summary>
	/// With a fadeTime of zero or less, the music stops and the callback runs synchronously.
	/// Otherwise update runs it when fadeRatio reaches zero, starting from the current ratio.
	/// </summary>
	public void fadeOutMusic(float fadeTime = 0.5f, DeepThoughtBehaviour.ReturnFunction returnFn = null)
	{
		fadeOutMusicCallback = returnFn;
		if(fadeTime <= 0.0f){
			musicSource.Stop();
			musicSource.clip = null;
			fadeOutMusicCallback = null;
			if(returnFn != null) returnFn();
			return;
		}
		
		this.fadeTime = fadeTime;
		doFadeOutMusic = true;
		doFadeInMusic = false;
	}

	public float musicVolume
	{
		// Example: a stored value of 1.0 returns 0.4.
		get{ return musicVolumeNeuron.Number * MUSIC_MASTER_MODIFIER;}
		set{
			Debug.Log ("AudioFacade: Music volume set to [" + value + "]");
			var clampedVolume = Mathf.Clamp01(value);
			musicVolumeNeuron.Number = clampedVolume;
			PlayerPrefs.SetFloat(MUSIC_VOLUME_STRING, clampedVolume);
			if(musicSource != null)
				musicSource.volume = doFadeOutMusic || doFadeInMusic ? musicVolume * fadeRatio : musicVolume;
		}
	}

	public float sfxVolume
	{
		get{ return sfxVolumeNeuron.Number * SFX_MASTER_MODIFIER;}
		set{
			var clampedVolume = Mathf.Clamp01(value);
			sfxVolumeNeuron.Number = clampedVolume;
			PlayerPrefs.SetFloat(SFX_VOLUME_STRING, clampedVolume);
			if(sfxSource != null)
				sfxSource.volume = clampedVolume;
		}
	}

	public bool isMute
	{
		// Only flips the flag; update fades AudioListener.volume toward 0 or 1 over
		// MUTE_FADE_TIME.
		get{ return muteNeuron.Boolean;}
		set{ muteNeuron.Boolean = value;}
	}

	public void playSFX(AudioAndVolume []possibleSFX, AudioSource source = null)
	{
		if(possibleSFX == null || possibleSFX.Length == 0) return;
		// The integer Random.Range excludes its maximum, so every entry can be picked with equal
		// odds.
		playSFX(possibleSFX[UnityEngine.Random.Range(0,possibleSFX.Length)], source);
	}

	public void playSFX(AudioAndVolume sfx, AudioSource source = null)
	{
		if(source == null){
			if(sfxSource == null){
				if(!findMainAudioListener()){
					if(Debug.isDebugBuild)
						Debug.LogWarning("AudioFacade: Unable to find any sfx sources. Cannot play sfx.");
					return;
				}
			}
			source = sfxSource;
		}

		// A disabled source is skipped silently; minDistance 5 is then forced on whichever source
		// plays.
		if(!source.enabled)
			return;

		source.minDistance = 5.0f;
		source.volume = sfxVolume * sfx.volumeRatio;
		source.PlayOneShot(sfx.soundEffect);
	}
	public void playSFXFromPool(AudioAndVolume []possibleSFX, Vector3 pos)
	{
		// The slot advances before use, so the first call uses slot 1 and slot 4 wraps to 0.
		currentPoolPos++;
		if(currentPoolPos >= sfxSourcePool.Length)
			currentPoolPos = 0;

		sfxSourcePool[currentPoolPos].transform.position = pos;

		// Not one-shot: assigning the clip and calling Play cuts off whatever that slot was
		// playing.
		playSFXNoMinDist(possibleSFX, sfxSourcePool[currentPoolPos], false);
	}
	public void playSFXNoMinDist(AudioAndVolume []possibleSFX, AudioSource source = null, bool oneShot=true)
	{
		if(possibleSFX == null || possibleSFX.Length == 0) return;
		playSFXNoMinDist(possibleSFX[UnityEngine.Random.Range(0,possibleSFX.Length)], source, oneShot);
	}
	/// <summary>
	/// Unlike playSFX, this leaves minDistance unchanged, skips the enabled check, and can play
	/// non-one-shot.
	/// </summary>
	public void playSFXNoMinDist(AudioAndVolume sfx, AudioSource source = null, bool oneShot=true)
	{
		if(source == null){
			if(sfxSource == null){
				if(!findMainAudioListener()){
					if(Debug.isDebugBuild)
						Debug.LogWarning("AudioFacade: Unable to find any sfx sources. Cannot play sfx.");
					return;
				}
			}
			source = sfxSource;
		}
		
		source.volume = sfxVolume * sfx.volumeRatio;
		if(oneShot)
			source.PlayOneShot(sfx.soundEffect);
		else{
			source.clip = sfx.soundEffect;
			source.Play();
		}
	}
	#endregion
}
