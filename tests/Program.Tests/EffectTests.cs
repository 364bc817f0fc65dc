/*
 * Tests for timed special effects on actors. Each test builds actors with CombatScene, applies an
 * effect through Gain, runs the engine past the effect's duration and compares health, speed,
 * attack values or firing before and after. Readings are taken just after the expected end and
 * again a second later, so a test checks both that the effect ends and that nothing keeps changing
 * afterwards. The constructor resets the engine, and xUnit creates a new instance for each test.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
	public EffectTests()
	{
		Engine.Reset();
	}

	private static void Gain(Actor actor, ESpecialType type, int weaponDamage)
	{
		// The chance is fixed at 1 and only the type and weaponDamage vary, so the tests differ
		// only in the effect applied.
		SpecialEffect effect = CombatScene.Special(type, 1f);
		effect.weaponDamage = weaponDamage;
		actor.gainSpecialEffect(effect);
	}

	private static RangedAttack Bullets(float damage)
	{
		return CombatScene.Ranged(CombatScene.Prefab<Projectile>("Bullet"), ERangedAttackLocomotion.LINE, damage);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FireFromAShotBurnsForThreeSecondsUnlessResisted(bool resists)
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 3f));
		// The armour's fire resistance chance is 1 when resisting and 0 otherwise.
		CombatScene.Wear(target, 0, CombatScene.Special(ESpecialType.FIRE, resists ? 1f : 0f));
		RangedAttack attack = Bullets(10f);
		attack.specialEffects = new SpecialEffect[] { CombatScene.Special(ESpecialType.FIRE, 1f) };
		PlayerController hero = CombatScene.Armed(attack, Vector3.zero);
		// The hero fires for 0.8 s and then stops. The tests expect exactly one 10-damage shot to
		// land, so a resisting target ends at 100 - 10 = 90.
		Engine.Run(0.8f);
		hero.AutoFire = false;

		// The 3.5 s run outlasts the three-second burn, and the extra second checks that health no
		// longer changes.
		Engine.Run(3.5f);
		int health = target.currentHealth;
		Engine.Run(1f);

		Assert.Equal(resists, health == 90);
		// Without resistance the burn must take health below 90 but not below 69.
		Assert.InRange(health, 69, 90);
		Assert.Equal(health, target.currentHealth);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(ESpecialType.ACID, 3.6f)]
	[InlineData(ESpecialType.VIRUS, 5f)]
	[InlineData(ESpecialType.HEALING, 6f)]
	public void EffectChangesHealthForItsTimeThenEnds(ESpecialType type, float duration)
	{
		Actor actor = CombatScene.Hero(Vector3.zero);
		Engine.Step();
		// Health is set to 50 after a step, so a gain (HEALING) and a loss (ACID, VIRUS) can both
		// show.
		actor.currentHealth = 50;
		Gain(actor, type, 10);

		Engine.Run(duration + 0.1f);
		int health = actor.currentHealth;
		Engine.Run(1f);

		Assert.Equal(type == ESpecialType.HEALING, health > 50);
		Assert.NotEqual(50, health);
		Assert.Equal(health, actor.currentHealth);
	}

	[Theory]
	[InlineData(ESpecialType.FREEZE, 3f, 2.8f, 10f, 0.8f)]
	[InlineData(ESpecialType.SPEED_BOOST, 6f, 7.2f, 10f, 0.25f)]
	[InlineData(ESpecialType.POWER_BOOST, 6f, 4f, 20f, 0.5f)]
	public void EffectChangesSpeedAndAttacksForItsTimeThenEnds(ESpecialType type, float duration, float speed, float damage, float rateOfFire)
	{
		Actor actor = CombatScene.Hero(Vector3.zero);
		NavMeshAgent agent = actor.gameObject.AddComponent<NavMeshAgent>();
		RangedAttack attack = Bullets(10f);
		Engine.Step();
		Gain(actor, type, 0);
		Engine.Step();

		float speedDuring = agent.speed;
		// The boosts are applied to a GetClone of the attack both during and after the effect.
		// After the effect, the values must be back to speed 4, damage 10 and rate of fire 0.5.
		RangedAttack during = actor.applyRangedAttackBoosts(attack.GetClone());
		Engine.Run(duration + 0.1f);
		RangedAttack after = actor.applyRangedAttackBoosts(attack.GetClone());

		// Values are compared after scaling by 1000 and rounding. For example, FREEZE expects
		// speed 2.8 and rate 0.8, which become 2800 and 800.
		Assert.Equal(Rounded(speed, damage, rateOfFire), Rounded(speedDuring, during.primaryDamage, during.rateOfFire));
		Assert.Equal(Rounded(4f, 10f, 0.5f), Rounded(agent.speed, after.primaryDamage, after.rateOfFire));
	}

	[Theory]
	[InlineData(ESpecialType.SHORT_CIRCUIT, 2f)]
	[InlineData(ESpecialType.DANCE_FRENZY, 1f)]
	public void EffectStopsTheHeroFiringForItsTime(ESpecialType type, float duration)
	{
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 3f));
		PlayerController hero = CombatScene.Armed(Bullets(5f), Vector3.zero);
		AnimationClip dance = new AnimationClip();
		dance.name = "gangnam";
		// A clip named "gangnam" is added under that name to the hero's Animation.
		hero.gameObject.AddComponent<Animation>().AddClip(dance, "gangnam");
		Engine.Run(1f);
		Gain(hero, type, 0);

		// The reads fall at 0.4 s and at duration - 0.1 s after the effect, for example 0.4 s and
		// 1.9 s for SHORT_CIRCUIT. Health must not change between them, and must drop again 1.5 s
		// later.
		Engine.Run(0.4f);
		int health = target.currentHealth;
		Engine.Run(duration - 0.5f);
		int healthLater = target.currentHealth;
		Engine.Run(1.5f);

		Assert.Equal(health, healthLater);
		Assert.True(target.currentHealth < health);
	}

	[Fact]
	public void DanceFrenzyOnAHeroWithNoDanceEnds()
	{
		// Reflection sets DanceFrenzy's private static DANCE_DURATION to -1. This hero has no
		// Animation component, and it must still resume firing within 2 s.
		typeof(DanceFrenzy).GetField("DANCE_DURATION", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
		Actor target = CombatScene.Target(new Vector3(0f, 0f, 3f));
		PlayerController hero = CombatScene.Armed(Bullets(5f), Vector3.zero);
		Engine.Run(1f);
		Gain(hero, ESpecialType.DANCE_FRENZY, 0);

		Engine.Run(0.4f);
		int health = target.currentHealth;
		Engine.Run(2f);

		Assert.True(target.currentHealth < health);
	}

	[Fact]
	public void StunnedEnemyStandsStillForTwoSeconds()
	{
		// The hero is placed 40 units ahead so the enemy keeps walking toward +z, except while
		// stunned.
		CombatScene.Hero(new Vector3(0f, 0f, 40f));
		Enemy enemy = CombatScene.Fighter<Enemy>(Bullets(5f), null, Vector3.zero);
		Engine.Run(1.5f);
		Gain(enemy, ESpecialType.STUN, 0);
		Engine.Run(0.1f);

		float z = enemy.transform.position.z;
		Engine.Run(1.8f);
		float zLater = enemy.transform.position.z;
		Engine.Run(1.5f);

		Assert.Equal(z, zLater);
		Assert.True(enemy.transform.position.z > z);
	}

	[Fact]
	public void AutoTargetingFiresForTheHeroForFifteenSeconds()
	{
		PlayerController hero = CombatScene.Armed(Bullets(5f), Vector3.zero);
		hero.AutoFire = false;
		Engine.Step();
		Gain(hero, ESpecialType.AUTO_TARGETING, 0);

		// AutoFire must still be on at 14.5 s and off by 15.5 s.
		Engine.Run(14.5f);
		bool during = hero.AutoFire;
		Engine.Run(1f);

		Assert.True(during);
		Assert.False(hero.AutoFire);
	}

	[Fact]
	public void InvincibilityStopsDamageForFifteenSeconds()
	{
		Actor actor = CombatScene.Hero(Vector3.zero);
		Engine.Step();
		Gain(actor, ESpecialType.INVINCIBILITY, 0);
		Engine.Step();

		// Damage taken while invincible leaves health at 100. The same 30 damage after 15 s takes
		// it to 70.
		actor.takeDamage(30);
		int during = actor.currentHealth;
		Engine.Run(15f);
		actor.takeDamage(30);

		Assert.Equal(100, during);
		Assert.Equal(70, actor.currentHealth);
	}

	/// <summary>
	/// Scales each value by 1000 and rounds, so floats are compared to three decimal places.
	/// </summary>
	private static float[] Rounded(params float[] values)
	{
		return System.Array.ConvertAll(values, value => Mathf.Round(value * 1000f));
	}
}
