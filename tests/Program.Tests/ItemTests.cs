/*
 * Checks expendable items on a freshly started profile: the cap on how many can be owned, and what
 * using the grenade, turret, airstrike and team-assemble items does in the scene. Hero builds the
 * profile and returns the PlayerController of the player that PlayerDataFacade.getPlayer places at
 * the origin with no rotation.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
	private static PlayerController Hero()
	{
		ProfileScene.Start();
		return Facades<PlayerDataFacade>.Instance.getPlayer(Vector3.zero, Quaternion.identity).GetComponent<PlayerController>();
	}

	[Fact]
	public void ItemsAreGainedUpToTheirCap()
	{
		ProfileScene.Start();
		ExpendableItemFacade items = Facades<ExpendableItemFacade>.Instance;

		items.gainItem("Grenade");
		items.gainItem("Grenade");
		// Granting the bonus items twice still leaves 7 items, and the Grenade count stays at 1
		// after two gainItem calls.
		items.addBounusExpendableItems();
		items.addBounusExpendableItems();

		Assert.Equal(1, items.getItems().Find(item => item.GetName() == "Grenade").numberOwned);
		Assert.Equal(7, items.getItems().Count);
	}

	[Fact]
	public void GrenadeIsThrownAtTheAimTarget()
	{
		PlayerController hero = Hero();
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 5f));
		target.init();

		Facades<ExpendableItemFacade>.Instance.UseItem("Grenade", hero, target.transform);
		Engine.Run(1f);

		// ProfileScene registers the Grenade with a ranged attack built with 20f, and the target
		// is expected to lose exactly 20 health.
		Assert.Equal(target.startingHealth - 20, target.currentHealth);
	}

	[Fact]
	public void TurretsArePlacedInFrontOfThePlayerAndTheRandomOneGetsAWeapon()
	{
		PlayerController hero = Hero();
		ExpendableItemFacade items = Facades<ExpendableItemFacade>.Instance;
		items.addBounusExpendableItems();

		items.UseItem("TurretGun", hero, null);
		items.UseItem("TurretBase", hero, null);

		// The hero stands at the origin facing +z, so the turret lands 2 units ahead of it.
		Assert.Equal(new Vector3(0f, 0f, 2f), GameObject.Find("TurretGun(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("TurretBase(Clone)").GetComponentInChildren<Weapon>());
	}

	[Fact]
	public void AirstrikeFiresItsVolleysThenClearsAway()
	{
		PlayerController hero = Hero();
		ExpendableItemFacade items = Facades<ExpendableItemFacade>.Instance;
		items.addBounusExpendableItems();

		items.UseItem("Strike", hero, null);
		GameObject strike = GameObject.Find("Strike(Clone)");
		Engine.Run(1.1f);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(Projectile)));
		// Projectiles exist after 1.1 seconds, and 4 seconds later the strike object has
		// deactivated.
		Engine.Run(4f);

		Assert.False(strike.active);
	}

	[Fact]
	public void TeamAssembleSpawnsEveryAllyNotAlreadyFighting()
	{
		PlayerController hero = Hero();
		// Furno is already spawned, so TeamAssemble should add only Breeze, which leaves exactly
		// two PlayerAlly objects.
		AllyManager.Instance.Spawn("Furno");

		Facades<ExpendableItemFacade>.Instance.UseItem("TeamAssemble", hero, null);

		Assert.True(AllyManager.Instance.GetAlly("Breeze").IsSpawned);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(PlayerAlly)).Length);
	}
}
