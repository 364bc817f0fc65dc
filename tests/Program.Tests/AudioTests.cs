/*
 * Checks the audio facade against the sources it places under the Main Camera. The tests cover
 * music fade-in, crossfade and fade-out, and volume limits that persist through PlayerPrefs. They
 * also cover the mute fade of the listener, one-shot and pooled sound effects, and sounds
 * triggered from components. Time only moves on through Engine.Run, so each fade is checked at
 * chosen moments.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Sources are named children of the Main Camera that Brain builds. Reading the AudioSource
	/// from that child's object gives what the facade set.
	/// </summary>
	static AudioSource Source(string name)
	{
		return GameObject.Find("Main Camera").transform.Find(name).GetComponent<AudioSource>();
	}

	static AudioClip Clip(string name)
	{
		var clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	[Fact]
	public void MusicFadesInThenFadesOutIntoTheNextTrack()
	{
		Brain.Start();
		var audio = Facades<AudioFacade>.Instance;
		var music = Source("MusicSource");

		// A new track starts silent and should reach musicVolume (to 3 places) within a second.
		Assert.True(audio.playNewMusicClip("mu_intro", true));
		Assert.Equal("mu_intro", music.clip.name);
		Assert.Equal(0f, music.volume);
		Engine.Run(1f);
		Assert.Equal(audio.musicVolume, music.volume, 3);

		var next = Clip("mu_next");
		// The old track keeps playing at first. After a second the new clip has taken over at full
		// music volume.
		audio.playNewMusicClip(next, false, 0.5f, 0f, true);
		Assert.Equal("mu_intro", music.clip.name);
		Engine.Run(1f);
		Assert.Same(next, music.clip);
		Assert.True(music.isPlaying);
		Assert.Equal(audio.musicVolume, music.volume, 3);

		bool faded = false;
		// A half-second fade is still playing at 0.25 s. By 1 s in total it has stopped and run
		// its callback.
		audio.fadeOutMusic(0.5f, () => faded = true);
		Engine.Run(0.25f);
		Assert.True(music.isPlaying);
		Engine.Run(0.75f);
		Assert.True(faded);
		Assert.False(music.isPlaying);

		faded = false;
		// A zero-length fade runs its callback at once, with no step in between.
		audio.fadeOutMusic(0f, () => faded = true);
		Assert.True(faded);
	}

	[Fact]
	public void VolumesAreClampedKeptInPlayerPrefsAndReadBackOnStart()
	{
		Brain.Start();
		// 1.5 is stored as 1, so the setter clamps anything above 1.
		Facades<AudioFacade>.Instance.musicVolume = 1.5f;
		Facades<AudioFacade>.Instance.sfxVolume = 0.25f;
		float music = PlayerPrefs.GetFloat("MusicVolume", -1f);
		float sfx = PlayerPrefs.GetFloat("SFXVolume", -1f);
		Assert.Equal(1f, music);

		// The prefs are written again after Reset, so the read-back does not rely on Reset keeping
		// them.
		Engine.Reset();
		PlayerPrefs.SetFloat("MusicVolume", music);
		PlayerPrefs.SetFloat("SFXVolume", sfx);
		Brain.Load();
		// A stored music volume of 1 reads back as MUSIC_MASTER_MODIFIER, so loading scales it.
		// The sfx volume of 0.25 comes back unchanged.
		Assert.Equal(AudioFacade.MUSIC_MASTER_MODIFIER, Facades<AudioFacade>.Instance.musicVolume, 3);
		Assert.Equal(0.25f, Facades<AudioFacade>.Instance.sfxVolume, 3);
	}

	[Fact]
	public void MuteFadesTheListenerOutAndBackIn()
	{
		Brain.Start();
		Facades<AudioFacade>.Instance.isMute = true;
		// The extra 0.25 s is margin past the fade time. The listener should then be fully silent,
		// and fully loud again after unmuting.
		Engine.Run(AudioFacade.MUTE_FADE_TIME + 0.25f);
		Assert.Equal(0f, AudioListener.volume);

		Facades<AudioFacade>.Instance.isMute = false;
		Engine.Run(AudioFacade.MUTE_FADE_TIME + 0.25f);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void SfxPlayOnTheListenerSourceAndCycleThroughThePool()
	{
		Brain.Start();
		var audio = Facades<AudioFacade>.Instance;
		var clip = Clip("hud_pick_up");
		var sfx = new[] { new AudioAndVolume { soundEffect = clip, volumeRatio = 0.5f } };

		audio.playSFX(sfx);
		// A plain SFX call plays its clip once as a one-shot on the listener's SFXSource.
		Assert.Equal(new[] { clip }, Source("SFXSource").oneShots);

		// Six pooled plays at x = 0..5 wrap round the pool: the last two land on sfxPool00 and
		// sfxPool01. The clip plays there at sfxVolume times its 0.5 ratio.
		for (int i = 0; i < 6; i++)
			audio.playSFXFromPool(sfx, new Vector3(i, 0f, 0f));
		Assert.Equal(4f, Source("sfxPool00").transform.position.x);
		Assert.Equal(5f, Source("sfxPool01").transform.position.x);
		Assert.Same(clip, Source("sfxPool01").clip);
		Assert.True(Source("sfxPool01").isPlaying);
		Assert.Equal(audio.sfxVolume * 0.5f, Source("sfxPool01").volume, 3);
	}

	[Fact]
	public void UISoundsAndStartSoundsPlayThroughTheFacade()
	{
		Brain.Start();
		var clip = Clip("hud_pick_up");
		// The object is inactive while its components are added, so audioClips is already set when
		// it becomes active.
		var ui = new GameObject("GUISounds");
		ui.SetActive(false);
		ui.AddComponent<AudioSource>();
		ui.AddComponent<GUISounds>().audioClips = new[] { clip };
		ui.SetActive(true);
		var starter = new GameObject("starter");
		starter.AddComponent<AudioSource>();
		starter.AddComponent<PlaySoundOnStart>().sound = new AudioAndVolume { soundEffect = clip };

		// The step is what lets the starter play its sound. The UI sound is requested directly by
		// name, and both end up as one-shots on their own sources.
		Engine.Step();
		GUISounds.Instance.PlaySound("hud_pick_up");

		Assert.Equal(new[] { clip }, ui.audio.oneShots);
		Assert.Equal(new[] { clip }, starter.audio.oneShots);
	}
}
