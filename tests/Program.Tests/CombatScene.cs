/*
 * Builders shared by the combat tests. MakeActor is the base: it makes a tagged, layered
 * GameObject with a root child and a waist one unit up, adds the actor component and aims the
 * actor at the opposite side. Target, Hero, Armed and Fighter build on it by adding colliders,
 * navigation, animation and weapons. Gun, Ranged, Prefab, Wear and Special build the weapon,
 * attack, projectile, armour and effect data those actors use. Prefab registers its projectile
 * with Resources, so each name should be used once per scene.
 */
using UnityEngine;

public static class CombatScene
{
	public static T MakeActor<T>(string tag, int layer, Vector3 position) where T : Actor
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.layer = layer;
		go.transform.position = position;
		Transform root = new GameObject("root").transform;
		root.parent = go.transform;
		// The waist sits one unit above the origin and serves as both coreTransform and
		// aimTargetTransform, so weapons mount and shots aim at height 1.
		root.localPosition = Vector3.zero;
		Transform waist = new GameObject("waist").transform;
		waist.parent = root;
		waist.localPosition = Vector3.up;
		T actor = go.AddComponent<T>();
		actor.coreTransform = waist;
		actor.aimTargetTransform = waist;
		// An actor tagged "Player" targets "Enemy". Any other tag targets "Player".
		actor.firingTargetTags = new string[] { tag == "Player" ? "Enemy" : "Player" };
		return actor;
	}

	public static Actor Target(Vector3 position)
	{
		Actor target = MakeActor<Actor>("Enemy", Weapon.ENEMY_LAYER, position);
		BoxCollider box = target.gameObject.AddComponent<BoxCollider>();
		// A box centred at y 1 with height 2 spans y 0 to 2, which encloses the waist that shots
		// aim at.
		box.center = Vector3.up;
		box.size = new Vector3(1f, 2f, 1f);
		return target;
	}

	public static GameObject Prefab<T>(string name) where T : Projectile
	{
		GameObject go = new GameObject(name);
		T projectile = go.AddComponent<T>();
		// Bolts and lazers get start and end child points at the prefab's origin. Other projectile
		// types get neither.
		Bolt bolt = projectile as Bolt;
		if (bolt != null)
		{
			bolt.boltStartpoint = Child(go, "start");
			bolt.boltEndPoint = Child(go, "end");
		}
		Lazer lazer = projectile as Lazer;
		if (lazer != null)
		{
			lazer.lazerStartpoint = Child(go, "start");
			lazer.lazerEndPoint = Child(go, "end");
		}
		Resources.Register(name, go);
		return go;
	}

	public static RangedAttack Ranged(GameObject prefab, ERangedAttackLocomotion locomotion, float damage)
	{
		RangedAttack attack = new RangedAttack();
		attack.projectilePrefab = prefab;
		// The effect and sub-projectile lists are empty arrays, so code that walks them finds
		// nothing to do. Range 10, speed 10 and rate of fire 0.5 are the same for every attack
		// made here.
		attack.specialEffects = new SpecialEffect[0];
		attack.subProjectiles = new RangedAttack[0];
		attack.locomotion = locomotion;
		attack.primaryDamage = damage;
		attack.range = 10f;
		attack.projectileSpeed = 10f;
		attack.rateOfFire = 0.5f;
		return attack;
	}

	public static PlayerController Armed(RangedAttack attack, Vector3 position)
	{
		PlayerController player = MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, position);
		Gun(player, "spawn", attack);
		player.AutoFire = true;
		return player;
	}

	public static Actor Hero(Vector3 position)
	{
		Actor hero = MakeActor<Actor>("Player", Weapon.PLAYER_LAYER, position);
		// The box is centred at y 1 so shots aimed at the waist can hit the hero.
		hero.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		return hero;
	}

	public static Armour Wear(Actor actor, int health, params SpecialEffect[] resistances)
	{
		GameObject armourObject = new GameObject("Armour");
		armourObject.transform.parent = actor.transform;
		Armour armour = armourObject.AddComponent<Armour>();
		armour.defenseProperties = new DefenseProperties();
		armour.defenseProperties.health = health;
		armour.defenseProperties.specialResistances = resistances;
		armour.attackAlterations = new AttackAlteration();
		return armour;
	}

	public static SpecialEffect Special(ESpecialType type, float decimalChance)
	{
		SpecialEffect effect = new SpecialEffect();
		effect.specialType = type;
		effect.decimalChance = decimalChance;
		return effect;
	}

	public static T Fighter<T>(RangedAttack attack, MeleeAttack melee, Vector3 position) where T : CombatAI
	{
		T fighter = MakeActor<T>("Enemy", Weapon.ENEMY_LAYER, position);
		fighter.gameObject.AddComponent<BoxCollider>().center = Vector3.up;
		// A stopping distance of 1.5 makes the fighter halt just short of its move target.
		fighter.gameObject.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
		fighter.gameObject.AddComponent<Animation>();
		Weapon weapon = Gun(fighter, "spawn", attack);
		// Without a melee argument, the default empty melee attack set by Gun stays in place.
		if (melee != null)
		{
			weapon.meleeAttack = melee;
		}
		return fighter;
	}

	public static Weapon Gun(Actor owner, string spawnName, RangedAttack attack)
	{
		// A ResourceLoader is created only when none exists, so repeated calls share one.
		if (ResourceLoader.Instance == null)
		{
			new GameObject("ResourceLoader").AddComponent<ResourceLoader>();
		}
		// Every weapon object is named "Weapon_01". It takes the owner's layer and mounts at the
		// owner's waist.
		GameObject weaponObject = new GameObject("Weapon_01");
		weaponObject.layer = owner.gameObject.layer;
		weaponObject.transform.parent = owner.coreTransform;
		weaponObject.transform.localPosition = Vector3.zero;
		Weapon weapon = weaponObject.AddComponent<Weapon>();
		// The spawn point is a child with the given name, which lets callers such as the
		// DragonBolt test add several guns with distinct spawn names.
		weapon.projectileSpawnpoint = Child(weaponObject, spawnName);
		weapon.meleeAttackOrigin = weaponObject;
		weapon.rangedAttack = attack;
		weapon.meleeAttack = new MeleeAttack();
		weapon.meleeAttack.specialEffects = new SpecialEffect[0];
		return weapon;
	}

	/// <summary>
	/// Creates an empty child at the parent's local origin.
	/// </summary>
	private static Transform Child(GameObject parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent.transform;
		child.localPosition = Vector3.zero;
		return child;
	}
}
