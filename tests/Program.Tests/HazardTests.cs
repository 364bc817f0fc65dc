/*
 * Tests for level hazards: crusher, damage area, trap door, escalator, ice rink, goal and electric
 * cables. The constructor starts the brain and sets the level to "City", which is the category
 * under which most hazard statistics are read back. Walker builds actors with a
 * CharacterController and a NavMeshAgent, Area places a hazard on a sized box collider, and Point
 * makes bare transforms for hazard positions. Tests place actors inside and outside each hazard,
 * run the engine and compare health, death, position and statistics.
 */
using UnityEngine;
using Xunit;

public class HazardTests
{
	public HazardTests()
	{
		Brain.Start();
		Facades<GameFacade>.Instance.setLevelName("City");
	}

	private static Actor Walker(string tag, Vector3 position)
	{
		// A "Player" tag puts the actor on the player layer. Any other tag puts it on the enemy
		// layer.
		Actor actor = CombatScene.MakeActor<Actor>(tag, tag == "Player" ? Weapon.PLAYER_LAYER : Weapon.ENEMY_LAYER, position);
		actor.gameObject.AddComponent<CharacterController>();
		actor.navMeshAgent = actor.gameObject.AddComponent<NavMeshAgent>();
		return actor;
	}

	private static T Area<T>(Vector3 position, Vector3 size, bool isTrigger) where T : MonoBehaviour
	{
		GameObject area = new GameObject(typeof(T).Name);
		area.transform.position = position;
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		return area.AddComponent<T>();
	}

	private static Transform Point(Vector3 position)
	{
		Transform point = new GameObject("point").transform;
		point.position = position;
		return point;
	}

	/// <summary>
	/// Reads a statistic for the current player by category and name.
	/// </summary>
	private static float Stat(string category, string name)
	{
		return Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(category, name).StatValue;
	}

	[Fact]
	public void CrusherKillsWhatIsUnderItWhenDown()
	{
		Actor under = Walker("Enemy", Vector3.zero);
		Actor beside = Walker("Enemy", new Vector3(10f, 0f, 0f));
		CrusherHazard crusher = Area<CrusherHazard>(Vector3.zero, new Vector3(4f, 4f, 4f), false);
		crusher.crusherTransform = Point(new Vector3(0f, 5f, 0f));
		crusher.crusherUpPosition = Point(new Vector3(0f, 5f, 0f));
		crusher.crusherDownPosition = Point(Vector3.zero);
		crusher.physicalBlockCollider = new GameObject("block").AddComponent<BoxCollider>();
		crusher.upTime = crusher.downTime = 0.5f;
		crusher.decendTime = crusher.riseTime = 0.2f;
		crusher.collidableObjectTags = new string[] { "Enemy" };

		// The crusher waits 0.5 s up and takes 0.2 s to descend. The actor under it is alive at
		// 0.6 s and dead by 0.8 s, while the one 10 units away is untouched.
		Engine.Run(0.6f);
		Assert.False(under.IsDead);
		Engine.Run(0.2f);
		Assert.True(under.IsDead);
		Assert.False(beside.IsDead);
		Assert.True(crusher.physicalBlockCollider.enabled);
		Assert.Equal(1f, Stat("City", "enemiesDefeatedByCrusher"));
	}

	[Fact]
	public void DamageAreaHurtsAndKnocksBackOnItsInterval()
	{
		Actor inside = Walker("Player", Vector3.zero);
		Actor outside = Walker("Player", new Vector3(10f, 0f, 0f));
		DamageArea area = Area<DamageArea>(Vector3.zero, new Vector3(4f, 4f, 4f), true);
		area.damageDelt = 10;
		area.affectedTags = new string[] { "Player" };
		area.doKnockBack = true;
		area.knockBackDirection = Vector3.right;

		// The area hurts between 0.9 s and 1.1 s, taking 10 health from the actor inside and
		// pushing it past x 0.5.
		Engine.Run(0.9f);
		Assert.Equal(100, inside.currentHealth);
		Engine.Run(0.2f);
		Assert.Equal(90, inside.currentHealth);
		Assert.Equal(100, outside.currentHealth);
		Assert.True(inside.transform.position.x > 0.5f);
	}

	[Fact]
	public void TrapDoorDropsWhatCrossesItAndKillsItAfterItsFall()
	{
		Actor actor = Walker("Enemy", Vector3.zero);
		GameObject crate = new GameObject("crate");
		crate.tag = "Enemy";
		crate.transform.position = new Vector3(0f, 0f, 2f);
		GameObject bystander = new GameObject("bystander");
		bystander.tag = "Enemy";
		bystander.transform.position = new Vector3(3f, 0f, 0f);
		TrapDoorHazard trapDoor = new GameObject("trapdoor").AddComponent<TrapDoorHazard>();
		// From z 5 to z -5 with width 4, the hazard is a strip 2 units either side of the z axis.
		// The crate at z 2 is inside and the bystander at x 3 is outside.
		trapDoor.hazardPointA = Point(new Vector3(0f, 0f, 5f));
		trapDoor.hazardPointB = Point(new Vector3(0f, 0f, -5f));
		trapDoor.hazardCenter = Point(Vector3.zero);
		trapDoor.isHazardCircular = false;
		trapDoor.hazardWidth = 4f;
		trapDoor.checkTime = 0.1f;
		trapDoor.checkTags = new string[] { "Enemy" };

		Engine.Run(0.5f);
		// Within 0.5 s the actor's navigation is switched off and the crate has dropped below y 0.
		// The bystander gets no Rigidbody.
		Assert.False(actor.GetComponent<NavMeshAgent>().enabled);
		Assert.True(crate.transform.position.y < 0f);
		Assert.Null(bystander.GetComponent<Rigidbody>());
		Engine.Run(2f);
		Assert.True(actor.IsDead);
		Assert.True(crate == null);
		// The walker and the crate both count, giving 2.
		Assert.Equal(2f, Stat("City", "enemiesFallenThroughTrapdoor"));
	}

	[Fact]
	public void EscalatorPushesWhatStandsOnIt()
	{
		Actor rider = Walker("Player", Vector3.zero);
		// The 40-unit-long trigger along z pushes the rider at strength 1.
		Area<Escallator>(Vector3.zero, new Vector3(4f, 4f, 40f), true).strength = 1f;

		Engine.Run(1f);

		Assert.True(rider.transform.position.z > 1f);
		// Deactivating for one step, moving to x 20, reactivating and calling init puts the rider
		// outside the escalator, where it must not move on z.
		rider.gameObject.SetActive(false);
		Engine.Step();
		rider.transform.position = new Vector3(20f, 0f, 0f);
		rider.gameObject.SetActive(true);
		rider.init();
		Engine.Run(1f);
		Assert.Equal(0f, rider.transform.position.z);
	}

	[Fact]
	public void IceRinkLetsKnockBackSlideFurtherUntilTheActorLeaves()
	{
		Actor skater = Walker("Player", Vector3.zero);
		Actor walker = Walker("Player", new Vector3(0f, 0f, 20f));
		Area<IceRink>(Vector3.zero, new Vector3(40f, 4f, 4f), true);
		// Both actors get the same friction. Only the skater stands in the rink, which is 40 wide
		// along x.
		skater.friction = walker.friction = 12f;
		Engine.Step();

		skater.applyForce(Vector3.right, 1f, false, false);
		walker.applyForce(Vector3.right, 1f, false, false);
		Engine.Run(1f);

		// The same push must carry the skater more than 1.5 times as far as the walker.
		Assert.True(skater.transform.position.x > 1.5f * walker.transform.position.x);
		// Moving the skater off the rink must restore its friction of 12.
		skater.transform.position = new Vector3(0f, 0f, -20f);
		Engine.Step();
		Assert.Equal(12f, skater.friction);
	}

	[Fact]
	public void PuckInTheGoalScoresForWhoeverTouchedItLast()
	{
		Actor hero = Walker("Player", new Vector3(0f, 0f, 0f));
		// The hero is named after the current armour.
		hero.name = Facades<PlayerDataFacade>.Instance.currentArmour;
		Actor puck = Walker("Puck", new Vector3(0.5f, 0f, 0f));
		// Gravity is off so the puck stays level while it is moved into the goal.
		puck.gameObject.AddComponent<Rigidbody>().useGravity = false;
		puck.gameObject.AddComponent<Puck>();
		Goal goal = Area<Goal>(new Vector3(10f, 0f, 0f), new Vector3(2f, 4f, 4f), true);
		goal.name = "redGoal";
		goal.affectedTags = new System.Collections.Generic.List<string> { "Puck" };

		// One step with the puck next to the hero comes before the puck is moved into the goal at
		// x 10, which must score.
		Engine.Step();
		puck.transform.position = new Vector3(10f, 0f, 0f);
		Engine.Step();

		Assert.True(puck.IsDead);
		Assert.Equal(new string[] { "Player" }, goal.goalScorers);
		// This statistic is read under "Stadium", not under the level name.
		Assert.Equal(1f, Stat("Stadium", "redGoalsScored"));
	}

	private static Actor Sparks(float cableStartX, bool hasGround)
	{
		// The victim stands at x 1.5, under the first cable, which runs at height 3 toward x 30.
		Actor victim = Walker("Enemy", new Vector3(1.5f, 0f, 0f));
		if (hasGround)
		{
			GameObject ground = new GameObject("ground");
			ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
		}
		GameObject spark = new GameObject("spark");
		spark.AddComponent<ProjectileSpawner>().projectileSpawnpoint = spark.transform;
		Resources.Register("spark", spark);
		// A two-point cable is paired with a single-point cable, and both go into the hazard.
		Cable cable = new Cable();
		cable.cablePath = new Transform[] { Point(new Vector3(cableStartX, 3f, 0f)), Point(new Vector3(30f, 3f, 0f)) };
		ElectricCableHazard hazard = new GameObject("cables").AddComponent<ElectricCableHazard>();
		Cable single = new Cable();
		single.cablePath = new Transform[] { Point(Vector3.zero) };
		hazard.cables = new System.Collections.Generic.List<Cable> { cable, single };
		hazard.sparkPrefab = spark;
		hazard.sparkDischargeAttack = CombatScene.Ranged(CombatScene.Prefab<Projectile>("discharge"), ERangedAttackLocomotion.ARC, 30f);
		hazard.sparkDischargeAttack.primaryDamageRadius = 1f;
		hazard.dischargeType = SparkDischargeType.SHOOT_DOWN;
		// Fixed spawn and discharge times, 0.1 s and 0.3 s, make the spark's timing repeatable.
		hazard.minSparkSpawnTime = hazard.maxSparkSpawnTime = 0.1f;
		hazard.minDischargeInterval = hazard.maxDischargeInterval = 0.3f;
		return victim;
	}

	[Fact]
	public void SparksRunTheCablesAndDischargeAtTheGroundBelow()
	{
		Actor victim = Sparks(0f, true);

		Engine.Run(0.6f);
		// At 0.6 s the spawned spark must be between x 1.5 and 3, and it discharges onto the
		// victim below by 0.9 s.
		Assert.InRange(GameObject.Find("spark(Clone)").transform.position.x, 1.5f, 3f);
		Engine.Run(0.3f);
		Assert.True(victim.currentHealth < 100);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SparkWithNothingBelowDoesNotDischargeAtTheWorldOrigin()
	{
		// The cable starts at x 5 and there is no ground. The victim is moved to the origin and
		// must take no damage over 2 s.
		Actor victim = Sparks(5f, false);
		victim.transform.position = new Vector3(0f, 0f, 0f);

		Engine.Run(2f);

		Assert.Equal(100, victim.currentHealth);
	}
}
