/*
 * Plays one level end to end: loading through the building screen, moving the hero with the thumb
 * stick, shooting a grunt by tapping it, wave completion with experience and a level unlock, a
 * boss wave with its HUD, using a stored item, winning, and then losing with and without the
 * lead-away message. The helpers build enemy prefabs, waves that spawn one of each prefab through
 * a single entry point, single-finger touches that each advance one frame, and the screen point
 * for a world position. Level_City is registered as a callback that builds its wave manager,
 * player start, entry point, camera and HUD when the level loads.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	private static GameObject Foe(string name)
	{
		Enemy foe = CombatScene.MakeActor<Enemy>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		foe.name = name;
		// The base health of 20 is what the boss's single takeDamage(20) removes later.
		foe.baseHealth = 20;
		foe.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		CombatScene.Wear(foe, 0);
		Resources.Register(name, foe.gameObject);
		return foe.gameObject;
	}

	private static Wave Wave(WaveEntryPoint entry, params GameObject[] prefabs)
	{
		Wave wave = new Wave();
		wave.waveGroups = new WaveGroup[prefabs.Length];
		// One group per prefab, each spawning one enemy. A null prefab still gets its own group.
		for (int i = 0; i < prefabs.Length; i++)
		{
			wave.waveGroups[i] = new WaveGroup();
			wave.waveGroups[i].spawnPrefab = prefabs[i];
			wave.waveGroups[i].numToSpawn = 1;
			wave.waveGroups[i].potentialEntryPoints = new WaveEntryPoint[] { entry };
		}
		return wave;
	}

	private static void Touch(int finger, Vector2 position)
	{
		Touch touch = new Touch();
		touch.fingerId = finger;
		touch.position = position;
		Input.SetTouches(touch);
		Engine.Step();
	}

	private static Vector2 OnScreen(Vector3 point)
	{
		Transform camera = CameraFollowScript.Instance.transform;
		// Moves the point into camera space, then projects it with a 60-degree vertical field of
		// view (tan 30° per unit of depth) onto a 1024 by 768 screen. A point straight ahead maps
		// to the centre, (512, 384).
		Vector3 local = Quaternion.Inverse(camera.rotation) * (point - camera.position);
		float halfHeight = Mathf.Tan(30f * Mathf.Deg2Rad) * local.z;
		return new Vector2((local.x / (halfHeight * 1024f / 768f) + 1f) * 512f, (local.y / halfHeight + 1f) * 384f);
	}

	[Fact]
	public void LevelStartsWithHeroAndSidekickThenWavesBossItemsExperienceProgressWinAndDefeat()
	{
		BuildingScene.Build("SidekickSelect");
		GameObject heroPrefab = (GameObject)Resources.Load("Armours/Armour_05");
		heroPrefab.AddComponent<NavMeshAgent>();
		heroPrefab.AddComponent<BoxCollider>().center = Vector3.up;
		GameObject grunt = Foe("Grunt"), boss = Foe("Pyrox");
		Application.RegisterScene("Level_City", () =>
		{
			EnemyWaveManager manager = new GameObject("Waves").AddComponent<EnemyWaveManager>();
			manager.playerStart = new GameObject("PlayerStart").transform;
			manager.playerStart.position = new Vector3(1f, 0f, 1f);
			WaveEntryPoint entry = new GameObject("Entry").AddComponent<WaveEntryPoint>();
			entry.transform.position = new Vector3(7f, 0f, 7f);
			entry.spawnPoints = new SpawnPoint[] { new SpawnPoint() };
			entry.spawnPoints[0].spawnTransform = entry.transform;
			// Five waves, where the fourth has a null second group.
			manager.waves = new Wave[] { Wave(entry, grunt), Wave(entry, grunt), Wave(entry, grunt), Wave(entry, grunt, null), Wave(entry, boss) };
			new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<CameraFollowScript>();
			ScreenScene.Add<ScreenManagerHUD>("HUD");
		});
		Application.RegisterScene("Loading", () => ScreenScene.Add<ScreenManagerIntroMenu>("IntroMenu"));
		GameFacade game = Facades<GameFacade>.Instance;
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		for (int wave = 1; wave <= 5; wave++)
			Facades<StatisticsFacade>.Instance.modifyStat("Stadium", "wave0" + wave, 1f);
		game.setLevelName("City");
		game.setWaveNumber(4);
		GameFacade.IS_DEMO_MODE = true;
		ScreenManagerBuildingScreen.setForLevelLoad("Level_City");
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;

		Facades<FlowFacade>.Instance.FollowLink("Play");
		Engine.Run(2f);
		PlayerController hero = PlayerController.Instance;
		Assert.Equal(new Vector3(1f, 0f, 1f), hero.transform.position);
		Assert.NotNull(hero.transform.Find("HeroIndicator(Clone)"));
		Assert.True(AllyManager.Instance.getAllyInstance().activeInHierarchy);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));

		// Return is held for one frame. The stick is then dragged from (150, 150) to (250, 250)
		// and held there for 50 frames, which turns the hero to 45 degrees and walks it about 4
		// units from the start.
		Input.SetKey(KeyCode.Return, true);
		Engine.Step();
		Input.SetKey(KeyCode.Return, false);
		Touch(1, new Vector2(150f, 150f));
		for (int frame = 0; frame < 50; frame++)
			Touch(1, new Vector2(250f, 250f));
		Input.SetTouches();
		Assert.Equal(0.7071f, hero.transform.forward.x, 3);
		Assert.Equal(0.7071f, hero.transform.forward.z, 3);
		Assert.InRange(Vector3.Distance(new Vector3(1f, 0f, 1f), hero.transform.position), 3.9f, 4.1f);
		Actor foe = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Actor>();
		Assert.Equal("Grunt(Clone)", foe.name);
		Assert.True(Facades<LevelSettingsFacade>.Instance.getIsLevelLocked("Spaceport", player.getGameProgressDecimal()));

		// Finger 2 taps the foe's aim point on screen each frame, for at most 100 frames, until
		// the foe is gone.
		for (int frame = 0; frame < 100 && foe.gameObject.activeInHierarchy; frame++)
			Touch(2, OnScreen(foe.aimTargetTransform.position));
		Input.SetTouches();
		Assert.False(foe.gameObject.activeInHierarchy);
		// The kill gives 100 core XP. A second later the wave number goes from 4 to 5, City
		// progress reads 4 and Spaceport unlocks.
		Assert.Equal(100, player.coreXP);
		Engine.Run(1f);
		Assert.Equal(5, game.currentWaveNumber);
		Assert.Equal(4f, player.getLevelProgress("City"));
		Assert.False(Facades<LevelSettingsFacade>.Instance.getIsLevelLocked("Spaceport", player.getGameProgressDecimal()));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));

		Engine.Run(2f);
		Assert.Equal("Pyrox", ScreenScene.Object("HUD", "BossSplat/BossNameLabel").getText("textid"));
		Engine.Run(5f);
		Assert.True(ScreenScene.Object("HUD", "BossHUD").active);
		// A press in the HUD uses the stored TurretGun, which spawns its clone.
		PickupManager.Instance.setItemStored("TurretGun");
		ScreenScene.Press(950f, 700f);
		Assert.NotNull(GameObject.Find("TurretGun(Clone)"));

		// The 20 damage equals the base health given by Foe, which ends the last wave and opens
		// the lead-away screen.
		GameObject.Find("Pyrox(Clone)").GetComponent<Actor>().takeDamage(20);
		Engine.Run(3f);
		Assert.True(ScreenScene.Dock("LeadAwayScreen").active);
		Assert.False(EnemyWaveManager.Instance.isActive);
		Facades<FlowFacade>.Instance.FollowLink("EndOfWave");
		Engine.Run(1f);
		Assert.True(ScreenScene.Dock("IntroMenu").active);

		// Runs once with 0 and once with 2 losses already counted.
		for (int lossesBefore = 0; lossesBefore <= 2; lossesBefore += 2)
		{
			while (!ScreenManagerLeadAwayScreen.gameEnded(false)) { } // the repeat-death hint clears the session's lose streak
			for (int loss = 0; loss < lossesBefore; loss++)
				ScreenManagerLeadAwayScreen.gameEnded(false);
			ScreenScene.Press(500f, 630f);
			Facades<FlowFacade>.Instance.FollowLink("Play");
			Engine.Run(2f);
			Input.SetKey(KeyCode.Return, true);
			Engine.Step();
			Input.SetKey(KeyCode.Return, false);
			Engine.Step();
			Assert.True(EnemyWaveManager.Instance.isActive);
			// With two earlier losses, this death brings up the lead-away screen. With none, play
			// goes straight on, so EndOfWave is followed only in the first case.
			PlayerController.Instance.takeDamage(int.MaxValue);
			Assert.Equal(lossesBefore > 0, ScreenScene.Dock("LeadAwayScreen").active);
			Engine.Step();
			if (lossesBefore > 0)
				Facades<FlowFacade>.Instance.FollowLink("EndOfWave");
			Engine.Run(1f);
			Assert.True(ScreenScene.Dock("IntroMenu").active);
		}
		GameFacade.IS_DEMO_MODE = false;
		Assert.Empty(Engine.Errors);
	}
}
