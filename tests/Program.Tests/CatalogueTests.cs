/*
 * Tests for the armour and weapon catalogues served by ArmourFacade, WeaponFacade and
 * PlayerDataFacade. They use scenes from ProfileScene: Build followed by Brain.Load when a pack
 * flag must be off during loading, or Start for a ready profile. The tests check name lists with
 * and without filtering, lookups, ownership counts, picks of unowned items, and spawning the hero
 * in the equipped armour.
 */
using UnityEngine;
using Xunit;

public class CatalogueTests
{
	[Fact]
	public void ArmoursAreSortedAndFilteredByEnabledAndPurchasedPacks()
	{
		ProfileScene.Build();
		// The pack flag is false only while Brain.Load runs and is set back to true right after,
		// because it is static and other tests share it.
		GameFacade.DO_ENABLE_PACK_ONE_ARMOURS = false;
		Brain.Load();
		GameFacade.DO_ENABLE_PACK_ONE_ARMOURS = true;
		ArmourFacade armours = Facades<ArmourFacade>.Instance;

		Assert.Equal(new[] { "Armour_05", "Armour_07", "Armour_19", "Armour_30" }, armours.getArmourNames(false));
		// Passing true drops Armour_30, leaving three of the four names.
		Assert.Equal(new[] { "Armour_05", "Armour_07", "Armour_19" }, armours.getArmourNames(true));
		Assert.Null(armours.GetArmour("Armour_22"));
	}

	[Fact]
	public void OwnedArmoursAreReportedAndARandomUnownedOneIsPicked()
	{
		ProfileScene.Start();
		ArmourFacade armours = Facades<ArmourFacade>.Instance;
		Assert.Equal(1, armours.getNumArmoursOwned());
		// With one armour owned, the unfiltered pick is Armour_19 and the filtered pick is
		// Armour_30.
		Assert.Equal("Armour_19", armours.getNameOfArmourNotOwned(false));
		Assert.Equal("Armour_30", armours.getNameOfArmourNotOwned(true));

		armours.GetArmour("Armour_19").IsOwned = true;

		Assert.Equal(2, armours.getNumArmoursOwned());
		// Once Armour_19 is owned, the unfiltered pick has nothing left and returns an empty
		// string.
		Assert.Equal(string.Empty, armours.getNameOfArmourNotOwned(false));
	}

	[Fact]
	public void HeroIsSpawnedWearingTheEquippedArmourWithItsWeapon()
	{
		ProfileScene.Start();

		GameObject hero = Facades<PlayerDataFacade>.Instance.getPlayer(new Vector3(1f, 0f, 2f), Quaternion.identity);

		// The spawned hero is a clone of the equipped Armour_05 prefab, placed at the position
		// that was passed in.
		Assert.Equal("Armour_05(Clone)", hero.name);
		Assert.Equal(new Vector3(1f, 0f, 2f), hero.transform.position);
		Assert.Same(hero.GetComponent<PlayerController>(), PlayerController.Instance);
		Assert.True(PlayerController.Instance.heroIndicator.active);
		Assert.NotNull(hero.GetComponentInChildren<Weapon>());
	}

	[Fact]
	public void WeaponsAreFilteredByPackLookedUpOwnedAndPicked()
	{
		ProfileScene.Build();
		GameFacade.DO_ENABLE_PACK_TWO_WEAPONS = false;
		Brain.Load();
		GameFacade.DO_ENABLE_PACK_TWO_WEAPONS = true;
		WeaponFacade weapons = Facades<WeaponFacade>.Instance;

		Assert.Equal(new[] { "Weapon_01", "Weapon_02", "Weapon_27" }, weapons.getWeaponNames(false));
		Assert.Equal(new[] { "Weapon_01", "Weapon_02" }, weapons.getWeaponNames(true));
		// Weapons can be looked up by number as well as by name.
		Assert.Equal("Weapon_27", weapons.GetWeapon(27).weaponName);
		Assert.Equal("Weapon_99", weapons.getNameOfRandomNoveltyWeapon());
		Assert.Equal("Weapon_02", weapons.getNameOfWeaponNotOwned(false));

		// Setting IsAvailible counts the weapon as owned, which leaves no unowned weapon in the
		// unfiltered set.
		weapons.GetWeapon("Weapon_02").IsAvailible = true;

		Assert.Equal(2, weapons.getNumWeaponsOwned());
		Assert.Equal(string.Empty, weapons.getNameOfWeaponNotOwned(false));
	}
}
