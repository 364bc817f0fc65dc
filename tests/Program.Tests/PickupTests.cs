/*
 * Tests the pickups that PickupManager places around the player. xUnit runs the constructor once
 * per test. It starts the brain and installs a fresh PickupManager, a player at the origin, a
 * player-relative entry with spawn points at x = 5, -5 and 50, and a wave manager with no waves.
 * Each test registers one pickup prefab and initialises the wave manager. Collect then steps once
 * so a pickup is placed, moves the player onto it, and steps again so its trigger fires.
 */
using UnityEngine;
using Xunit;

public class PickupTests
{
	private PlayerController player;

	public PickupTests()
	{
		Brain.Start();
		PickupManager.Instance = new PickupManager();
		player = CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero);
		player.gameObject.AddComponent<CharacterController>();
		PlayerRelativeEntryPoint entry = new GameObject("entry").AddComponent<PlayerRelativeEntryPoint>();
		// Only points between 2 and 20 units from the player qualify, which rules out x = 50. The
		// tests therefore expect a placement with |x| of 5.
		entry.minDistanceFromPlayer = 2f;
		entry.maxDistanceFromPlayer = 20f;
		entry.spawnPoints = new SpawnPoint[] { Point(5f), Point(-5f), Point(50f) };
		EnemyWaveManager manager = new GameObject("waves").AddComponent<EnemyWaveManager>();
		manager.waves = new Wave[0];
	}

	private static SpawnPoint Point(float x)
	{
		SpawnPoint point = new SpawnPoint();
		point.spawnTransform = new GameObject("point").transform;
		point.spawnTransform.position = new Vector3(x, 0f, 0f);
		return point;
	}

	private static T Prefab<T>(string name) where T : MonoBehaviour
	{
		GameObject prefab = new GameObject(name);
		// The trigger collider lets the player collect the pickup by overlapping it.
		prefab.AddComponent<BoxCollider>().isTrigger = true;
		T pickup = prefab.AddComponent<T>();
		Resources.Register(name, prefab);
		return pickup;
	}

	private GameObject Collect<T>() where T : MonoBehaviour
	{
		Engine.Step();
		GameObject placed = (Object.FindObjectOfType(typeof(T)) as T).gameObject;
		player.transform.position = placed.transform.position;
		Engine.Step();
		return placed;
	}

	[Fact]
	public void PickupIsPlacedCollectedForItsItemAndCurrencyAndTheNextIsPlaced()
	{
		Prefab<ItemPickup>("ItemPickup");
		Engine.Step();
		EnemyWaveManager.Instance.initialise();

		GameObject first = Collect<ItemPickup>();

		Assert.Equal(5f, Mathf.Abs(first.transform.position.x));
		Assert.False(first.activeSelf);
		Assert.NotEqual(PickupManager.NO_ITEM_STORED, PickupManager.Instance.getCurrentItemName());
		Assert.Equal(5, Facades<PlayerDataFacade>.Instance.getCurrency());
		ItemPickup next = Object.FindObjectOfType(typeof(ItemPickup)) as ItemPickup;
		// The next pickup goes to the other qualifying point, at the opposite x.
		Assert.Equal(-first.transform.position.x, next.transform.position.x);
	}

	[Fact]
	public void StoredSpecialEffectPickupIsUsedOnThePlayer()
	{
		Prefab<SpecialEffectPickup>("SpeedPickup").specialEffect = new SpecialEffect { specialType = ESpecialType.SPEED_BOOST };
		new GameObject("AllyManager").AddComponent<AllyManager>().allies = new System.Collections.Generic.List<AllyDefinition>();
		Engine.Step();
		EnemyWaveManager.Instance.initialise();

		Collect<SpecialEffectPickup>();
		Assert.Equal("SpeedPickup", PickupManager.Instance.getCurrentItemName());
		// This pickup pays 3 currency and is stored rather than applied.
		Assert.Equal(3, Facades<PlayerDataFacade>.Instance.getCurrency());

		PickupManager.Instance.useStoredItem(player.gameObject);
		Engine.Step();
		// Using it applies the speed boost, read back as a speed decimal of 0.8, and empties the
		// stored slot.
		Assert.Equal(0.8f, player.armourEffects.speedDecimal, 3);
		Assert.Equal(PickupManager.NO_ITEM_STORED, PickupManager.Instance.getCurrentItemName());
	}
}
