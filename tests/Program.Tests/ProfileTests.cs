/*
 * ProfileScene builds a test profile shared by several test classes. It resets the engine and
 * turns on the pack-one armour and pack-two weapon flags. It registers a ResourceLoader with five
 * armours, five weapons plus one novelty weapon, two allies, two enemy definitions, and prefabs
 * for the grenade, four turrets and the airstrike. Start runs Build and then Brain.Load, while
 * LeadAwayTests calls Build on its own and loads the brain later. ProfileTests checks currency and
 * its saved form, experience and ranks, how equipment is validated against ownership and unlocked
 * categories, and which categories are free and how incentives pay out.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public static class ProfileScene
{
	public static void Start()
	{
		Build();
		Brain.Load();
	}

	public static void Build()
	{
		// Resets the engine first, so each test builds its profile on an empty scene.
		Engine.Reset();
		GameFacade.DO_ENABLE_PACK_ONE_ARMOURS = GameFacade.DO_ENABLE_PACK_TWO_WEAPONS = true;
		ResourceLoader loader = new GameObject("ResourceLoader").AddComponent<ResourceLoader>();
		loader.heroIndicator = new GameObject("HeroIndicator");
		loader.heroIndicator.AddComponent<ShadowFollow>();
		// The hero prefab is registered under Armours/Armour_05, with a
		// middleSpine/rightArm/rightElbow/rightWrist chain added under its root/waist.
		GameObject hero = CombatScene.MakeActor<PlayerController>("Player", 8, Vector3.zero).gameObject;
		hero.name = "Armour_05";
		Transform part = hero.transform.Find("root/waist");
		foreach (string bone in new string[] { "middleSpine", "rightArm", "rightElbow", "rightWrist" })
		{
			Transform child = new GameObject(bone).transform;
			child.parent = part;
			part = child;
		}
		Resources.Register("Armours/Armour_05", hero);
		// Only Armour_05 and Weapon_01 are owned by default. All the others start unowned.
		loader.armourDefinitions = new ArmourDefinition[] { Armour("Armour_30", "armourPackTwo", 250), Armour("Armour_19", "default", 150),
			Armour("Armour_22", "armourPackOne", 60), Armour("Armour_07", "default", 50), Armour("Armour_05", "default", 0) };
		loader.armourDefinitions[4].startingAvalibility = StartingAvalibilty.OWNED_BY_DEFAULT;
		loader.weaponDefinitions = new WeaponDefinition[] { Weapon("Weapon_27", "weaponPackOne", 200), Weapon("Weapon_01", "default", 0),
			Weapon("Weapon_90", "allyWeapons", 100), Weapon("Weapon_30", "weaponPackTwo", 150), Weapon("Weapon_02", "default", 120) };
		loader.weaponDefinitions[1].startingAvalibility = StartingAvalibilty.OWNED_BY_DEFAULT;
		loader.noveltyWeaponDefinitions = new WeaponDefinition[] { Weapon("Weapon_99", "default", 0) };

		AllyManager allies = new GameObject("AllyManager").AddComponent<AllyManager>();
		allies.allies = new List<AllyDefinition> { Ally("Breeze", "Armour_07"), Ally("Furno", "Armour_19") };
		EnemyManager enemies = new GameObject("EnemyManager").AddComponent<EnemyManager>();
		enemies.enemies = new List<EnemyDefinition> { Enemy(1, 100f, 10f), Enemy(3, 300f, 30f) };

		Resources.Register("Grenade", Gun("Grenade", "GrenadeShell"));
		foreach (string turret in new string[] { "TurretGun", "TurretFire", "TurretMissile", "TurretBase" })
		{
			GameObject prefab = CombatScene.MakeActor<Actor>("Squadmate", 10, Vector3.zero).gameObject;
			prefab.name = turret;
			new GameObject("WeaponPosition").transform.parent = prefab.transform;
			Resources.Register(turret, prefab);
		}
		GameObject strike = Gun("Strike", "Missile");
		strike.AddComponent<ExpendableItem_StrikeMono>().floorTargetPrefab = new GameObject("FloorTarget");
		strike.GetComponent<ExpendableItem_StrikeMono>().airstrikeSound = new AudioAndVolume();
		Resources.Register("Strike", strike);
	}

	private static ArmourDefinition Armour(string name, string category, int price)
	{
		ArmourDefinition armour = new ArmourDefinition();
		armour.armourName = name;
		armour.armourCategory = category;
		// The number after the seven-character prefix, so "Armour_07" gives 7. It also becomes
		// speedValue, which the shop test reads.
		armour.armourIndexNumber = int.Parse(name.Substring(7));
		armour.CurrencyValue = price;
		armour.speedValue = armour.armourIndexNumber;
		armour.prefabLocation = "Armours/" + name;
		armour.startingAvalibility = StartingAvalibilty.NOT_OWNED_BY_DEFAULT;
		return armour;
	}

	private static WeaponDefinition Weapon(string name, string category, int price)
	{
		WeaponDefinition weapon = new WeaponDefinition();
		weapon.weaponName = name;
		weapon.weaponCategoryName = category;
		// "Weapon_" is also seven characters, so "Weapon_27" gives 27. Each definition registers a
		// matching gun prefab under "Weapons/" plus its name.
		weapon.number = int.Parse(name.Substring(7));
		weapon.currencyValue = price;
		weapon.prefabLocation = "Weapons/" + name;
		Resources.Register(weapon.prefabLocation, Gun(name, "Bullet"));
		return weapon;
	}

	private static GameObject Gun(string name, string projectile)
	{
		GameObject gun = new GameObject(name);
		Weapon weapon = gun.AddComponent<Weapon>();
		weapon.projectileSpawnpoint = new GameObject("spawn").transform;
		weapon.projectileSpawnpoint.parent = gun.transform;
		// Every gun fires the named projectile in a straight line with 20f as the ranged value,
		// and has an empty melee effect list.
		weapon.rangedAttack = CombatScene.Ranged(CombatScene.Prefab<Projectile>(projectile), ERangedAttackLocomotion.LINE, 20f);
		weapon.meleeAttack = new MeleeAttack();
		weapon.meleeAttack.specialEffects = new SpecialEffect[0];
		return gun;
	}

	private static AllyDefinition Ally(string name, string armour)
	{
		AllyDefinition ally = new AllyDefinition();
		ally.allyName = name;
		ally.allyArmourName = armour;
		ally.prefabLocation = "Allies/" + name;
		ally.hdAllyName = name + "_HD";
		ally.hdPrefabLocation = "Allies/" + ally.hdAllyName;
		GameObject hd = new GameObject(ally.hdAllyName);
		// The initializer parents the new root under the HD object and waist then goes under root,
		// giving hd/root/waist.
		new GameObject("waist").transform.parent = new GameObject("root") { transform = { parent = hd.transform } }.transform;
		Resources.Register(ally.hdPrefabLocation, hd);
		GameObject prefab = CombatScene.MakeActor<PlayerAlly>("Squadmate", 10, Vector3.zero).gameObject;
		prefab.AddComponent<NavMeshAgent>();
		prefab.AddComponent<BoxCollider>();
		Resources.Register(ally.prefabLocation, prefab);
		return ally;
	}

	private static EnemyDefinition Enemy(int difficulty, float health, float power)
	{
		EnemyDefinition enemy = new EnemyDefinition();
		enemy.difficultyLevel = difficulty;
		enemy.health = health;
		// Power rises in four linear tiers, so power 10 gives 10, 20, 30 and 40.
		enemy.powerLevels = new float[] { power, power * 2f, power * 3f, power * 4f };
		return enemy;
	}
}

public class ProfileTests
{
	[Fact]
	public void CurrencyChangesWithItsMultiplierAndIsSaved()
	{
		ProfileScene.Start();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;

		// From 0, +40 succeeds and -50 is refused because it would leave -10. With the multiplier
		// set, a final total of 40 fits only if the +5 is doubled to 10 and the -10 is taken as
		// is: 40 + 10 - 10 = 40.
		Assert.True(player.changeCurrency(40));
		Assert.False(player.changeCurrency(-50));
		player.setCurrencyMultiplier(2f);
		Assert.True(player.changeCurrency(5));
		Assert.True(player.changeCurrency(-10));

		Assert.Equal(40, player.getCurrency());
		// The saved earnings text holds value="40".
		Assert.Contains("value=\"40\"", PlayerPrefs.GetString("persistantData/earnings"));
	}

	[Fact]
	public void ExperienceRaisesLevelRankAndCoreStats()
	{
		ProfileScene.Start();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;

		// 150 XP crosses a level (true) and leaves a quarter of the next level done. 50 more stays
		// within that level. 150 more reaches level 2, rank CopperCadet and 10 core armour.
		Assert.True(player.gainExperience(150));
		Assert.Equal(0.25f, player.getProgressToNextExperienceLevelAsDecimal());
		Assert.False(player.gainExperience(50));
		Assert.Equal("AluminumRookie", player.getRankKeyForLevel(player.coreLevel));
		Assert.True(player.gainExperience(150));

		Assert.Equal(2, player.coreLevel);
		Assert.Equal("CopperCadet", player.getRankKeyForLevel(player.coreLevel));
		Assert.Equal(10, player.coreArmour);
	}

	[Fact]
	public void EquipmentIsKeptAndValidatedAgainstOwnershipAndPurchases()
	{
		ProfileScene.Start();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		// Setting an unowned armour changes the property, but the saved settings neuron keeps
		// Armour_05.
		player.currentArmour = "Armour_30";
		Assert.Equal("Armour_30", player.currentArmour);
		Assert.Equal("Armour_05", player.getNeuron("persistantData/settings/armour").Text);

		// Ownership and availability flags alone do not hold while their categories are locked.
		// Validation resets the armour to Armour_05, the weapon to Weapon_01, and the unknown ally
		// to Breeze, the first ally defined.
		Facades<ArmourFacade>.Instance.GetArmour("Armour_22").IsOwned = true;
		player.currentArmour = "Armour_22";
		Facades<WeaponFacade>.Instance.GetWeapon("Weapon_27").IsAvailible = true;
		player.currentWeaponOne = "Weapon_27";
		player.currentAllyName = "Nobody";
		player.validateWeaponsAndArmour();
		Assert.Equal("Armour_05", player.currentArmour);
		Assert.Equal("Weapon_01", player.currentWeaponOne);
		Assert.Equal("Breeze", player.currentAllyName);

		// Once armourPackOne is unlocked, Armour_22, still marked owned, passes validation.
		player.unlockArmourCategory("armourPackOne");
		player.currentArmour = "Armour_22";
		player.validateWeaponsAndArmour();
		Assert.Equal("Armour_22", player.currentArmour);
	}

	[Fact]
	public void OnlyFreeCategoriesAreOwnedUntilUnlockedAndIncentivesPayOnce()
	{
		ProfileScene.Start();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		// The free categories include the season-two ones, even though no definition here uses
		// them.
		Assert.Equal(new[] { "default", "seasonTwoArmour" }, player.getArmourCategories(true));
		Assert.Equal(new[] { "default", "seasonTwoWeapon" }, player.getWeaponCategories(true));
		Assert.Equal(new[] { "default" }, player.getLevelCategories(true));

		player.unlockLevelCategory("levelPackOne");
		// The second click on the same incentive pays nothing, so currency stays at 5, and the
		// purchase is saved.
		player.clickedIncentive("SidekickSelectInviteButton");
		player.clickedIncentive("SidekickSelectInviteButton");

		Assert.Equal(new[] { "default", "levelPackOne" }, player.getLevelCategories(true));
		Assert.Equal(5, player.getCurrency());
		Assert.Contains("SidekickSelectInviteButton", PlayerPrefs.GetString("persistantData/purchases"));
	}
}
