/*
 * Tests for enemy, turret and DragonBolt combat built from CombatScene actors. Each test places
 * heroes and an attacker, runs the engine for some seconds, and checks movement, who lost health
 * and by how much. The constructor resets the engine so every test starts empty.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
	public EnemyTests()
	{
		Engine.Reset();
	}

	private static RangedAttack Shots(ERangedAttackLocomotion locomotion, float damage)
	{
		// The damage is part of the prefab name (for example "Shot5" and "Shot30"), so attacks
		// with different damage register under distinct resource names.
		return CombatScene.Ranged(CombatScene.Prefab<Projectile>("Shot" + damage), locomotion, damage);
	}

	[Fact]
	public void EnemyWalksToTheNearestTargetAndShootsIt()
	{
		Actor near = CombatScene.Hero(new Vector3(0f, 0f, 14f));
		Actor far = CombatScene.Hero(new Vector3(0f, 0f, -20f));
		Enemy enemy = CombatScene.Fighter<Enemy>(Shots(ERangedAttackLocomotion.LINE, 5f), null, Vector3.zero);

		Engine.Run(6f);

		// The near hero is 14 units away and the far one 20. The enemy must move forward past z 3
		// and hurt only the near hero.
		Assert.True(enemy.transform.position.z > 3f);
		Assert.True(near.currentHealth < 100);
		Assert.Equal(100, far.currentHealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArcEnemyClosesInUntilTheTargetIsInRange()
	{
		Actor hero = CombatScene.Hero(new Vector3(0f, 0f, 20f));
		RangedAttack lob = Shots(ERangedAttackLocomotion.ARC, 5f);
		// With range cut to 5 and the hero 20 away, the lobbing enemy has to close in before any
		// shot can land.
		lob.range = 5f;
		CombatScene.Fighter<Enemy>(lob, null, Vector3.zero);

		Engine.Run(9f);

		Assert.True(hero.currentHealth < 100);
	}

	[Fact]
	public void MeleeEnemyChargesAndStrikes()
	{
		Actor hero = CombatScene.Hero(new Vector3(0f, 0f, 8f));
		MeleeAttack claw = new MeleeAttack();
		claw.specialEffects = new SpecialEffect[0];
		claw.primaryDamage = 20f;
		claw.primaryDamageRadius = 2f;
		claw.primaryDamageArc = 180f;
		claw.rateOfFire = 0.5f;
		Enemy enemy = CombatScene.Fighter<Enemy>(Shots(ERangedAttackLocomotion.LINE, 5f), claw, Vector3.zero);
		enemy.attackType = EAttackType.MELEE_ONLY;

		Engine.Run(6f);

		// Only whole 20-damage strikes may land, so the loss is a multiple of 20 and no 5-damage
		// shot hit.
		Assert.Equal(0, (100 - hero.currentHealth) % 20);
		Assert.True(hero.currentHealth < 100);
	}

	[Fact]
	public void KilledEnemyDiesThroughItsAnimationAndIsRemoved()
	{
		Enemy prefab = CombatScene.Fighter<Enemy>(Shots(ERangedAttackLocomotion.LINE, 5f), null, Vector3.zero);
		prefab.animation.AddClip(new AnimationClip(), "death_01");
		prefab.dyingAnimName = "death_01";
		// The configured enemy is registered as "Grunt" and used as the prefab for the spawned
		// copy that the test checks.
		Resources.Register("Grunt", prefab.gameObject);
		GameObject enemy = PrefabSpawner.Spawn(prefab.gameObject, Vector3.zero, Quaternion.identity);
		Engine.Step();

		enemy.GetComponent<Enemy>().takeDamage(100);
		Engine.Run(0.5f);
		// After 0.5 s the enemy is still active while it dies. By 1.5 s it is gone.
		bool activeWhileDying = enemy.activeInHierarchy;
		Engine.Run(1f);

		Assert.True(activeWhileDying);
		Assert.False(enemy.activeInHierarchy);
	}

	[Fact]
	public void KnockedDownEnemyFiresAgainAfterItLands()
	{
		Actor hero = CombatScene.Hero(new Vector3(0f, 0f, 5f));
		Enemy enemy = CombatScene.Fighter<Enemy>(Shots(ERangedAttackLocomotion.LINE, 1f), null, Vector3.zero);
		Engine.Run(5f);

		// The knockback is applied after 5 s of fighting. Health read 2 s later must fall again in
		// the following 2 s, which shows the enemy fires after landing.
		enemy.applyForce(Vector3.back, 0.5f, true);
		Engine.Run(2f);
		int health = hero.currentHealth;
		Engine.Run(2f);

		Assert.True(hero.currentHealth < health);
	}

	[Theory]
	[InlineData(ETargetPriority.CLOSEST)]
	[InlineData(ETargetPriority.RANDOM_VALID)]
	public void TurretPicksATargetInRangeAndFires(ETargetPriority priority)
	{
		Actor near = CombatScene.Hero(new Vector3(0f, 0f, 4f));
		Actor next = CombatScene.Hero(new Vector3(4.5f, 0f, 0f));
		// With the attack's range of 10, the heroes at distances 4 and 4.5 are in range and the
		// one at 12 is not. Only one of the two in range may be hit.
		Actor outside = CombatScene.Hero(new Vector3(0f, 0f, -12f));
		Turret turret = CombatScene.MakeActor<Turret>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		turret.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		CombatScene.Gun(turret, "spawn", Shots(ERangedAttackLocomotion.LINE, 5f));
		turret.targetPriority = priority;

		Engine.Run(5f);
		// The force must leave the turret at the origin.
		turret.applyForce(Vector3.forward, 1f, true);
		Engine.Run(0.5f);

		Assert.True(near.currentHealth < 100 || (priority == ETargetPriority.RANDOM_VALID && next.currentHealth < 100));
		Assert.True(near.currentHealth == 100 || next.currentHealth == 100);
		Assert.Equal(100, outside.currentHealth);
		Assert.Equal(Vector3.zero, turret.transform.position);
	}

	[Fact]
	public void RandomTurretTakesATargetOnATopRoll()
	{
		Actor hero = CombatScene.Hero(new Vector3(0f, 0f, 4f));
		Turret turret = CombatScene.MakeActor<Turret>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		turret.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		CombatScene.Gun(turret, "spawn", Shots(ERangedAttackLocomotion.LINE, 5f));
		turret.targetPriority = ETargetPriority.RANDOM_VALID;
		// Reflection swaps the private static s_Rng field of Random for a TopRoll and puts the
		// saved value back after the run.
		System.Reflection.FieldInfo rng = typeof(Random).GetField("s_Rng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		object seeded = rng.GetValue(null);
		rng.SetValue(null, new TopRoll());

		Engine.Run(3f);
		rng.SetValue(null, seeded);

		Assert.Empty(Engine.Errors);
		Assert.True(hero.currentHealth < 100);
	}

	/// <summary>
	/// Always returns the highest value below maxValue, so every roll is the top one.
	/// </summary>
	private class TopRoll : System.Random
	{
		public override int Next(int maxValue)
		{
			return maxValue - 1;
		}
	}

	[Theory]
	[InlineData(5f, 30)]
	[InlineData(-5f, 1)]
	public void DragonBoltBreathesInItsArcAndFiresWingMissilesOtherwise(float targetZ, int damagePerHit)
	{
		Actor hero = CombatScene.Hero(new Vector3(0f, 0f, targetZ));
		// A base health of 1000 keeps the hero alive through the run, so total damage can be
		// measured.
		hero.baseHealth = 1000;
		DragonBolt boss = CombatScene.MakeActor<DragonBolt>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		boss.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		boss.movementTargetTags = new string[] { "Player" };
		// The guns sit at children named BreathSpawnPoint, MiddleWing and BackWing, with a
		// 30-damage breath and 1-damage wing shots.
		CombatScene.Gun(boss, "BreathSpawnPoint", Shots(ERangedAttackLocomotion.LINE, 30f));
		CombatScene.Gun(boss, "MiddleWing", Shots(ERangedAttackLocomotion.LINE, 1f));
		CombatScene.Gun(boss, "BackWing", Shots(ERangedAttackLocomotion.LINE, 1f));

		Engine.Run(6f);

		int damage = 1000 - hero.currentHealth;
		Assert.True(damage > 0);
		Assert.Equal(0, damage % damagePerHit);
		// A hero at z 5 takes breath hits in multiples of 30. At z -5 only wing hits land, so the
		// loss stays below 30.
		Assert.True(damagePerHit == 30 || damage < 30);
	}
}
