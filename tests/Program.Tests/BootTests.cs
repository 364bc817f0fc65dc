using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// <summary>
	/// Counts OnLevelLoaded messages, which reach it by name through the load-complete signal.
	/// </summary>
	private class LoadListener : MonoBehaviour
	{
		public int loads;

		void OnLevelLoaded()
		{
			loads++;
		}
	}

	[Fact]
	public void CopyrightScreenStepsThroughLogosStartsMusicAndFollowsLoadComplete()
	{
		Brain.Start();
		new GameObject("LoadingBar").AddComponent<LoadingBarGUITexture>();
		new GameObject("SceneMusic").AddComponent<SceneMusicStarter>();
		GameObject screenObject = new GameObject("CopyrightScreen");
		screenObject.AddComponent<GUIEd_Screen>().dockName = "CopyrightScreen";
		ScreenManagerCopyrightScreen screen = screenObject.AddComponent<ScreenManagerCopyrightScreen>();

		List<string> stages = new List<string>();
		// The loop ends when the screen object is destroyed and compares equal to null, or after
		// 30 s of game time so the test cannot hang.
		while (screen != null && Time.time < 30f)
		{
			Engine.Step();
			// Each entry pairs the stage with whether asset loading is paused. Only changes are
			// kept, so the list reads as a run of transitions.
			string stage = screen.currentStage + (DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING ? " paused" : " loading");
			// The screen is checked again because the step just taken may have destroyed it.
			if (screen != null && (stages.Count == 0 || stages[stages.Count - 1] != stage))
				stages.Add(stage);
		}

		// Loading is paused in every fade and runs while each logo shows and while waiting for the
		// load.
		Assert.Equal(new string[] { "LEGO_FADE_IN paused", "LEGO_SHOWING loading", "LEGO_FADE_OUT paused",
			"MIREVEX_FADE_IN paused", "MIREVEX_SHOWING loading", "MIREVEX_FADE_OUT paused",
			"LEGOID_FADE_IN paused", "LEGOID_SHOWING loading", "LEGOID_FADE_OUT paused", "WAITING_FOR_LOAD loading" }, stages);
		AudioSource music = GameObject.Find("MusicSource").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("mu_intro", music.clip.name);
		Assert.Equal("Boot", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("IntroMenu").active);
		Assert.Null(Facades<GUILayoutFacade>.Instance.GetDock("CopyrightScreen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WhenLoadingOutlastsTheLogosTheLoadingBarShowsUntilLoadingFinishes()
	{
		Brain.Start();
		LoadingBarGUITexture loadingBar = new GameObject("LoadingBar").AddComponent<LoadingBarGUITexture>();
		GameObject screenObject = new GameObject("CopyrightScreen");
		screenObject.AddComponent<GUIEd_Screen>().dockName = "CopyrightScreen";
		ScreenManagerCopyrightScreen screen = screenObject.AddComponent<ScreenManagerCopyrightScreen>();
		while (screen.currentStage != CopyrightDisplayStage.LEGOID_FADE_OUT)
			Engine.Step();
		// Queuing 50 extra group loads while the last logo fades out makes loading take longer
		// than the logos.
		for (int i = 0; i < 50; i++)
			DeepThoughtBehaviour.Instance.loadResourceGroup("WebScreens", null);

		while (screen.currentStage != CopyrightDisplayStage.WAITING_FOR_LOAD)
			Engine.Step();
		// Half a second into the wait the bar is visible and the screen is still waiting. A second
		// later loading is done and the bar has been destroyed.
		Engine.Run(0.5f);
		Assert.True(loadingBar.visible);
		Assert.Equal(CopyrightDisplayStage.WAITING_FOR_LOAD, screen.currentStage);
		Engine.Run(1f);

		Assert.True(loadingBar == null);
		Assert.Equal("Boot", Facades<FlowFacade>.Instance.PreviousLocation);
	}

	[Fact]
	public void SceneLoaderLoadsItsLevelOnSignalAndTheNewSceneHidesTheSpinner()
	{
		// Only the engine is reset; this test needs no DeepThought setup.
		Engine.Reset();
		// Loading Level_City builds a LoadingScreenClearer, which is expected to hide the spinner.
		Application.RegisterScene("Level_City", () => new GameObject("Clearer").AddComponent<LoadingScreenClearer>());
		GameObject loaderObject = new GameObject("SceneLoader");
		// Kept across the level load, so that loader, listener and spinner are still there to be
		// checked afterwards.
		Object.DontDestroyOnLoad(loaderObject);
		SceneLoader loader = loaderObject.AddComponent<SceneLoader>();
		LoadListener listener = loaderObject.AddComponent<LoadListener>();
		GUIObject spinner = Neuron.generate("<uiobj name=\"Spinner\" texturepack=\"spin01,spin02\" active=\"false\"/>") as GUIObject;
		loader.loadingSpinner = new GUIEd_Object(spinner);
		loader.levelName = "Level_City";
		loader.onLoadComplete = new SignalSender();
		// A single receiver sends OnLevelLoaded back to the loader's own object, where
		// LoadListener counts it.
		loader.onLoadComplete.receivers = new ReceiverItem[] { new ReceiverItem() };
		loader.onLoadComplete.receivers[0].receiver = loaderObject;
		loader.onLoadComplete.receivers[0].action = "OnLevelLoaded";

		// The spinner shows as soon as the signal arrives. Half a second later the level is
		// loaded, the spinner is hidden and the callback has run exactly once.
		loaderObject.SendMessage("OnSignal");
		Assert.True(spinner.active);
		Engine.Run(0.5f);

		Assert.Equal("Level_City", Application.loadedLevelName);
		Assert.False(spinner.active);
		Assert.Equal(1, listener.loads);
		Assert.Empty(Engine.Errors);
	}
}
