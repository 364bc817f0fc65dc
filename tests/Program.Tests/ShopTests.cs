/*
 * Drives the shop views. Build prepares a profile in which every armour has a player-model prefab
 * and an HD display prefab, and every weapon has an HD prefab path. It then creates an
 * ArmourViewManager with three rows of positions. The tests cover the armour and weapon carousels,
 * the firing range that shoots the chosen weapon at a target the claw brings in, and TestFire
 * cycling weapons with an arrow key.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	private static Transform[] Row(GameObject parent, float z)
	{
		// Makes three positions two units apart, at x = 0, 2 and 4 on the given z, all parented to
		// the shop object.
		Transform[] row = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			row[i] = new GameObject("Position" + i).transform;
			row[i].parent = parent.transform;
			row[i].position = new Vector3(i * 2f, 0f, z);
		}
		return row;
	}

	private static GameObject Hero(GameObject hero, string name)
	{
		hero.name = name;
		Transform part = hero.transform;
		// Builds, or reuses where a child already exists, a chain of nested transforms named after
		// the path segments. The deepest one, rightWrist, is where the firing range test looks for
		// the held weapon.
		foreach (string partName in "root/waist/middleSpine/rightArm/rightElbow/rightWrist".Split('/'))
		{
			Transform child = part.Find(partName) ?? new GameObject(partName).transform;
			child.parent = part;
			part = child;
		}
		return hero;
	}

	public static ArmourViewManager Build()
	{
		ProfileScene.Build();
		foreach (ArmourDefinition armour in ResourceLoader.Instance.armourDefinitions)
		{
			armour.hdArmourName = armour.armourName + "_HD";
			armour.defenseProperties = new DefenseProperties();
			armour.defenseProperties.specialResistances = new SpecialEffect[0];
			armour.hdPrefabLocation = "Armours/" + armour.hdArmourName;
			// The plain prefab is a full player actor carrying the bone chain and the armour's
			// name. The HD prefab is an empty object with the chain, named with the _HD suffix.
			Resources.Register(armour.prefabLocation, Hero(CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero).gameObject, armour.armourName));
			Resources.Register(armour.hdPrefabLocation, Hero(new GameObject(), armour.hdArmourName));
		}
		foreach (WeaponDefinition weapon in ResourceLoader.Instance.weaponDefinitions)
		{
			weapon.hdPrefabLocation = "Weapons/HD" + weapon.weaponName;
		}
		GameObject shop = new GameObject("Shop");
		ArmourViewManager view = shop.AddComponent<ArmourViewManager>();
		view.shadowPrefab = new GameObject("Shadow");
		view.shadowPrefab.AddComponent<ShadowFollow>();
		view.armourPositions = Row(shop, 0f);
		view.weaponOnePositions = Row(shop, 3f);
		view.weaponTwoPositions = Row(shop, 6f);
		// Brain.Load and the first step run only after all prefab locations have been set.
		Brain.Load();
		Engine.Step();
		return view;
	}

	[Fact]
	public void CarouselShowsArmoursAndWeaponsMovesAndReportsTheSelectionAndItsAvailability()
	{
		ArmourViewManager view = Build();
		view.refreshArmours();
		Engine.Run(0.5f);

		Assert.Equal("Armour_05", view.CurrentArmourName);
		Assert.Equal("Weapon_01", view.CurrentWeaponName);
		// While Armour_05 is current, the HD clone of Armour_30 sits at the first position.
		Assert.Equal(view.armourPositions[0].position, GameObject.Find("Armour_30_HD(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("WeaponHolder-Weapon_27(Clone)"));
		view.moveArmourRight();
		// One move right makes Armour_07 current and puts its HD clone at the middle position;
		// Armour_30's clone is gone.
		Engine.Run(0.6f);
		Assert.Equal("Armour_07", view.CurrentArmourName);
		Assert.True(view.IsCurrentArmourAvalible);
		Assert.Equal(view.armourPositions[1].position, GameObject.Find("Armour_07_HD(Clone)").transform.position);
		Assert.Null(GameObject.Find("Armour_30_HD(Clone)"));
		// Two more moves without waiting show up at once in CurrentArmourName.
		view.moveArmourRight();
		view.moveArmourRight();
		Assert.Equal("Armour_22", view.CurrentArmourName);
		Assert.False(view.IsCurrentArmourAvalible);
		view.moveWeaponRight();
		Assert.Equal("Weapon_30", view.CurrentWeaponName);
		Assert.False(view.IsCurrentWeaponAvalible);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FiringRangeShootsTheChosenWeaponAtTheTargetTheClawBringsIn()
	{
		ArmourViewManager view = Build();
		view.refreshArmours();
		GameObject range = new GameObject("FiringRange");
		TestFireManager firingRange = range.AddComponent<TestFireManager>();
		firingRange.claw = new GameObject("Claw");
		firingRange.testFireCamera = range.AddComponent<Camera>();
		firingRange.clawInPosition = new GameObject("ClawIn").transform;
		firingRange.clawOutPosition = new GameObject("ClawOut").transform;
		firingRange.clawOutPosition.position = new Vector3(5f, 10f, 5f);
		firingRange.shooterPosition = new GameObject("Shooter").transform;
		firingRange.targetPosition = new GameObject("Target").transform;
		firingRange.targetPosition.position = new Vector3(0f, 0f, 5f);
		Actor target = CombatScene.Target(new Vector3(100f, 0f, 100f));
		target.tag = "DestructableItem";
		target.baseHealth = 1000;
		firingRange.destructableItemPrefabs = new GameObject[] { target.gameObject };
		Engine.Step();

		ScreenScene.Add<ScreenManagerShop>("Shop");
		ScreenScene.Load("MenuScreens");
		ScreenScene.Dock("Shop").active = true;
		// Within 1.6 seconds the claw has placed a clone of the target actor, found as
		// Enemy(Clone), at targetPosition. Two seconds later its health is below the 1000 it
		// started with.
		Engine.Run(1.6f);
		Actor item = GameObject.Find("Enemy(Clone)").GetComponent<Actor>();
		Assert.Equal(firingRange.targetPosition.position, item.transform.position);
		Engine.Run(2f);

		Assert.True(item.currentHealth < 1000);
		Transform hand = GameObject.Find("Armour_05(Clone)").transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
		Assert.NotNull(hand.Find("Weapon_01(Clone)"));
		// The press lands at y = 238 after the flip. It should replace the Weapon_01 clone in the
		// armour's wrist with the view's current weapon.
		ScreenScene.Press(630f, 530f);
		Engine.Run(0.5f);
		Assert.Null(hand.Find("Weapon_01(Clone)"));
		Assert.NotNull(hand.Find(view.CurrentWeaponName + "(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TestFireCyclesTheWeaponsAndShootsTheChosenOneAtItsTarget()
	{
		ProfileScene.Build();
		Resources.Register("Weapon_01", Resources.Load("Weapons/Weapon_01"));
		Resources.Register("Weapon_02", Resources.Load("Weapons/Weapon_02"));
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 5f));
		TestFire testFire = new GameObject("TestFire").AddComponent<TestFire>();
		testFire.handToAttachGunTo = testFire.transform;
		testFire.targets = new GameObject[] { target.gameObject };
		testFire.target = target.transform;
		testFire.firingTargetTags = new string[] { "Enemy" };
		Engine.Step();
		// Assert.True on a GameObject uses Unity's implicit bool conversion, which is false when
		// no object is found. Weapon_02 is expected in hand after the first step. An UpArrow press
		// should switch to Weapon_01, which then damages the target.
		Assert.True(GameObject.Find("Weapon_02(Clone)"));

		Input.SetKey(KeyCode.UpArrow, true);
		Engine.Step();
		Input.SetKey(KeyCode.UpArrow, false);
		Engine.Run(2f);

		Assert.False(GameObject.Find("Weapon_02(Clone)"));
		Assert.True(GameObject.Find("Weapon_01(Clone)"));
		Assert.True(target.currentHealth < target.startingHealth);
		Assert.Empty(Engine.Errors);
	}
}
