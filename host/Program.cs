using System;
using UnityEngine;
using DeepThought;

public static class Host
{
	public const float RUN_SECONDS = 5.0f;

	/// <summary>
	/// Returns 0 once the report is printed. The report reads the root brain, its tick relays, the
	/// audio, game and player-data facades, and the TeamPlayer entry in the Achievements dock.
	/// </summary>
	public static int Main(string[] args)
	{
		BuildFirstScene();
		RunBoot();
		Engine.Run(RUN_SECONDS);

		// By this point the boot has run, so the facades read below are the ones registered during
		// that time.
		var root = Facades<DeepThoughtRoot>.Instance;
		Console.WriteLine("Host: ran " + RUN_SECONDS + "s of game time more, to " + Time.time.ToString("0.00") + "s, frame " + Time.frameCount);
		Console.WriteLine("Host: brain [" + root.getName() + "], load finished " + DeepThoughtBehaviour.IsLoadFinished);
		foreach(Neuron relay in root.GetTickRelayList())
			Console.WriteLine("Host: tick relay [" + relay.getName() + "]");
		var audio = Facades<AudioFacade>.Instance;
		Console.WriteLine("Host: AudioFacade " + (audio == null ? "missing" : "music volume " + audio.musicVolume + ", sfx volume " + audio.sfxVolume + ", mute " + audio.isMute + ", last tick " + AudioFacade.REAL_DELTA_TIME + "s"));
		Console.WriteLine("Host: GameFacade " + (Facades<GameFacade>.Instance == null ? "missing" : "registered"));
		var player = Facades<PlayerDataFacade>.Instance;
		// The nested getNeuron paths walk the GUI tree: Achievements dock, then the TeamPlayer
		// entry, then its progress text and completed icon children.
		var teamPlayer = Facades<GUILayoutFacade>.Instance.GetDock("Achievements").getNeuron("TeamPlayer");
		Console.WriteLine("Host: profile ally " + player.currentAllyName + ", armour " + player.currentArmour + ", weapons " + player.currentWeaponOne + "/" + player.currentWeaponTwo + ", achievement list TeamPlayer "
			+ teamPlayer.getNeuron("AchievementProgress/textid").Text + " " + teamPlayer.getNeuron("CompletedIcon/image").Text);
		return 0;
	}

	/// <summary>
	/// The camera is tagged MainCamera so that lookups by that tag find it. The ResourceLoader gets
	/// one armour and one weapon, both owned by default. The AllyManager gets one definition per
	/// season-one ally name, with every other field left at its default.
	/// </summary>
	public static void BuildFirstScene()
	{
		var mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();

		var resourceLoader = new GameObject("ResourceLoader").AddComponent<ResourceLoader>();
		resourceLoader.armourDefinitions = new ArmourDefinition[] { new ArmourDefinition() };
		resourceLoader.armourDefinitions[0].armourName = "Armour_05";
		resourceLoader.armourDefinitions[0].armourCategory = "default";
		resourceLoader.armourDefinitions[0].startingAvalibility = StartingAvalibilty.OWNED_BY_DEFAULT;
		resourceLoader.weaponDefinitions = new WeaponDefinition[] { new WeaponDefinition() };
		resourceLoader.weaponDefinitions[0].weaponName = "Weapon_01";
		resourceLoader.weaponDefinitions[0].weaponCategoryName = "default";
		resourceLoader.weaponDefinitions[0].startingAvalibility = StartingAvalibilty.OWNED_BY_DEFAULT;
		var allyManager = new GameObject("AllyManager").AddComponent<AllyManager>();
		// ConvertAll makes one AllyDefinition per name, so the list holds Breeze and Furno in that
		// order.
		allyManager.allies = AllyManager.SEASON_ONE_ALLIES.ConvertAll(name => new AllyDefinition { allyName = name });
		new GameObject("DeepThought").AddComponent<DeepThoughtBehaviour>();

		var loadingBar = new GameObject("LoadingBar").AddComponent<LoadingBarGUITexture>();
		loadingBar.initialWidth = 1024;
		loadingBar.initialHeight = 768;
		new GameObject("SceneMusic").AddComponent<SceneMusicStarter>();
		AddScreen<ScreenManagerCopyrightScreen>("CopyrightScreen");
		BuildMenuScreens();
	}

	/// <summary>
	/// The SidekickSelect object gets a CameraTether child holding a Camera, and five position
	/// children in the order zero to four.
	/// </summary>
	public static void BuildMenuScreens()
	{
		AddScreen<ScreenManagerIntroMenu>("IntroMenu");
		var sidekickSelect = new GameObject("SidekickSelect").AddComponent<SidekickSelect>();
		var cameraTether = new GameObject("CameraTether");
		cameraTether.transform.parent = sidekickSelect.transform;
		new GameObject("Camera").AddComponent<Camera>().transform.parent = cameraTether.transform;
		foreach(string position in new string[]{ "PositionZero", "PositionOne", "PositionTwo", "PositionThree", "PositionFour" })
			new GameObject(position).transform.parent = sidekickSelect.transform;
		// The shadow prefab is a live scene object carrying ShadowFollow, assigned to the sidekick
		// screen.
		AddScreen<ScreenManagerSideKickSelect>("SidekickSelect").shadowPrefab = new GameObject("Shadow").AddComponent<ShadowFollow>().gameObject;
		AddScreen<ScreenManagerSavingScreen>("SavingScreen");
		AddScreen<ScreenManagerIncentivePopUp>("IncentivePopUp");
		AddScreen<ScreenManagerUpgradeScreen>("UpgradeScreen");
		// These objects are passed to DontDestroyOnLoad so they are kept when a new scene is
		// loaded.
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("AchievementNotification").AddComponent<AchievementNotification>());
		UnityEngine.Object.DontDestroyOnLoad(AddScreen<ScreenManagerQuestionPopUp>("QuestionPopUp"));
		UnityEngine.Object.DontDestroyOnLoad(AddScreen<ScreenManagerFadeIn>("FadeIn"));
		var buildingScreen = AddScreen<ScreenManagerBuildingScreen>("BuildingScreen");
		buildingScreen.sceneLoader = buildingScreen.gameObject.AddComponent<SceneLoader>();
		// The scene loader's completion signal gets one receiver, which sends the action
		// "OnLevelLoaded" to the building screen's own GameObject.
		buildingScreen.sceneLoader.onLoadComplete = new SignalSender();
		buildingScreen.sceneLoader.onLoadComplete.receivers = new ReceiverItem[]{ new ReceiverItem() };
		buildingScreen.sceneLoader.onLoadComplete.receivers[0].action = "OnLevelLoaded";
		buildingScreen.sceneLoader.onLoadComplete.receivers[0].receiver = buildingScreen.gameObject;
		UnityEngine.Object.DontDestroyOnLoad(buildingScreen);
	}

	/// <summary>
	/// Creates a GameObject named after the dock and adds a GUIEd_Screen with that dockName, so the
	/// GUIEd_Screen is already on the object when the manager component T is added. Returns the new
	/// T.
	/// </summary>
	private static T AddScreen<T>(string dockName) where T : ScreenManagerBase
	{
		var screen = new GameObject(dockName);
		screen.AddComponent<GUIEd_Screen>().dockName = dockName;
		return screen.AddComponent<T>();
	}

	public static void RunBoot()
	{
		var screen = (ScreenManagerCopyrightScreen)UnityEngine.Object.FindObjectOfType(typeof(ScreenManagerCopyrightScreen));
		var loadingBar = (LoadingBarGUITexture)UnityEngine.Object.FindObjectOfType(typeof(LoadingBarGUITexture));
		string shown = null;
		while(screen != null && Time.time < 60.0f){
			var state = screen.currentStage + ", asset loading " + (DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING ? "paused" : "running") + ", loading bar " + (loadingBar != null && loadingBar.visible ? "shown" : "hidden");
			// A line is printed only when the stage, asset-loading or loading-bar state changes.
			// The assignment inside the call records the state just printed.
			if(state != shown)
				Console.WriteLine("Host: " + Time.time.ToString("0.00") + "s copyright screen " + (shown = state));
			Engine.Step();
		}
		var flow = Facades<FlowFacade>.Instance;
		Console.WriteLine("Host: copyright screen done at " + Time.time.ToString("0.00") + "s, flow left [" + flow.PreviousLocation + "], IntroMenu dock active " + Facades<GUILayoutFacade>.Instance.GetDock("IntroMenu").active);
	}
}
