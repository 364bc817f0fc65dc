/*
 * Holds one weapon's ranged and melee attack templates, price and category, and provides the
 * static routines that resolve attacks. Melee attacks resolve at once: FireMeleeAttack gathers
 * living actors by tag, sorts them by distance and calls meleeAttackHit for each one inside the
 * primary or secondary radius and arc. Ranged attacks spawn a projectile through FireRangedAttack,
 * which gives it a layer based on its owner and aims it. It may then call
 * FireRangedAttackSubProjectiles, which calls FireRangedAttack again for each sub-projectile and
 * passes along the list of chain targets already used. SelectTarget picks the chain targets, and
 * the layer helpers map an owner's layer to a projectile layer or raycast mask.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapons Script, handles mainting data on generating attacks, as well as having static methods for processing attacks.
/// </summary>
public class Weapon : ProjectileSpawner
{
    public WeaponCategory weaponCategory;
    /// <summary>
    /// Indexed by the integer value of WeaponCategory, so entries must stay in the enum's
    /// declaration order; an enum value past the end of this array throws in weaponCategoryName.
    /// </summary>
    public static string[] WEAPON_CATEGORY_STRINGS = new string[] { "default", "seasonTwoWeapon", "weaponPackOne", "weaponPackTwo", "weaponPackThree", "weaponPackFour", "weaponPackFive", "weaponPackSix", "weaponPackSeven", "weaponPackEight", "weaponPackNine", "weaponPackTen", "allyWeapons" };

    public string weaponCategoryName
    {
        get
        {
            // For example, a category whose enum value is 2 yields "weaponPackOne".
            return WEAPON_CATEGORY_STRINGS[(int)weaponCategory];
        }
    }

    public Transform muzzleFlashPosition;
    public GameObject muzzleFlashPrefab;
    public AudioAndVolume[] rangedAttackSoundEffects;
    public AudioAndVolume[] loopSoundEffectLoop;
    public AudioAndVolume loopSoundEffectStart;
    public RangedAttack rangedAttack;

    public GameObject meleeAttackOrigin;
    public MeleeAttack meleeAttack;

    public int currencyValue = 100;
    public StartingAvalibilty startingAvalibility = StartingAvalibilty.NOT_OWNED_BY_DEFAULT;

    #region MiscConstants

    /// <summary>
    /// Hard-coded layer indices used as case labels in the layer switches below, while the masks
    /// those switches return are built from layer names.
    /// </summary>
    public const int SCENERY_LAYER = 18;
    public const int PLAYER_LAYER = 8;
    public const int PLAYER_PROJECTILE_LAYER = 9;
    public const int SQUADMATE_LAYER = 10;
    public const int ENEMY_LAYER = 11;
    public const int ENEMY_PROJECTILE_LAYER = 12;
    public const int ENVIROMENT_PROJECTILE_LAYER = 24;

    #endregion

    /// <summary>
    /// Generate a base ranged attack.
    /// </summary>
    public RangedAttack generateBaseRangedAttack()
    {
        return rangedAttack.GetClone();
    }

    /// <summary>
    /// Generate a base melee attack.
    /// </summary>
    public MeleeAttack generateBaseMeleeAttack()
    {
        return meleeAttack.GetClone();
    }

    /// <summary>
    /// Calculates a weapon power level using the formula based on:
    /// Weapon Power = (DPS * Range).
    /// </summary>
    public float powerLevel
    {
        get
        {
            // With no ranged attack the melee part is not counted either, so such a weapon always
            // reports 1.
            if(rangedAttack == null)
            {
                return 1;
            }

            float rangeFactor;
            float powerLevel;

            //normalizing 10 to 1
            rangeFactor = rangedAttack.range / 10;
            // Example: range 20 and ranged DPS 5 give 2 * 5 = 10; a melee radius of 2 with melee
            // DPS 10 then adds 0.2 * 10 = 2, for a power level of 12.
            powerLevel = rangedAttack.getDPS() * rangeFactor;

            //normalizing 10 to 1
            rangeFactor = meleeAttack.primaryDamageRadius / 10;
            powerLevel += meleeAttack.getDPS() * rangeFactor;

            return powerLevel;
        }
    }

    /// <summary>
    /// Fire a melee attack.
    /// </summary>
    public static void FireMeleeAttack(GameObject origin, MeleeAttack meleeAttack, string[] targetTags)
    {
        // Copied into a List so that invalid entries can be removed in place before sorting.
        List<GameObject> allCandidates = new List<GameObject>();

        allCandidates.AddRange(PrefabSpawner.FindGameObjectsWithTag(targetTags));

        for (int i = 0; i < allCandidates.Count; i++)
        {
            // Unity's == null is also true for destroyed objects. The i-- keeps the element that
            // shifts into slot i from being skipped.
            if (allCandidates[i] == null)
            {
                allCandidates.RemoveAt(i);
                i--;
                continue;
            }

            Actor actor = allCandidates[i].GetComponent<Actor>();

            if (actor == null || actor.IsDead)
            {
                allCandidates.RemoveAt(i);
                i--;
                continue;
            }
        }

        // The loop below relies on ascending distance order, because it stops at the first
        // candidate outside the larger radius.
        List<GameObjectAndDistance> allCandidates_Sorted = SortList.SortListByDistance(allCandidates, origin, true);

        // Squared so it can be compared with squared distances without a square root; primary 2
        // and secondary 3 give 9.
        float largestRadius = Mathf.Pow(Mathf.Max(meleeAttack.primaryDamageRadius, meleeAttack.secondaryDamageRadius), 2);

        for (int i = 0; i < allCandidates_Sorted.Count; i++)
        {
            if (allCandidates_Sorted[i].squareDistanceToObject < largestRadius)
            {
                Actor candidate = allCandidates_Sorted[i].objectInQuestion.GetComponent<Actor>();

                if (candidate != null)
                {
                    // Angle in degrees (0 to 180) between the origin's forward and the direction
                    // to the target's core. The arcs are compared against it directly, so an arc
                    // of 45 covers 45 degrees on either side of forward.
                    float angle = Mathf.Abs(Vector3.Angle(candidate.coreTransform.position - origin.transform.position, origin.transform.forward));

                    // Primary is tested first, so a target inside both zones takes only primary
                    // damage. Example: primary radius 2 and arc 30, secondary radius 4 and arc 90;
                    // a target 1.5 units away at 60 degrees fails the primary arc and takes
                    // secondary damage.
                    if (allCandidates_Sorted[i].squareDistanceToObject < meleeAttack.primaryDamageRadius * meleeAttack.primaryDamageRadius && angle < meleeAttack.primaryDamageArc)
                    {
                        // The impact direction is the unnormalized offset from the origin to the
                        // target's core.
                        Weapon.meleeAttackHit(true, allCandidates_Sorted[i].objectInQuestion, meleeAttack, candidate.coreTransform.position - origin.transform.position);
                    }
                    else if (allCandidates_Sorted[i].squareDistanceToObject < meleeAttack.secondaryDamageRadius * meleeAttack.secondaryDamageRadius && angle < meleeAttack.secondaryDamageArc)
                    {
                        Weapon.meleeAttackHit(false, allCandidates_Sorted[i].objectInQuestion, meleeAttack, candidate.coreTransform.position - origin.transform.position);
                    }
                }
            }
            else
            {
                //can break here because everything else is farther.
                break;
            }
        }
    }

    /// <summary>
    /// Handle the after-effect of a successful ranged hit.
    /// </summary>
    public static void rangedAttackHit(bool isPrimaryDamage, GameObject objectHit, RangedAttack attack, Vector3 impactDirection)
    {
        // Objects without an Actor take no damage and no effects.
        Actor actor = objectHit.GetComponent<Actor>();

        if (actor == null)
        {
            return;
        }

        // Damage is truncated to an int, so 7.9 becomes 7; this value is also what special effects
        // receive.
        int damage = isPrimaryDamage ? (int)attack.primaryDamage : (int)attack.secondaryDamage;

        actor.takeDamage(damage);

        //if its a knockback/knockdown we just apply force and don't have to keep track
        foreach (SpecialEffect s in attack.specialEffects)
        {
            // Each effect is rolled separately through doesEffect and is skipped if the actor
            // resists its type.
            if (s.doesEffect() && !actor.doesResist(s.specialType))
            {
                if (ESpecialType.KNOCK_BACK == s.specialType || ESpecialType.KNOCK_DOWN == s.specialType)
                {
                    // Knock back pushes with strength 0.25; knock down pushes with 0.5 and sets
                    // the third argument to true.
                    actor.applyForce(impactDirection, s.specialType == ESpecialType.KNOCK_BACK ? 0.25f : 0.5f, s.specialType == ESpecialType.KNOCK_DOWN, true);
                }
                else
                {
                    // Other effects are handed to the actor as a clone, with this hit's integer
                    // damage stored in weaponDamage.
                    SpecialEffect newSpecialEffect = s.clone();
                    newSpecialEffect.weaponDamage = damage;

                    actor.gainSpecialEffect(newSpecialEffect);
                }
            }
        }
    }

    /// <summary>
    /// Handle the after-effect of a successful melee hit.
    /// </summary>
    public static void meleeAttackHit(bool isPrimaryDamage, GameObject objectHit, MeleeAttack attack, Vector3 impactDirection)
    {
        // Same resolution as rangedAttackHit, but it reads damage and effects from a MeleeAttack.
        Actor actor = objectHit.GetComponent<Actor>();

        if(actor == null)
        {
            return;
        }

        int damage = isPrimaryDamage ? (int)attack.primaryDamage : (int)attack.secondaryDamage;

        actor.takeDamage(damage);

        //if its a knockback/knockdown we just apply force and don't have to keep track
        foreach (SpecialEffect s in attack.specialEffects)
        {
            if (s.doesEffect() && !actor.doesResist(s.specialType))
            {
                if (ESpecialType.KNOCK_BACK == s.specialType || ESpecialType.KNOCK_DOWN == s.specialType)
                {
                    actor.applyForce(impactDirection, s.specialType == ESpecialType.KNOCK_BACK ? 0.25f : 0.5f, s.specialType == ESpecialType.KNOCK_DOWN, true);
                }
                else
                {
                    SpecialEffect newSpecialEffect = s.clone();
                    newSpecialEffect.weaponDamage = damage;
                    
                    actor.gainSpecialEffect(newSpecialEffect);
                }
            }
        }
    }

    /// <summary>
    /// Fire a ranged attack at a target.
    /// </summary>
    public static void FireRangedAttack(ProjectileSpawner weaponScript, RangedAttack rangedAttack, Transform target, Vector3 targetLocation)
    {
        // Public entry point for a primary shot, with no extra rotation, no spawn offset and no
        // previous chain targets.
        FireRangedAttack(weaponScript, rangedAttack, target, targetLocation, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// Used both for primary shots and, recursively, for each sub-projectile. In that case the
    /// rotation modifier, spawn offset and chain list come from FireRangedAttackSubProjectiles.
    /// </summary>
    private static void FireRangedAttack(ProjectileSpawner weaponScript, RangedAttack rangedAttack, Transform target, Vector3 targetLocation, Vector3 rotationEulerModifier, Vector3 spawnPointOffset, List<GameObject> previousChainTargets = null)
    {
        GameObject projectile = PrefabSpawner.Spawn(rangedAttack.projectilePrefab, weaponScript.projectileSpawnpoint.position + spawnPointOffset, weaponScript.projectileSpawnpoint.rotation);

        // Overwrites any z passed in with the negated current roll, so adding the modifier cancels
        // the projectile's roll. A spawn roll of 15 gives z = -15, and the roll ends at 0.
        rotationEulerModifier.z = -projectile.transform.eulerAngles.z;

        if(rotationEulerModifier != Vector3.zero)
        {
            projectile.transform.eulerAngles += rotationEulerModifier;
        }

        // The layer follows the owner's faction; an owner on layer 11 (enemy) produces a
        // projectile on layer 12.
        projectile.layer = Weapon.GetLayerFromOwnerLayerForProjectile(weaponScript.gameObject.layer);

        Projectile projectileScript = projectile.GetComponent<Projectile>();

        Vector3 tempEulers = Vector3.zero;

        // With a target and non-arc locomotion, the projectile is initialized with a Transform to
        // follow. Arc shots and shots without a target use the fixed targetLocation instead.
        if (target != null && rangedAttack.locomotion != ERangedAttackLocomotion.ARC)
        {
            // Make the projectile target the target's core
            Actor targetActor = target.GetComponent<Actor>();

            Transform aimTarget = null;

            // Forced straight shots, targets without an Actor and Bolt projectiles aim at the
            // target transform itself. All others get an aim point from getAimTarget, using the
            // attack's accuracy and projectile speed.
            if (rangedAttack.doForceStreightShots || targetActor == null || projectileScript as Bolt != null) //raycasts don't need to do this, save the performance. Also, sub projectiles that dont home don't need this either.
            {
                aimTarget = target;
            }
            else
            {
                aimTarget = targetActor.getAimTarget(weaponScript.projectileSpawnpoint, rangedAttack.aimingAccuracy, rangedAttack.projectileSpeed);
                // tempEulers records the rotation change caused by LookAt and the roll reset. It
                // is later passed to the sub-projectiles, so a spread fans out around the aimed
                // direction; a turn from yaw 0 to 20 gives a y of 20.
                tempEulers = projectile.transform.eulerAngles;
                projectile.transform.LookAt(aimTarget.position);
                rotationEulerModifier.z = -projectile.transform.eulerAngles.z;

                if (rotationEulerModifier != Vector3.zero)
                {
                    projectile.transform.eulerAngles += rotationEulerModifier;
                }

                tempEulers = projectile.transform.eulerAngles - tempEulers;
            }

            projectileScript.init(weaponScript.projectileSpawnpoint, aimTarget, rangedAttack, previousChainTargets, rangedAttack.targetTags);
        }
        else
        {
            projectileScript.init(weaponScript.projectileSpawnpoint, targetLocation, rangedAttack, previousChainTargets, rangedAttack.targetTags);
        }

        // Sub-projectiles are fired at launch only for NONE and SPREAD; PARALLEL, CLUSTER and
        // CHAIN are not fired from here.
        if (rangedAttack.numberOfSubProjectiles > 0 && rangedAttack.subProjectiles != null && rangedAttack.subProjectiles.Length > 0)
        {
            if (rangedAttack.subProjectileType == ESubProjectileType.NONE || rangedAttack.subProjectileType == ESubProjectileType.SPREAD)
            {
	            // A tracked target's current position replaces targetLocation.
	            FireRangedAttackSubProjectiles(weaponScript, rangedAttack, target, target == null ? targetLocation : target.position, projectile, previousChainTargets, Vector3.zero, tempEulers);
            }
        }
    }

    /// <summary>
    /// Fire an attacks sub-projectiles.
    /// </summary>
	public static void FireRangedAttackSubProjectiles(ProjectileSpawner weaponScript, RangedAttack rangedAttack, Transform target, Vector3 targetLocation, GameObject projectile, List<GameObject> previousChainTargets, Vector3 rotationalMod)
	{
		// Overload with a zero collision normal, so sub-projectiles start with no spawn offset.
		FireRangedAttackSubProjectiles(weaponScript, rangedAttack, target, targetLocation, projectile, previousChainTargets, Vector3.zero, rotationalMod);
	}

    /// <summary>
    /// Fire an attacks sub-projectiles.
    /// </summary>
    public static void FireRangedAttackSubProjectiles(ProjectileSpawner weaponScript, RangedAttack rangedAttack, Transform target, Vector3 targetLocation, GameObject projectile, List<GameObject> previousChainTargets, Vector3 collisionNormal, Vector3 rotationalMod)
    {
        // gyro is a temporary empty GameObject at the spawnpoint, rotated to work out directions
        // for non-homing sub-projectiles. It is created only when the type is not NONE and at
        // least one sub-projectile is non-homing, and it is destroyed on both exit paths.
        Transform gyro = null;

        bool hadToMakeGyro = false;

        if (rangedAttack.subProjectileType != ESubProjectileType.NONE)
        {
            for(int i = 0; i < rangedAttack.subProjectiles.Length; i++)
            {
                if(rangedAttack.subProjectiles[i].locomotion != ERangedAttackLocomotion.HOMING)
                {
                    gyro = (new GameObject()).transform;
                    gyro.gameObject.name = "tempSubProjectileTargetingGyro";
                    gyro.position = weaponScript.projectileSpawnpoint.position;
                    hadToMakeGyro = true;
                    break;
                }
            }
        }

        List<GameObject> allChainCandidates = null;
        List<GameObject> chainCandidates = null;

        // For CHAIN, the exclusion list starts with the previous chain targets plus the current
        // target, and each newly chosen target is appended. That list is passed into every
        // recursive shot, so later links skip those targets. For other types it stays null and no
        // chain history is carried.
        if (rangedAttack.subProjectileType == ESubProjectileType.CHAIN)
        {
            chainCandidates = new List<GameObject>();

            if (previousChainTargets != null)
            {
                chainCandidates.AddRange(previousChainTargets);
            }

            if (target != null)
            {
                chainCandidates.Add(target.gameObject);
            }

            allChainCandidates = new List<GameObject>();
            allChainCandidates.AddRange(PrefabSpawner.FindGameObjectsWithTag(rangedAttack.targetTags));
        }

        for (int i = 0; i < rangedAttack.numberOfSubProjectiles; i++)
        {
            Vector3 eulerAdjust = Vector3.zero;
            Vector3 spawnPointOffset = collisionNormal;

            // Splits the shots into a left half and a right half at increasing offsets. With 4
            // shots (half = 2), i = 0, 1 give units 1, 2 on the left and i = 2, 3 give units 1, 2
            // on the right. A single shot gets units 1 on the right side.
            bool sideOfCenter = i >= (rangedAttack.numberOfSubProjectiles / 2);

            float units = rangedAttack.numberOfSubProjectiles == 1 ? 1 : (i % (rangedAttack.numberOfSubProjectiles / 2)) + 1;

            RangedAttack currentSubProjectile = null;

            // CYCLE takes i modulo the array length; RANDOM picks uniformly. PING_PONG reverses
            // direction on every pass, so a length of 3 gives indices 0, 1, 2, 2, 1, 0 for i = 0
            // to 5.
            switch (rangedAttack.subprojectileOrder)
            {
                case ESubProjectileOrder.CYCLE:
                    currentSubProjectile = rangedAttack.subProjectiles[i % rangedAttack.subProjectiles.Length];
                    break;
                case ESubProjectileOrder.RANDOM:
                    currentSubProjectile = rangedAttack.subProjectiles[Mathf.FloorToInt(Random.Range(0, rangedAttack.subProjectiles.Length))];
                    break;
                case ESubProjectileOrder.PING_PONG:
                    bool frontToBack = Mathf.Floor((float)i / rangedAttack.subProjectiles.Length) % 2 == 0;
                    int index = i % rangedAttack.subProjectiles.Length;
                    currentSubProjectile = rangedAttack.subProjectiles[frontToBack ? index : rangedAttack.subProjectiles.Length - 1 - index];
                    break;
            }
            
            switch (rangedAttack.subProjectileType)
            {
                case ESubProjectileType.SPREAD:
                    // Yaw offset = units * variation * side; a variation of 10 with 4 shots gives
                    // -10, -20, +10, +20. Non-homing shots aim at a point 3 times the
                    // sub-projectile's own variation ahead along the turned gyro, and the target
                    // is dropped so a fixed location is used. Homing shots keep the target.
                    eulerAdjust.y = units * rangedAttack.degreesOrDistanceVariation * (sideOfCenter ? 1 : -1);

                    if (currentSubProjectile.locomotion != ERangedAttackLocomotion.HOMING)
                    {
                        gyro.eulerAngles = weaponScript.projectileSpawnpoint.eulerAngles + eulerAdjust;
                        targetLocation = weaponScript.projectileSpawnpoint.position + (gyro.forward * 3 * currentSubProjectile.degreesOrDistanceVariation);
                        target = null;
                    }

                    break;
                case ESubProjectileType.PARALLEL:
                    // A sideways offset along the spawnpoint's right replaces the collision-normal
                    // offset; a variation of 0.5 with 4 shots gives -0.5, -1, +0.5, +1 units.
                    spawnPointOffset = weaponScript.projectileSpawnpoint.transform.right * units * rangedAttack.degreesOrDistanceVariation * (sideOfCenter ? 1 : -1);
                    break;
                case ESubProjectileType.CLUSTER:
                    // Shots are spaced evenly around a full turn, so 6 shots get yaws of 0, 60,
                    // ..., 300. Non-homing shots aim 3 units out, and straight-line ones also
                    // spawn 1.5 units out in that direction.
                    eulerAdjust.y = i * (360f / rangedAttack.numberOfSubProjectiles);

                    if (currentSubProjectile.locomotion != ERangedAttackLocomotion.HOMING)
                    {
                        gyro.rotation = weaponScript.projectileSpawnpoint.rotation;
                        gyro.eulerAngles += eulerAdjust;
                        targetLocation = weaponScript.projectileSpawnpoint.position + (gyro.forward * 3);
                        spawnPointOffset = currentSubProjectile.locomotion == ERangedAttackLocomotion.STRAIGHT_LINE ? gyro.forward * 1.5f : Vector3.zero;
                        target = null;
                    }
                    break;
                case ESubProjectileType.CHAIN:
                    // The sub-projectile's range is used as the search radius and its variation as
                    // the maximum angle from the spawnpoint's forward. Targets already in
                    // chainCandidates are excluded.
                    Transform newSubTarget = SelectTarget(allChainCandidates.ToArray(), chainCandidates, currentSubProjectile.range, weaponScript.projectileSpawnpoint, currentSubProjectile.degreesOrDistanceVariation);

                    if (newSubTarget != null)
                    {
                        chainCandidates.Add(newSubTarget.gameObject);
                        target = newSubTarget;

                        if (currentSubProjectile.locomotion != ERangedAttackLocomotion.HOMING)
                        {
                            Actor newSubTargetActor = newSubTarget.gameObject.GetComponent<Actor>();
                            // For an actor, the aim point uses accuracy 1 and speed 5. The spawn
                            // offset becomes one unit toward the target.
                            gyro.LookAt(newSubTargetActor == null ? target : newSubTargetActor.getAimTarget(null, 1, 5));
                            spawnPointOffset = gyro.forward;

                            if (newSubTargetActor == null)
                            {
                                spawnPointOffset.y = 0; //setting y to 0 only if its non actor, so it scatter shot won't doe because actors usually do have an offset
                            }
                        }
                    }
                    else
                    {
                        // If no new chain target is found, the whole burst stops and the remaining
                        // sub-projectiles are not fired. The gyro is destroyed first.
                        if (hadToMakeGyro)
                        {
                            Destroy(gyro.gameObject);
                        }
                        return;
                    }
                    break;
            }

            // The parent's target tags are written onto the template element in subProjectiles
            // itself.
            currentSubProjectile.targetTags = rangedAttack.targetTags;

            // Adds the per-shot adjustment to the rotation inherited from the parent. This call
            // can itself fire the sub-projectile's own sub-projectiles.
            FireRangedAttack(weaponScript, currentSubProjectile, target, targetLocation, eulerAdjust + rotationalMod, spawnPointOffset, chainCandidates);
        }

        if (hadToMakeGyro)
        {
            Destroy(gyro.gameObject);
        }
    }

    /// <summary>
    /// select a target based on a list of candidates, and various filters on max range and degrees, as well as specify an existing target to bias towards.
    /// </summary>
    public static Transform SelectTarget(GameObject[] targets, float range, Transform firingPosition, float maxDegreesVariance, GameObject existingTarget = null)
    {
        // Overload with no exclusion list.
        return SelectTarget(targets, null, range, firingPosition, maxDegreesVariance, existingTarget);
    }

    /// <summary>
    /// select a target based on a list of candidates, and various filters on exclusion list, max range and degrees, as well as specify an existing target to bias towards.
    /// </summary>
    public static Transform SelectTarget(GameObject[] targets, List<GameObject> excludeList, float range, Transform firingPosition, float maxDegreesVariance, GameObject existingTarget = null)
    {
        // Works on a copy, so removals leave the caller's array unchanged. Remove drops only the
        // first occurrence, so duplicates in targets can survive the exclusion.
        List<GameObject> consideredObjects = new List<GameObject>(targets);

        if (excludeList != null)
        {
            foreach (GameObject g in excludeList)
            {
                if (consideredObjects.Contains(g))
                {
                    consideredObjects.Remove(g);
                }
            }
        }

        for (int i = 0; i < consideredObjects.Count; i++)
        {
            // Null, destroyed, inactive and dead-actor objects are dropped; objects without an
            // Actor are kept.
            if (consideredObjects[i] == null || !consideredObjects[i].activeInHierarchy)
            {
                consideredObjects.RemoveAt(i);
                i--;

                continue;
            }

            Actor actor = consideredObjects[i].GetComponent<Actor>();

            if (actor != null && actor.IsDead)
            {
                consideredObjects.RemoveAt(i);
                i--;
            }
        }

        // Angles are measured on the XZ plane, so height differences do not affect the arc check.
        Vector2 firingPosition_v2 = new Vector2(firingPosition.position.x, firingPosition.position.z);
        Vector2 forward_v2 = new Vector2(firingPosition.forward.x, firingPosition.forward.z);

        float squareRange = Mathf.Pow(range, 2);

        GameObjectAndDistance tempObjectAndDistanceHolder;

        bool existingTargetIsValid = false;

        // If the existing target is still valid, squareRange shrinks to a quarter of its squared
        // distance, which is half its distance. Example: existing target at 8 units (64), range 20
        // (400): squareRange becomes 16, so a replacement must be within 4 units. The existing
        // target itself then fails the filter below, which is why it is returned separately when
        // nothing else remains.
        if (existingTarget != null && consideredObjects.Count != 0)
        {
            for(int i = consideredObjects.Count - 1; i >= 0; i--)
            {
                if(consideredObjects[i] != existingTarget)
                {
                    continue;
                }

                tempObjectAndDistanceHolder = new GameObjectAndDistance(consideredObjects[i], firingPosition.gameObject);

                if (tempObjectAndDistanceHolder.squareDistanceToObject >= squareRange)
                {
                    break;
                }

                // A variance of 0 or less, or 180 or more, turns the arc filter off.
                if (maxDegreesVariance < 180 && maxDegreesVariance > 0)
                {
                    Vector2 targetPosition_v2 = new Vector2(consideredObjects[i].transform.position.x, consideredObjects[i].transform.position.z);

                    if (Mathf.Abs(Vector2.Angle(targetPosition_v2 - firingPosition_v2, forward_v2)) <= maxDegreesVariance)
                    {
                        squareRange = Mathf.Min(tempObjectAndDistanceHolder.squareDistanceToObject * 0.25f, squareRange); //reducing by 50% before sqared, or 25% after.
                        existingTargetIsValid = true;
                    }
                }
                else
                {
                    squareRange = Mathf.Min(tempObjectAndDistanceHolder.squareDistanceToObject * 0.25f, squareRange); //reducing by 50% before sqared, or 25% after.
                    existingTargetIsValid = true;
                }

                break;
            }
        }

        // Walks backward so RemoveAt does not shift entries that have not been visited yet.
        for (int i = consideredObjects.Count - 1; i >= 0; i--)
        {
            tempObjectAndDistanceHolder = new GameObjectAndDistance(consideredObjects[i], firingPosition.gameObject);

            if (tempObjectAndDistanceHolder.squareDistanceToObject > squareRange)
            {
                consideredObjects.RemoveAt(i);
            }
            else if (maxDegreesVariance < 180 && maxDegreesVariance > 0)
            {
                Vector2 targetPosition_v2 = new Vector2(consideredObjects[i].transform.position.x, consideredObjects[i].transform.position.z);

                if (Mathf.Abs(Vector2.Angle(targetPosition_v2 - firingPosition_v2, forward_v2)) > maxDegreesVariance)
                {
                    consideredObjects.RemoveAt(i);
                }
            }
        }

        if (existingTargetIsValid && consideredObjects.Count == 0)
        {
            return existingTarget.transform;
        }

        // Picks uniformly at random among the survivors rather than the nearest one. Random.Range
        // with ints excludes the maximum, so the index stays in bounds. Returns null when none
        // remain.
        return consideredObjects.Count == 0 ? null : consideredObjects[Random.Range(0, consideredObjects.Count)].transform;
    }

    /// <summary>
    /// Get the avalible layer objects that are valid targets, given firing object's layer.
    /// </summary>
    public static int GetLayerMaskFromLayerForTargetingRaycast(int layer)
    {
        // Player-side layers (8, 9, 10) hit Enemy, Default, Scenery and DestructableItem.
        // Enemy-side layers (11, 12) hit Player, PlayerAlly, Default and Scenery. Scenery hits all
        // three character layers.
        switch (layer)
        {
            case PLAYER_LAYER:
            case PLAYER_PROJECTILE_LAYER:
            case SQUADMATE_LAYER:
                return (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Scenery")) | (1 << LayerMask.NameToLayer("DestructableItem"));
            case ENEMY_LAYER:
            case ENEMY_PROJECTILE_LAYER:
                return (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("PlayerAlly")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Scenery"));
            case SCENERY_LAYER:
                return (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("PlayerAlly")) | (1 << LayerMask.NameToLayer("Enemy"));
            default:
                return 0; //we will assume this means it needs to hit everything
        }
    }

    /// <summary>
    /// Gets the layer for a projectile based on the owners layer.
    /// </summary>
    public static int GetLayerFromOwnerLayerForProjectile(int ownerLayer)
    {
        // Sub-projectiles take their layer from the spawner, not from the parent projectile. Any
        // unlisted layer falls through to the environment projectile layer, 24.
        switch (ownerLayer)
        {
            case PLAYER_LAYER:  //player
            case PLAYER_PROJECTILE_LAYER:  //player projectile
            case SQUADMATE_LAYER: //player squadmate projectile
                return PLAYER_PROJECTILE_LAYER; //player projectile

            case ENEMY_LAYER: //enemy
            case ENEMY_PROJECTILE_LAYER: //enemy projectile
                return ENEMY_PROJECTILE_LAYER; //enemy projectile

            case SCENERY_LAYER: //scenery
            default:
                return ENVIROMENT_PROJECTILE_LAYER; //scenery projectile
        }
    }

    /// <summary>
    /// returns a int that has editor and default only
    /// </summary>
    public static int GetLayerMaskForDefaultOnly()
    {
        return (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Scenery"));
    }

    /// <summary>
    /// Unity calls this while the object is selected in the editor, so sub-projectile values are
    /// re-copied each time gizmos redraw.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (rangedAttack == null)
        {
            return;
        }

        rangedAttack.CopyValuesToSubprojectiles();
    }
}
