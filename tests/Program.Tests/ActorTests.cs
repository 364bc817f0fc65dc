/*
 * Checks actors in a combat scene: health and armour, death and removal, knock-back from a melee
 * hit, and the attack an actor makes when it dies. The constructor restarts the brain. xUnit
 * builds a new instance of the class for each test, so every test starts from a fresh engine.
 */
using UnityEngine;
using Xunit;

public class ActorTests
{
	public ActorTests()
	{
		Brain.Start();
	}

	[Fact]
	public void HealthCountsArmourAndLethalDamageRemovesTheActor()
	{
		Actor actor = CombatScene.Hero(Vector3.zero);
		// With this armour the starting health asserted below is 150, and damage comes off that
		// combined total.
		CombatScene.Wear(actor, 50);
		Engine.Step();

		int starting = actor.startingHealth;
		// 60 damage leaves 150 - 60 = 90, captured before the lethal hit.
		actor.takeDamage(60);
		int hurt = actor.currentHealth;
		// 500 is far more than the 90 left. After a step the actor is dead and compares equal to
		// null, as a destroyed Unity object does.
		actor.takeDamage(500);
		Engine.Step();

		Assert.Equal(150, starting);
		Assert.Equal(90, hurt);
		Assert.True(actor.IsDead);
		Assert.True(actor == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void KnockBackFromAHitPushesTheActorAway()
	{
		Actor actor = CombatScene.Hero(Vector3.zero);
		actor.navMeshAgent = actor.gameObject.AddComponent<NavMeshAgent>();
		MeleeAttack punch = new MeleeAttack();
		punch.specialEffects = new SpecialEffect[] { CombatScene.Special(ESpecialType.KNOCK_BACK, 1f) };
		Engine.Step();

		// A knock-back of strength 1 along +z, run for a second, should move the actor between 0.3
		// and 2 forward with no sideways drift at all.
		Weapon.meleeAttackHit(true, actor.gameObject, punch, Vector3.forward);
		Engine.Run(1f);

		Assert.InRange(actor.transform.position.z, 0.3f, 2f);
		Assert.Equal(0f, actor.transform.position.x);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DeathRunsTheDeathAttack(bool ranged)
	{
		// Heroes without armour start at 100. near is 2.5 from the barrel, inside the 3 radius
		// used below. far is about 7.07 away (5 and -5 off), out of reach.
		Actor near = CombatScene.Hero(new Vector3(0f, 0f, 2.5f));
		Actor far = CombatScene.Hero(new Vector3(5f, 0f, -5f));
		// The barrel is an enemy-layer actor at the origin, so its death attack is aimed at the
		// heroes around it.
		Actor barrel = CombatScene.MakeActor<Actor>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		if (ranged)
		{
			barrel.rangedDeathAttack = CombatScene.Ranged(CombatScene.Prefab<Projectile>("Blast"), ERangedAttackLocomotion.LINE, 40f);
		}
		else
		{
			// The melee case clears the special effects, so plain damage is all that hits: 40
			// within 3 units and a 90 degree arc.
			barrel.meleeDeathAttack.specialEffects = new SpecialEffect[0];
			barrel.meleeDeathAttack.primaryDamage = 40f;
			barrel.meleeDeathAttack.primaryDamageRadius = 3f;
			barrel.meleeDeathAttack.primaryDamageArc = 90f;
		}
		Engine.Step();

		// 100 damage is expected to kill the barrel. Either kind of death attack should leave near
		// at 100 - 40 = 60 and far untouched.
		barrel.takeDamage(100);
		Engine.Run(1f);

		Assert.Equal(60, near.currentHealth);
		Assert.Equal(100, far.currentHealth);
		Assert.Empty(Engine.Errors);
	}
}
