/*
 * Checks weapon behaviour on a reset engine. CombatScene supplies targets, projectile prefabs and
 * an armed player. Attack wraps a Bullet projectile in a ranged attack, WithSubs adds
 * sub-projectiles of one type, and Spawner makes a gun one unit above the origin for firing
 * through Weapon.FireRangedAttack directly. Targets start at 100 health, as the untouched ones
 * show. The tests cover locomotion types, blast radii, spread, cluster and chain sub-projectiles,
 * ping-pong ordering, range cut-off, melee reach, lazers and bolts.
 */
using UnityEngine;
using Xunit;

public class WeaponTests
{
	public WeaponTests()
	{
		Engine.Reset();
	}

	private static RangedAttack Attack(ERangedAttackLocomotion locomotion, float damage)
	{
		return CombatScene.Ranged(CombatScene.Prefab<Projectile>("Bullet"), locomotion, damage);
	}

	private static RangedAttack WithSubs(RangedAttack attack, ESubProjectileType type, int count, RangedAttack sub)
	{
		attack.subProjectileType = type;
		attack.numberOfSubProjectiles = count;
		attack.subProjectiles = new RangedAttack[] { sub };
		return attack;
	}

	private static ProjectileSpawner Spawner()
	{
		new GameObject("loader").AddComponent<ResourceLoader>();
		GameObject gun = new GameObject("gun");
		gun.transform.position = Vector3.up;
		ProjectileSpawner spawner = gun.AddComponent<ProjectileSpawner>();
		spawner.projectileSpawnpoint = gun.transform;
		return spawner;
	}

	[Theory]
	[InlineData(ERangedAttackLocomotion.LINE, 85)]
	[InlineData(ERangedAttackLocomotion.ARC, 70)]
	public void ArmedActorFiresProjectilesThatHitTheTarget(ERangedAttackLocomotion locomotion, int health)
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 6f));
		CombatScene.Armed(Attack(locomotion, 15f), Vector3.zero);

		// In 1.2 seconds a line shot is expected to land once (100 − 15 = 85) and an arc shot
		// twice (100 − 30 = 70).
		Engine.Run(1.2f);

		Assert.Equal(health, target.currentHealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HomingProjectileTurnsOntoATargetOffItsLine()
	{
		Actor target = CombatScene.Target(new Vector3(4f, 0f, 4f));
		RangedAttack attack = Attack(ERangedAttackLocomotion.HOMING, 15f);
		// The target at (4, 0, 4) stands 45 degrees to the side of straight ahead. The homing shot
		// is expected to reach it and hit once for 15.
		attack.doForceStreightShots = true;
		attack.degreesOrDistanceVariation = 5f;
		CombatScene.Armed(attack, Vector3.zero);

		Engine.Run(1.4f);

		Assert.Equal(85, target.currentHealth);
	}

	[Fact]
	public void ImpactDealsPrimaryAndSecondaryRadiusDamage()
	{
		Actor near = CombatScene.Target(new Vector3(0f, 0f, 6f));
		Actor far = CombatScene.Target(new Vector3(2.5f, 0f, 6f));
		Actor outside = CombatScene.Target(new Vector3(-6f, 0f, 6f));
		RangedAttack attack = Attack(ERangedAttackLocomotion.ARC, 30f);
		attack.secondaryDamage = 10f;
		attack.primaryDamageRadius = 1.5f;
		attack.secondaryDamageRadius = 4f;
		CombatScene.Armed(attack, Vector3.zero);

		Engine.Run(0.8f);

		// near, 6 ahead, takes the 30 primary damage. far is 2.5 to the side, outside 1.5 but
		// inside 4, so it takes the 10 secondary damage. outside is 6 to the side, beyond both
		// radii.
		Assert.Equal(new int[] { 70, 90, 100 }, new int[] { near.currentHealth, far.currentHealth, outside.currentHealth });
	}

	[Fact]
	public void SpreadFiresSubProjectilesEitherSideOfTheShot()
	{
		Actor ahead = CombatScene.Target(new Vector3(0f, 0f, 5f));
		// The side targets stand 7 units out along ±30 degrees, the spread angle set below. Each
		// should take one 5-damage sub-projectile, while the centre target takes the 10-damage
		// main shot.
		Actor right = CombatScene.Target(Quaternion.Euler(0f, 30f, 0f) * new Vector3(0f, 0f, 7f));
		Actor left = CombatScene.Target(Quaternion.Euler(0f, -30f, 0f) * new Vector3(0f, 0f, 7f));
		RangedAttack attack = WithSubs(Attack(ERangedAttackLocomotion.LINE, 10f), ESubProjectileType.SPREAD, 2, Attack(ERangedAttackLocomotion.LINE, 5f));
		attack.degreesOrDistanceVariation = 30f;
		CombatScene.Armed(attack, Vector3.zero);

		Engine.Run(1.2f);

		Assert.Equal(new int[] { 90, 95, 95 }, new int[] { ahead.currentHealth, right.currentHealth, left.currentHealth });
	}

	[Fact]
	public void ClusterBurstsIntoStraightLineSubProjectilesOnImpact()
	{
		Actor hit = CombatScene.Target(new Vector3(0f, 0f, 5f));
		Actor right = CombatScene.Target(new Vector3(4f, 0f, 4.1f));
		Actor left = CombatScene.Target(new Vector3(-4f, 0f, 4.1f));
		// The main shot hits at z = 5 and bursts into 4 straight-line sub-projectiles. The targets
		// at x = ±4 each take one 5-damage hit.
		CombatScene.Armed(WithSubs(Attack(ERangedAttackLocomotion.LINE, 10f), ESubProjectileType.CLUSTER, 4, Attack(ERangedAttackLocomotion.STRAIGHT_LINE, 5f)), Vector3.zero);

		Engine.Run(1.2f);

		Assert.Equal(new int[] { 95, 95 }, new int[] { right.currentHealth, left.currentHealth });
	}

	[Fact]
	public void ChainBoltJumpsToTheNextTargetInRangeOnly()
	{
		Actor hit = CombatScene.Target(new Vector3(0f, 0f, 5f));
		// next is about 3.6 units from the first hit (3 and 2 apart), inside the 5 unit link
		// range. farAway is about 11.4 units away, so it must keep 100.
		Actor next = CombatScene.Target(new Vector3(3f, 0f, 7f));
		Actor farAway = CombatScene.Target(new Vector3(-9f, 0f, 12f));
		GameObject bolt = CombatScene.Prefab<Bolt>("Bolt");
		RangedAttack link = CombatScene.Ranged(bolt, ERangedAttackLocomotion.LINE, 5f);
		link.range = 5f;
		CombatScene.Armed(WithSubs(CombatScene.Ranged(bolt, ERangedAttackLocomotion.LINE, 10f), ESubProjectileType.CHAIN, 1, link), Vector3.zero);

		Engine.Run(0.8f);

		Assert.Equal(new int[] { 90, 95, 100 }, new int[] { hit.currentHealth, next.currentHealth, farAway.currentHealth });
	}

	[Fact]
	public void PingPongOrderTurnsAroundOnEveryPass()
	{
		RangedAttack attack = WithSubs(Attack(ERangedAttackLocomotion.LINE, 1f), ESubProjectileType.SPREAD, 6, null);
		attack.subProjectiles = new RangedAttack[] { CombatScene.Ranged(CombatScene.Prefab<Projectile>("A"), ERangedAttackLocomotion.LINE, 1f), CombatScene.Ranged(CombatScene.Prefab<Projectile>("B"), ERangedAttackLocomotion.LINE, 1f) };
		attack.subprojectileOrder = ESubProjectileOrder.PING_PONG;
		attack.degreesOrDistanceVariation = 10f;

		Weapon.FireRangedAttack(Spawner(), attack, null, Vector3.forward);

		string order = "";
		// Projectiles are read by yaw: the left side outward, then the right side outward. The
		// first letter of each name must spell ABBAAB.
		foreach (float yaw in new float[] { -10f, -20f, -30f, 10f, 20f, 30f })
		{
			foreach (Projectile projectile in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (Mathf.Abs(Mathf.DeltaAngle(projectile.transform.eulerAngles.y, yaw)) < 1f)
				{
					order += projectile.name[0];
				}
			}
		}
		Assert.Equal("ABBAAB", order);
	}

	[Fact]
	public void HomingShotAtAPlaceHurtsTheActorInItsWayWithoutDestroyingIt()
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 5f));
		RangedAttack attack = Attack(ERangedAttackLocomotion.HOMING, 5f);
		attack.targetTags = new string[] { "Enemy" };
		Engine.Step();

		// The shot is aimed at the point (0, 1, 9), past the target at z = 5. The target in its
		// path loses 5 and must still exist.
		Weapon.FireRangedAttack(Spawner(), attack, null, new Vector3(0f, 1f, 9f));
		Engine.Run(1f);

		Assert.True(target != null);
		Assert.Equal(95, target.currentHealth);
	}

	[Fact]
	public void ShotRunningOutOfRangeBesideATargetBlastsOnce()
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 4.9f));
		RangedAttack attack = Attack(ERangedAttackLocomotion.LINE, 15f);
		attack.targetTags = new string[] { "Enemy" };
		attack.range = 3.9f;
		attack.primaryDamageRadius = 1.5f;
		Engine.Step();

		// Fired from y = 1 with range 3.9, the shot stops short of the target at z = 4.9. The 1.5
		// radius blast reaches the target and must apply 15 only once.
		Weapon.FireRangedAttack(Spawner(), attack, null, new Vector3(0f, 1f, 9f));
		Engine.Run(1f);

		Assert.Equal(85, target.currentHealth);
	}

	[Fact]
	public void MeleeDamagesOnlyWithinReach()
	{
		Actor inReach = CombatScene.Target(new Vector3(0f, 0f, 1.8f));
		Actor outOfReach = CombatScene.Target(new Vector3(1f, 0f, 2.5f));
		GameObject origin = new GameObject("fist");
		origin.transform.position = Vector3.up;
		MeleeAttack melee = new MeleeAttack();
		melee.specialEffects = new SpecialEffect[0];
		melee.primaryDamage = 20f;
		melee.primaryDamageRadius = 2f;
		melee.primaryDamageArc = 90f;
		Engine.Step();

		// With a 2 unit radius and a 90 degree arc from one unit up, only the target 1.8 straight
		// ahead is expected to take the 20 damage. The one at (1, 0, 2.5) stays at 100.
		Weapon.FireMeleeAttack(origin, melee, new string[] { "Enemy" });

		Assert.Equal(new int[] { 80, 100 }, new int[] { inReach.currentHealth, outOfReach.currentHealth });
	}

	[Fact]
	public void LazerBeamDamagesWhatItHitsOncePerRateOfFire()
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 6f));
		RangedAttack attack = CombatScene.Ranged(CombatScene.Prefab<Lazer>("Lazer"), ERangedAttackLocomotion.LAZER, 5f);
		attack.rateOfFire = 0.2f;
		PlayerController hero = CombatScene.Armed(attack, Vector3.zero);

		// 1.25 seconds at a 0.2 rate of fire is expected to land four 5-damage ticks, leaving 80.
		// Once AutoFire is off, health no longer changes.
		Engine.Run(1.25f);
		Assert.Equal(80, target.currentHealth);
		hero.AutoFire = false;
		Engine.Run(1.5f);

		Assert.Equal(80, target.currentHealth);
	}

	[Fact]
	public void BoltDamagesItsTargetAtOnceAndDespawns()
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 6f));
		GameObject bolt = CombatScene.Prefab<Bolt>("Bolt");
		CombatScene.Armed(WithSubs(CombatScene.Ranged(bolt, ERangedAttackLocomotion.LINE, 25f), ESubProjectileType.SPREAD, 2, CombatScene.Ranged(bolt, ERangedAttackLocomotion.LINE, 5f)), Vector3.zero);

		// By 0.65 seconds the 25-damage main bolt has hit, and three bolts exist: the main one and
		// its two spread bolts. 0.3 seconds later all three are gone, and a second after that the
		// target is expected to be at 25.
		Engine.Run(0.65f);
		Assert.Equal(75, target.currentHealth);
		Assert.Equal(3, GameObject.FindObjectsOfType(typeof(Bolt)).Length);
		Engine.Run(0.3f);
		Assert.Empty(GameObject.FindObjectsOfType(typeof(Bolt)));
		Engine.Run(1f);
		Assert.Equal(25, target.currentHealth);
	}
}
