/*
 * Tests for the building (loading) screen. BuildingScene prepares a scene that this screen can
 * load from: persistent managers, stub prefabs registered as resources, weapons for allies and
 * weapon definitions, and a Level_City scene that creates a wave manager. It then wires a
 * SceneLoader so that finishing a load calls "OnLevelLoaded" on the screen. Each test sets the
 * screen up for a level load or a menu load, follows a flow link into it, runs the engine and
 * checks which docks end up active.
 */
using UnityEngine;
using Xunit;

public static class BuildingScene
{
	public static void Content()
	{
		// The profile scene must exist first, because the objects found by name below and the
		// AllyManager and ResourceLoader instances are used right after it.
		ProfileScene.Build();
		// These four objects are marked DontDestroyOnLoad so they survive the scene changes that
		// the building screen triggers.
		foreach (string name in new string[] { "ResourceLoader", "AllyManager", "EnemyManager", "HeroIndicator" })
			Object.DontDestroyOnLoad(GameObject.Find(name));
		ResourceLoader.Instance.hitFxPrefab = new GameObject("HitFx");
		// Both shadow resources are registered as objects carrying a ShadowFollow, so any
		// Resources.Load of these names returns a usable prefab.
		Resources.Register("Shadow", new GameObject("Shadow").AddComponent<ShadowFollow>().gameObject);
		Resources.Register("ShadowBrain", new GameObject("ShadowBrain").AddComponent<ShadowFollow>().gameObject);
		foreach (AllyDefinition ally in AllyManager.Instance.allies)
			ally.weapon = CombatScene.Ranged(CombatScene.Prefab<Projectile>("AllyShot"), ERangedAttackLocomotion.LINE, 5f);
		foreach (WeaponDefinition weapon in ResourceLoader.Instance.weaponDefinitions)
			weapon.rangedAttack = ((GameObject)Resources.Load(weapon.prefabLocation)).GetComponent<Weapon>().rangedAttack;
		// Loading Level_City creates a "Waves" EnemyWaveManager with a fresh "PlayerStart"
		// transform, which the first test reads through EnemyWaveManager.Instance.
		Application.RegisterScene("Level_City", () => new GameObject("Waves").AddComponent<EnemyWaveManager>().playerStart = new GameObject("PlayerStart").transform);
	}

	/// <summary>
	/// Builds the content and the building screen, then starts on the screen named by from, which
	/// becomes the screen the flow link leaves.
	/// </summary>
	public static void Build(string from)
	{
		Content();
		ScreenManagerBuildingScreen screen = ScreenScene.Add<ScreenManagerBuildingScreen>("BuildingScreen");
		screen.sceneLoader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
		// The load-complete signal gets one receiver: the screen's own GameObject with the action
		// "OnLevelLoaded". This is the screen's only hook for knowing that a load has finished.
		screen.sceneLoader.onLoadComplete = new SignalSender();
		screen.sceneLoader.onLoadComplete.receivers = new ReceiverItem[] { new ReceiverItem() };
		screen.sceneLoader.onLoadComplete.receivers[0].action = "OnLevelLoaded";
		screen.sceneLoader.onLoadComplete.receivers[0].receiver = screen.gameObject;
		// The screen, its loader and the fade-in screen all persist, because the load they drive
		// replaces the active scene.
		Object.DontDestroyOnLoad(screen);
		Object.DontDestroyOnLoad(screen.sceneLoader);
		Object.DontDestroyOnLoad(ScreenScene.Add<ScreenManagerFadeIn>("FadeIn"));
		Brain.Load();
		ScreenScene.Load("GameScreens");
		ScreenScene.At(from);
	}

}

public class BuildingScreenTests
{
	private static GUIObject Gui(string path)
	{
		// Looks up a GUI object by its path inside the BuildingScreen dock.
		return ScreenScene.Object("BuildingScreen", path);
	}

	[Fact]
	public void LevelLoadShowsAHintLoadsTheSceneThePrefabsAndTheGameScreensThenStartsTheLevel()
	{
		BuildingScene.Build("SidekickSelect");
		// Level name, load target and the hint flag are set before following the link, because the
		// screen reads them when it opens.
		Facades<GameFacade>.Instance.setLevelName("City");
		ScreenManagerBuildingScreen.setForLevelLoad("Level_City");
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;

		Facades<FlowFacade>.Instance.FollowLink("Play");
		Engine.Step();
		// After one step the hint label must hold resolved text: neither a single blank nor
		// anything with a '['.
		Assert.NotEqual(" ", Gui("NumberLabel").getText("textid"));
		Assert.DoesNotContain("[", Gui("NumberLabel").getText("textid"));
		// While loading, only the disabled continue button shows.
		Assert.True(Gui("ContinueButtonDisabled").active);
		Assert.False(Gui("ContinueButton").active);
		// Two seconds is enough for the registered Level_City scene to load and for the continue
		// button to swap in.
		Engine.Run(2f);

		Assert.Equal("Level_City", Application.loadedLevelName);
		Assert.True(Gui("ContinueButton").active);
		Assert.False(Gui("ContinueButtonDisabled").active);
		Assert.Equal(0, EnemyWaveManager.Instance.currentWaveIdx);
		// Return is pressed for one step and released on the next, giving one full key press.
		Input.SetKey(KeyCode.Return, true);
		Engine.Step();
		Input.SetKey(KeyCode.Return, false);
		Engine.Step();

		Assert.True(ScreenManagerHUD.DO_MOVE_HUD_IN);
		Assert.True(ScreenScene.Dock("HUD").active);
		Assert.False(ScreenScene.Dock("BuildingScreen").active);
		Assert.True(ScreenScene.Dock("FadeIn").active);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MenuLoadWithoutHintsClearsTheGameScreensLoadsTheMenuScreensAndOpensTheMenu()
	{
		BuildingScene.Build("LeadAway");
		ScreenManagerBuildingScreen.setForMenuLoad("Shop");
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = false;

		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
		Engine.Run(1f);

		// A menu load ends in the "Loading" level, with the LeadAway screen removed and the Shop
		// and WebOverlay docks present.
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Null(ScreenScene.Dock("LeadAwayScreen"));
		Assert.True(ScreenScene.Dock("Shop").active);
		Assert.NotNull(ScreenScene.Dock("WebOverlay"));
		Assert.False(ScreenScene.Dock("BuildingScreen").active);
		Assert.Empty(Engine.Errors);
	}
}
