/*
 * Tests enemy waves. The constructor starts the brain and registers an Enemy actor as the spawn
 * prefab. Entry builds an entry point with spawn points at the given positions, Wave builds groups
 * of that prefab with the given sizes, and Manager activates an EnemyWaveManager. The tests cover
 * start delays and wave progression, the live enemy cap, and player-relative spawn rings.
 */
using UnityEngine;
using Xunit;

public class WaveTests
{
	private GameObject enemy;

	public WaveTests()
	{
		Brain.Start();
		enemy = CombatScene.MakeActor<Actor>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero).gameObject;
		Resources.Register("Enemy", enemy);
	}

	private static T Entry<T>(params Vector3[] points) where T : WaveEntryPoint
	{
		T entry = new GameObject("entry").AddComponent<T>();
		entry.spawnPoints = new SpawnPoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			entry.spawnPoints[i] = new SpawnPoint();
			entry.spawnPoints[i].spawnTransform = new GameObject("point").transform;
			entry.spawnPoints[i].spawnTransform.position = points[i];
		}
		return entry;
	}

	private Wave Wave(float delay, WaveEntryPoint entry, params int[] groupSizes)
	{
		Wave wave = new Wave();
		wave.waveStartDelay = delay;
		wave.waveGroups = new WaveGroup[groupSizes.Length];
		for (int i = 0; i < groupSizes.Length; i++)
		{
			wave.waveGroups[i] = new WaveGroup();
			wave.waveGroups[i].spawnPrefab = enemy;
			wave.waveGroups[i].numToSpawn = groupSizes[i];
			wave.waveGroups[i].potentialEntryPoints = new WaveEntryPoint[] { entry };
		}
		return wave;
	}

	private static EnemyWaveManager Manager(params Wave[] waves)
	{
		EnemyWaveManager manager = new GameObject("waves").AddComponent<EnemyWaveManager>();
		manager.waves = waves;
		manager.isActive = true;
		return manager;
	}

	private static GameObject[] Enemies()
	{
		return GameObject.FindGameObjectsWithTag("Enemy");
	}

	private static void KillAll()
	{
		foreach (GameObject live in Enemies())
		{
			// Damage of int.MaxValue kills each live enemy outright.
			live.GetComponent<Actor>().takeDamage(int.MaxValue);
		}
	}

	[Fact]
	public void WaveSpawnsAtItsEntryPointOnTimeEndsWhenAllAreDeadAndTheNextBegins()
	{
		WaveEntryPoint entry = Entry<WaveEntryPoint>(new Vector3(5f, 0f, 0f), new Vector3(-5f, 0f, 0f));
		EnemyWaveManager manager = Manager(Wave(1f, entry, 2), Wave(0f, entry, 1));

		// With a 1 second start delay nothing spawns by 0.9 seconds, and both enemies exist by 1.1
		// seconds, one of them at (-5, 0, 0).
		Engine.Run(0.9f);
		Assert.Empty(Enemies());
		Engine.Run(0.2f);
		Assert.Equal(2, Enemies().Length);
		Assert.Contains(Enemies(), e => e.transform.position == new Vector3(-5f, 0f, 0f));

		KillAll();
		// After everything dies, the manager is still on wave 0 a second later. By 2.2 seconds it
		// is on wave 1, which spawns its single enemy.
		Engine.Run(1f);
		Assert.Equal(0, manager.currentWaveIdx);
		Engine.Run(1.2f);
		Assert.Equal(1, manager.currentWaveIdx);
		Assert.Single(Enemies());
	}

	[Fact]
	public void LiveEnemiesStayUnderTheCap()
	{
		Vector3[] points = new Vector3[10];
		for (int i = 0; i < points.Length; i++)
		{
			// Makes ten spawn points at x = 0, 2, …, 18.
			points[i] = new Vector3(i * 2f, 0f, 0f);
		}
		EnemyWaveManager manager = Manager(Wave(0f, Entry<WaveEntryPoint>(points), 10, 10));

		Engine.Run(1f);
		// The first group of 10 is out within a second, and the wave has moved on to group 1.
		Assert.Equal(10, Enemies().Length);
		Assert.Equal(1, manager.waves[0].currentGroupIdx);

		for (int i = 0; i < 7; i++)
		{
			Enemies()[0].GetComponent<Actor>().takeDamage(int.MaxValue);
		}
		Engine.Run(3f);
		// After seven kills and three seconds, the second group tops the count up only as far as
		// MAX_ENEMY_CAP.
		Assert.Equal(WaveManager.MAX_ENEMY_CAP, Enemies().Length);
	}

	[Fact]
	public void PlayerRelativeEntryPointSpawnsOnlyInsideItsRingAroundThePlayer()
	{
		CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero);
		// With the player at the origin the points lie 1, 5 and 50 units away. Only (0, 0, 5) is
		// inside the 2 to 20 ring, so both enemies must spawn there.
		PlayerRelativeEntryPoint entry = Entry<PlayerRelativeEntryPoint>(new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 5f), new Vector3(50f, 0f, 0f));
		entry.minDistanceFromPlayer = 2f;
		entry.maxDistanceFromPlayer = 20f;
		EnemyWaveManager manager = Manager(Wave(0f, entry, 2));

		Engine.Run(2f);

		Assert.Equal(2, Enemies().Length);
		Assert.All(Enemies(), e => Assert.Equal(new Vector3(0f, 0f, 5f), e.transform.position));
	}
}
