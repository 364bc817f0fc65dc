/*
 * Runs a combat enemy each frame: it picks a tagged object to walk toward, picks a visible
 * in-range target to attack, and passes melee or ranged firing to its WeaponAutoFire components.
 * init resets the per-life state and must run before Update, because it computes the largest melee
 * and weapon ranges that both target choice and attack choice compare against. Update runs the
 * dying animation, or else movement, target, aim and attack updates in that order, with knock-back
 * simulated first. Lethal damage in takeDamage leads to onDeath, which fires any death attacks and
 * then plays the dying animation through updateDeath or goes straight to onFinalDeath, which
 * despawns the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class CombatAI : Actor {
    /// <summary>
    /// Seconds after init during which updateAttackTarget only counts down and picks no target.
    /// </summary>
    private const float INITIAL_ANIM_DELAY = 2.0f;

    public string[] movementTargetTags;
    /// <summary>
    /// MELEE_ONLY makes target search use melee range and blocks ranged fire; MIXED skips the melee
    /// branch in updateAttack.
    /// </summary>
    public EAttackType attackType = EAttackType.DISTANCE_DETERMINES;
    /// <summary>
    /// When set, takeDamage always takes the explode path on death, whatever the damage.
    /// </summary>
    public bool alwaysExplodeOnDeath;
    /// <summary>
    /// When set and an aim target exists, updateMoveTarget strafes to a point beside the target
    /// instead of standing still.
    /// </summary>
    public bool canRunAndShoot;

    public string knockDownAnimName = string.Empty;
    public string dyingAnimName = string.Empty;
    protected bool hasIndirectAttack;
    protected bool isBeingKnockedBack;
    protected bool isBeingKnockedDown;
    protected bool isDying;
    protected Vector3 knockBackVelocity;
    protected NavMeshHit knockBackNavMeshHit;
    protected AnimationState knockDownAnim;
    protected AnimationState dyingAnim;
    /// <summary>
    /// Seconds since the dying animation started; updateDeath compares it with the clip length.
    /// </summary>
    protected float deathTimer = 0.0f;
    protected float maxWeaponRange;
    protected float maxMeleeRange;
    /// <summary>
    /// Squared ranges so updateAttack can compare against squared distances without a square root.
    /// </summary>
    protected float squareMaxWeaponRange;
    protected float squareMaxMeleeRange;
    public float movementTargetUpdateTime = 0.8f;
    public float firingTargetUpdateTime = 1.5f;
    protected float currentMovementTargetUpdateTime;
    protected float currentFiringTargetUpdateTime;
    protected float initialAnimationTimer = INITIAL_ANIM_DELAY;
    /// <summary>
    /// Grace time in seconds before dieQuietly runs for an actor that reports dead but has no dying
    /// animation playing.
    /// </summary>
    protected float deathConfirmation = 1.0f;
    /// <summary>
    /// Reused search buffer; every search clears it before filling it.
    /// </summary>
    protected List<GameObject> targets = new List<GameObject>();
    protected bool isFiringEnabled = true;
    protected bool isMeleeEnabled = true;
    protected bool isMovingEnabled = true;
    protected GameObject currentMovementTarget;
    protected bool hasKnockDownAnim;
    /// <summary>
    /// True if the last updateAttack saw a live target, so losing it stops fire only once.
    /// </summary>
    protected bool hadAimTarget;
    protected AnimationControls animationControls;
    public GameObject destroyedPrefab;

    protected float FiringTargetUpdateTime {
        // Random interval between 66% and 134% of the setting: with 1.5 it lies between 0.99 and
        // 2.01 seconds.
        get { return (firingTargetUpdateTime * 0.66f) + (firingTargetUpdateTime * (Random.value * 0.68f)); }
    }
    /// <summary>
    /// Same spread for movement: with 0.8 the interval lies between 0.528 and 1.072 seconds.
    /// </summary>
    protected float MovementTargetUpdateTime {
        get { return (movementTargetUpdateTime * 0.66f) + (movementTargetUpdateTime * (Random.value * 0.68f)); }
    }

    public override void init() {

        // Aim and core points fall back to the "root/waist" child when not assigned, and are set
        // before base.init runs.
        if (aimTargetTransform == null) {
            aimTargetTransform = transform.Find("root/waist");
        }
        if (coreTransform == null) {
            coreTransform = transform.Find("root/waist");
        }

        base.init();

        isDying = false;
        isDead = false;
        isBeingKnockedBack = false;
        deathConfirmation = 1.0f;

        isFiringEnabled = true;
        isMeleeEnabled = true;
        isMovingEnabled = true;

        BasicAnimationControls basicCtrl = gameObject.GetComponent<BasicAnimationControls>();
        if (basicCtrl != null) {
            basicCtrl.enabled = true;
        }

        animationControls = gameObject.GetComponent<AnimationControls>();
        if (animationControls != null) {
            animationControls.enabled = true;
        }
        // Restarting the delay holds off target search for another two seconds after each init.
        initialAnimationTimer = INITIAL_ANIM_DELAY;
        startAnimatingUpper();

        collider.enabled = true;

        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        if (navMeshAgent != null) {
            navMeshAgent.enabled = true;
            // Agent speed is a tenth of currentSpeed and acceleration is 87.5% of that:
            // currentSpeed 35 gives 3.5 and 3.0625.
            navMeshAgent.speed = currentSpeed / 10.0f;
            navMeshAgent.acceleration = navMeshAgent.speed * 0.875f;
            // The destination is the actor's own position, so it stands still until
            // updateMoveTarget chooses a target.
            navMeshAgent.destination = transform.position;
            navMeshAgent.angularSpeed = 240;
        }

        currentMovementTargetUpdateTime = MovementTargetUpdateTime;
        currentFiringTargetUpdateTime = FiringTargetUpdateTime;
        currentAimTarget = null;

        // Ranges must be known before the first updateAttackTarget and updateAttack.
        refreshMaxRanges();

        if (animation != null) {
            if(dyingAnimName != null && dyingAnimName.Length > 0 && animation[dyingAnimName] != null) {
                animation.Stop(dyingAnimName);
                dyingAnim = animation[dyingAnimName];
                // The clip plays on layer 3; updateDeath freezes it by setting speed to 0 once
                // deathTimer passes its length.
                dyingAnim.wrapMode = WrapMode.PingPong;
                dyingAnim.layer = 3;
            }

            hasKnockDownAnim = (knockDownAnimName != null && knockDownAnimName.Length > 0 && animation[knockDownAnimName] != null);
            if (hasKnockDownAnim) {
                animation.Stop(knockDownAnimName);
                knockDownAnim = animation[knockDownAnimName];
                // ClampForever holds the last knock-down frame until updateKnockBack stops the
                // clip on landing.
                knockDownAnim.wrapMode = WrapMode.ClampForever;
                knockDownAnim.layer = 3;
            }
        }
    }

    /// <summary>
    /// Takes the largest ranged range and the largest melee primary radius over all weapons' next
    /// attacks; with no weapons both stay 0, so no target is ever in range. hasIndirectAttack is
    /// only ever set here, never cleared.
    /// </summary>
    protected void refreshMaxRanges() {
        maxWeaponRange = 0;
        maxMeleeRange = 0;

        foreach(WeaponAutoFire w in weaponAutoFireScripts) {
            if (w.nextRangedAttack.locomotion == ERangedAttackLocomotion.ARC) {
                hasIndirectAttack = true;
            }
            maxWeaponRange = Mathf.Max(w.nextRangedAttack.range, maxWeaponRange);

            maxMeleeRange = Mathf.Max(w.nextMeleeAttack.primaryDamageRadius, maxMeleeRange);
        }
        // For example, a melee radius of 3 gives 9 and a weapon range of 20 gives 400.
        squareMaxMeleeRange = Mathf.Pow(maxMeleeRange, 2);
        squareMaxWeaponRange = Mathf.Pow(maxWeaponRange, 2);
    }

    void Update() {
        // A dead actor with no dying animation running does nothing else; after deathConfirmation
        // (1 second) runs out it calls dieQuietly once.
        if (IsDead && !isDying) {
            if (deathConfirmation > 0) {
                deathConfirmation -= Time.deltaTime;
                if (deathConfirmation <= 0) {
                    dieQuietly();
                }
            }

            return;
        }
        // Knock-back runs before the dying check, so a dying actor can still be flung.
        if (isBeingKnockedBack) {
            updateKnockBack();
        }
        if (isDying) {
            updateDeath();
        } else {
            updateSpecialConditions();

            if (navMeshAgent != null && navMeshAgent.enabled) {
                updateMoveTarget();
            }
            updateMovementOffset();

            // Order matters: updateAttack uses the currentAimTarget that updateAttackTarget has
            // just chosen this frame.
            updateAttackTarget();
            updateAiming();
            updateAttack();
        }

        // Falling below the wave manager's killHeight deals int.MaxValue damage. takeDamage clamps
        // health to 0, and because the damage exceeds twice startingHealth, the actor explodes.
        if (!isDead && EnemyWaveManager.Instance != null) {
            if (transform.position.y < EnemyWaveManager.Instance.killHeight) {
                takeDamage(int.MaxValue);
            }
        }
    }

    /// <summary>
    /// Ballistic knock-back. Gravity is added to the velocity; x and z snap to the nearest walkable
    /// nav mesh point within 10 units; y is integrated freely, so the arc can rise above the mesh.
    /// </summary>
    private void updateKnockBack() {
        if (isBeingKnockedDown) {
            if (hasKnockDownAnim) {
                animation.CrossFade(knockDownAnimName);
            }
        }

        knockBackVelocity += Physics.gravity * Time.deltaTime;
        Vector3 moveVec = ((knockBackVelocity) * Time.deltaTime);
        Vector3 newPos = transform.position;
        NavMesh.SamplePosition(transform.position + moveVec, out knockBackNavMeshHit, 10, PrefabSpawner.navMeshAgentWalkableMask);

        // A zero hit position counts as a miss as well, so x and z stay where they are.
        bool knownNavPosition = knockBackNavMeshHit.hit && knockBackNavMeshHit.position != Vector3.zero;
        if (!knownNavPosition) {
            if (Debug.isDebugBuild) {
                Debug.Log("CombatAI [" + gameObject.name + "] is more than 10 units away from the nav mesh. (Oh dear god how did we got more than 10 units away from the nav mesh!?!)");
            }
        } else {
            newPos.x = knockBackNavMeshHit.position.x;
            newPos.z = knockBackNavMeshHit.position.z;
        }
        newPos.y = (transform.position.y + moveVec.y);
        transform.position = newPos;
        // Landing is detected only while falling, and only when the actor is at or below the
        // sampled mesh height.
        if (knockBackVelocity.y <= 0 && knownNavPosition) {
            if (knockBackNavMeshHit.position.y >= transform.position.y) {
                isBeingKnockedBack = false;
                // The agent is re-enabled only for a living actor.
                if (!isDead && navMeshAgent != null && !navMeshAgent.enabled) {
                    navMeshAgent.enabled = true;
                }
                if (isBeingKnockedDown) {
                    animation.Stop(knockDownAnimName);
                    if (knockDownAnim != null) {
                        BasicAnimationControls basicCtrl = gameObject.GetComponent<BasicAnimationControls>();
                        if (basicCtrl != null && false == basicCtrl.enabled) {
                            basicCtrl.enabled = true;
                        }

                        if (animationControls != null) {
                            animationControls.enabled = true;
                        }
                    }
                    isBeingKnockedDown = false;
                    // Re-enables the firing and melee that applyForce turned off for the
                    // knock-down.
                    setCanFire(true);
                    setCanMelee(true);
                }
            }
        }
    }

    /// <summary>
    /// Every MovementTargetUpdateTime seconds, this searches firingTargetTags and sorts the results
    /// by distance. With no target to aim at, or as melee-only, it heads for sortedTargets[0]. With
    /// an aim target it either strafes or holds still.
    /// </summary>
    protected virtual void updateMoveTarget() {
        if(navMeshAgent == null || !navMeshAgent.enabled) {
            return;
        }
        if (!isMovingEnabled && navMeshAgent != null) {
            navMeshAgent.destination = transform.position;
            return;
        }
        // Speed is refreshed every frame, so changes to currentSpeed take effect at once.
        navMeshAgent.speed = currentSpeed / 10.0f;
        if (currentMovementTargetUpdateTime > 0) {
            currentMovementTargetUpdateTime -= Time.deltaTime;
        } else {
            currentMovementTargetUpdateTime = MovementTargetUpdateTime;

            targets.Clear();
            PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
            List<GameObjectAndDistance> sortedTargets = SortList.SortListByDistance(targets, gameObject, true);
            if(sortedTargets == null || sortedTargets.Count == 0) {
                navMeshAgent.destination = transform.position;
                return;
            }

            if (currentAimTarget != null && attackType != EAttackType.MELEE_ONLY) {
                if (canRunAndShoot) {
                    // The gyro first faces the aim target on the horizontal plane, then moves onto
                    // the target and yaws 80 to 170 degrees either way. The destination lies along
                    // its new forward, at the distance of sortedTargets[0]. A 90-degree turn gives
                    // a flank point; 170 degrees points almost back toward this actor.
                    aimingGyro.position = transform.position;
                    Vector3 targetPosition = currentAimTarget.transform.position;
                    targetPosition.y = aimingGyro.position.y;
                    aimingGyro.LookAt(targetPosition);

                    aimingGyro.position = currentAimTarget.transform.position;
                    float deg = (Random.value > 0.5f ? 1.0f : -1.0f) * ((Random.value * 90.0f) + 80.0f);
                    aimingGyro.eulerAngles += new Vector3(0, deg, 0);
                    navMeshAgent.destination = aimingGyro.position + (aimingGyro.forward *  Mathf.Sqrt(sortedTargets[0].squareDistanceToObject));
                    // Doubles the interval just drawn, so each strafe point is held about twice as
                    // long.
                    currentMovementTargetUpdateTime *= 2;
                } else {
                    navMeshAgent.destination = transform.position;
                }
            } else {
                navMeshAgent.destination = sortedTargets[0].objectInQuestion.transform.position;
            }
        }
    }
    /// <summary>
    /// After the initial delay, every FiringTargetUpdateTime seconds this takes the first in-range
    /// candidate in sorted order that has line of sight. With an arcing attack, line of sight is
    /// skipped. If no candidate qualifies, it clears the target.
    /// </summary>
    protected virtual void updateAttackTarget() {
        if (initialAnimationTimer > 0) {
            initialAnimationTimer -= Time.deltaTime;
            return;
        }
        // With no weapons, or with both melee and firing disabled, the target is dropped every
        // frame.
        if (weaponScripts == null || weaponScripts.Length == 0 || (!isFiringEnabled && !isMeleeEnabled)) {
            currentAimTarget = null;
            startAnimatingUpper();
            return;
        }
        if (currentFiringTargetUpdateTime > 0) {
            currentFiringTargetUpdateTime -= Time.deltaTime;
        } else {
            currentFiringTargetUpdateTime = FiringTargetUpdateTime;

            // Example: MIXED with ranged 20 and melee 3 searches within 20; MELEE_ONLY with the
            // same weapons searches within 3.
            float attackRange = attackType == EAttackType.MELEE_ONLY ? maxMeleeRange : maxWeaponRange;
            float squareAttackRange = attackRange * attackRange;

            targets.Clear();
            PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
            List<GameObjectAndDistance> validTargets = SortList.GetTargetsInRangeSorted(targets, gameObject, attackRange, true);
            if (validTargets.Count >= 0) {
                for (int i = 0; i < validTargets.Count; i++) {
                    if (hasIndirectAttack || checkLineOfSight(validTargets[i].objectInQuestion, attackRange)) {
                        if (currentAimTarget == null) {
                            // Zeroing the movement timer on a new target makes updateMoveTarget
                            // re-plan on the next frame (strafe or stop).
                            currentMovementTargetUpdateTime = 0;
                        }
                        currentAimTarget = validTargets[i].objectInQuestion;
                        // This also calls ceaseFire on every weapon; updateAttack, which runs
                        // later in the same frame, resumes firing.
                        stopAnimatingUpper();
                        return;
                    }
                }
            }
            currentAimTarget = null;
            startAnimatingUpper();
        }
    }
    /// <summary>
    /// Upper-body idle animation resumes only while the actor is not aiming.
    /// </summary>
    protected virtual void startAnimatingUpper() {
        if (!isAiming && animationControls != null && animationControls.enabled) {
            animationControls.startAnimatingUpper();
        }
    }
    protected virtual void stopAnimatingUpper() {
        if (animationControls != null && animationControls.enabled) {
            animationControls.stopAnimatingUpper();
        }
        int i = weaponAutoFireScripts.Length - 1;
        for (; i >= 0; i--) {
            weaponAutoFireScripts[i].ceaseFire();
        }
    }

    /// <summary>
    /// Chooses per weapon each frame, using the actor-wide maximum ranges rather than that weapon's
    /// own. For example, with squared distance 4 and squareMaxMeleeRange 9, every weapon runs melee
    /// and none fires that frame.
    /// </summary>
    protected virtual void updateAttack() {
        if (currentAimTarget == null || !currentAimTarget.active) {
            // On first losing the target: stop all fire and zero the firing timer, so a new search
            // runs next frame.
            if (hadAimTarget) {
                hadAimTarget = false;
                currentFiringTargetUpdateTime = 0;
                int i = weaponAutoFireScripts.Length - 1;
                for (; i >= 0; i--) {
                    weaponAutoFireScripts[i].ceaseFire();
                }
            }
            {
                // Melee timers are reset on every frame that has no target.
                int i = weaponAutoFireScripts.Length - 1;
                for (; i >= 0; i--) {
                    weaponAutoFireScripts[i].resetMeleeTime();
                }
            }
        } else {
            hadAimTarget = true;

            GameObjectAndDistance targetAndDistance = new GameObjectAndDistance(currentAimTarget, gameObject);
            int i = weaponAutoFireScripts.Length - 1;
            for (; i >= 0; i--) {
                if (isMeleeEnabled && attackType != EAttackType.MIXED && (targetAndDistance.squareDistanceToObject < squareMaxMeleeRange)) {
                    weaponAutoFireScripts[i].updateMelee(currentAimTarget);
                } else if (isFiringEnabled && attackType != EAttackType.MELEE_ONLY && (targetAndDistance.squareDistanceToObject < squareMaxWeaponRange)) {
                    weaponAutoFireScripts[i].updateFiring(currentAimTarget);
                }
            }
            Actor targetScript = currentAimTarget == null ? null : currentAimTarget.GetComponent<Actor>();
            // A dead target forces a new target search on the next frame.
            if (targetScript != null && targetScript.IsDead) {
                currentFiringTargetUpdateTime = 0;
            }
        }
    }
    /// <summary>
    /// Requires dyingAnim, which onDeath guarantees before setting isDying. Once deathTimer passes
    /// the clip length, the pose freezes and the actor is removed.
    /// </summary>
    protected virtual void updateDeath() {
        animation.CrossFade(dyingAnimName);
        deathTimer += Time.deltaTime;
        if (dyingAnim.length < deathTimer) {
            dyingAnim.speed = 0;
            onFinalDeath();
        }
    }

    /// <summary>
    /// Tears down physics, leftover special conditions, the shadow and the floor probe, then
    /// despawns through PrefabSpawner. The reverse loop keeps RemoveAt from skipping entries.
    /// </summary>
    public virtual void onFinalDeath() {
        isDying = false;

        if(rigidbody != null) {
            Destroy(rigidbody);
        }

        for(int i = specialConditions.Count - 1; i >= 0; i--) {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }

        ObjectPositionManager.removeShadow(gameObject);

        if (floorProbe != null) {
            Destroy(floorProbe.gameObject);
        }
        PrefabSpawner.Destroy(gameObject);
    }

    /// <summary>
    /// Disables movement, collision and targeting first, then fires the death attacks while the
    /// actor is still not marked dead. If there is a dying animation it plays; otherwise the actor
    /// is removed at once.
    /// </summary>
    protected override void onDeath() {
        stopAnimatingUpper();

        if(navMeshAgent != null) {
            navMeshAgent.enabled = false;
        }
        collider.enabled = false;
        currentAimTarget = null;

        for (int i = specialConditions.Count - 1; i >= 0; i--) {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }

        foreach (WeaponAutoFire w in weaponAutoFireScripts) {
            w.ceaseFire();
        }

        // A death attack fires only when its primary damage is positive, and it gets this actor's
        // boosts first.
        if (meleeDeathAttack.primaryDamage > 0) {
            MeleeAttack attkCopy = applyMeleeAttackBoosts(meleeDeathAttack.GetClone());
            Weapon.FireMeleeAttack(coreTransform.gameObject, attkCopy, firingTargetTags);
            if (attkCopy.meleeSFXPrefab != null) {
                Instantiate(attkCopy.meleeSFXPrefab, coreTransform.position, coreTransform.rotation);
            }
        }
        if (rangedDeathAttack.primaryDamage > 0) {
            RangedAttack attkCopy = applyRangedAttackBoosts(rangedDeathAttack.GetClone());
            attkCopy.targetTags = firingTargetTags;
            // The ranged death attack leaves deathAttackSpawnPoint aimed one unit in front of the
            // actor.
            Weapon.FireRangedAttack(deathAttackSpawnPoint, attkCopy, null, transform.position + transform.forward);
        }

        isDead = true;
        // dyingAnim is null when no dying clip was found, or when explode cleared it, and then
        // removal happens immediately.
        if (dyingAnim != null) {
            animation.Stop();
            isDying = true;
            dyingAnim.speed = 1;
            dyingAnim.time = 0;
            deathTimer = 0;
        } else {
            onFinalDeath();
        }
    }

    public override void setCanMove(bool canMove) {
        isMovingEnabled = canMove;
    }
    public override void setCanFire(bool canFire) {
        isFiringEnabled = canFire;
    }
    public override void setCanMelee(bool canMelee) {
        isMeleeEnabled = canMelee;
    }
    /// <summary>
    /// Direction is flattened and normalized, and force is scaled by 4. doGoUp adds 5% of reversed
    /// gravity times that force as lift. Example: force 2 and gravity -9.81 give 8 horizontally and
    /// 3.924 upward. The push is added to movementOffset.
    /// </summary>
    public override void applyForce(Vector3 direction, float force, bool doKnockDown, bool doGoUp = true) {
        // A dead actor that is no longer dying ignores force; a dying actor is pushed but never
        // knocked down.
        if (isDead && !isDying) {
            return;
        }
        direction.y = 0;
        direction = direction.normalized;
        float modForce = force * 4f;
        Vector3 movementAmount = direction * modForce;
        if (doGoUp) {
            movementAmount += 0.05f * -Physics.gravity * modForce;
        } else {
            movementAmount.y = 0;
        }

        movementOffset += movementAmount;

        if (isDead) {
            return;
        }
        // A knock-down turns off attacks and starts the ballistic arc with the push as its
        // velocity; updateKnockBack undoes this on landing.
        if (doKnockDown) {
            if (knockDownAnim != null) {
                stopAnimatingUpper();
            }
            setCanFire(false);
            setCanMelee(false);
            isBeingKnockedBack = true;
            isBeingKnockedDown = true;
            knockBackVelocity = movementAmount;
        }
    }

    /// <summary>
    /// Builds a fresh list, drops actors that report dead, and sorts the rest by distance. After
    /// RemoveAt, i-- re-checks the element that shifted into the slot.
    /// </summary>
    protected List<GameObjectAndDistance> getSortedListFromTags(string[] tags) {
        List<GameObject> unsortedTargets = new List<GameObject>();
        PrefabSpawner.FindGameObjectsWithTags(tags, ref unsortedTargets);

        for (int i = 0; i < unsortedTargets.Count; i++) {
            Actor targetScript = unsortedTargets[i].GetComponent<Actor>();
            if (targetScript != null && targetScript.IsDead) {
                unsortedTargets.RemoveAt(i);
                i--;
            }
        }
        return SortList.SortListByDistance(unsortedTargets, gameObject, true);
    }

    /// <summary>
    /// Ignored once dead or while invincible, so death runs only once. Health is clamped to
    /// 0..startingHealth, so negative damage heals only up to full.
    /// </summary>
    public override void takeDamage(int damage) {
        if (isDead || isInvincible) {
            return;
        }
        currentHealth = Mathf.Clamp(currentHealth - damage, 0, startingHealth);
        if (currentHealth <= 0) {
            // Explodes when damage exceeds twice startingHealth: with startingHealth 100, a hit of
            // 201 explodes and a hit of 150 plays the death sounds.
            if (alwaysExplodeOnDeath || damage > startingHealth * 2f) {
                explode(transform);
                if (Facades<AudioFacade>.Instance != null) {
                    Facades<AudioFacade>.Instance.playSFX(explodeSounds);
                }
            } else {
                if (Facades<AudioFacade>.Instance != null) {
                    Facades<AudioFacade>.Instance.playSFX(deathSounds);
                }
            }
            onDeath();
        }
    }
    /// <summary>
    /// With no destroyedPrefab, spawns the shared explosion effect at the core; otherwise spawns
    /// destroyedPrefab and plays its "Explode" clip from the start. Clearing dyingAnim makes
    /// onDeath skip the dying animation.
    /// </summary>
    protected virtual void explode(Transform transformToExplode) {
        if (destroyedPrefab == null) {
            PrefabSpawner.Spawn(ResourceLoader.Instance.explodeFxPrefab, coreTransform.position, transform.rotation);
        } else {
            GameObject destroyedEnemy = PrefabSpawner.Spawn(destroyedPrefab, transform.position, transform.rotation);
            if (destroyedEnemy.animation != null && destroyedEnemy.animation["Explode"] != null) {
                destroyedEnemy.animation.Stop();
                AnimationState explodeAnim = destroyedEnemy.animation["Explode"];
                explodeAnim.time = 0;
                destroyedEnemy.animation.clip = explodeAnim.clip;
                destroyedEnemy.animation.Play();
            }
        }
        dyingAnim = null;
    }

    /// <summary>
    /// Editor gizmos that preview each weapon's attack with the same melee-or-ranged rule as
    /// updateAttack, but using each weapon's own range. Outside play mode with no target, a
    /// temporary target 2 units ahead and 1 up stands in. Temporary objects are destroyed before
    /// returning.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if (weaponScripts == null || weaponScripts.Length == 0) {
            // Weapons are fetched from the children so gizmos work in edit mode.
            weaponScripts = gameObject.GetComponentsInChildren<Weapon>();
        }
        bool myAttackTargetExists = false;
        GameObject myAttackTarget;
        if (currentAimTarget == null && !Application.isPlaying) {
            myAttackTarget = new GameObject();
            myAttackTarget.transform.position = transform.position + (transform.forward * 2);
            myAttackTarget.transform.position = myAttackTarget.transform.position + new Vector3(0, 1, 0);
            myAttackTarget.gameObject.name = "tempAttackTargetForGizmos";
            myAttackTargetExists = true;
        } else {
            myAttackTarget = currentAimTarget;
        }
        if (myAttackTarget == null) {
            return;
        }
        float distToAttackTarget = Vector3.Distance(myAttackTarget.transform.position, transform.position);
        Transform targetingGyro = new GameObject().transform;
        targetingGyro.gameObject.name = "TempTargetingGyro";
        foreach (Weapon weapon in weaponScripts) {
            if (weapon == null) {
                continue;
            }

            Transform aimTransformTo = myAttackTarget.transform;
            Actor targetScript = myAttackTarget.GetComponent<Actor>();
            if (targetScript != null) {
                // Aims at the target actor's own aim point when it has one.
                aimTransformTo = targetScript.getAimTarget(null);
            }

            if (weapon.meleeAttack != null && attackType != EAttackType.MIXED && distToAttackTarget < weapon.meleeAttack.primaryDamageRadius) {
                if (weapon.meleeAttackOrigin != null) {
                    drawArc(targetingGyro, aimTransformTo, weapon.meleeAttack.primaryDamageRadius, weapon.meleeAttackOrigin.transform, weapon.meleeAttack.primaryDamageArc, 6, Color.red);
                    if (weapon.meleeAttack.secondaryDamageArc > 0) {
                        drawArc(targetingGyro, aimTransformTo, weapon.meleeAttack.secondaryDamageRadius, weapon.meleeAttackOrigin.transform, weapon.meleeAttack.secondaryDamageArc, 6, Color.yellow);
                    }
                }
            } else if (weapon.rangedAttack != null && attackType != EAttackType.MELEE_ONLY && distToAttackTarget < weapon.rangedAttack.range) {
                if (weapon.projectileSpawnpoint != null) {
                    Gizmos.color = Color.red;
                    // Straight shots are drawn as a one-unit line along the spawn point's forward;
                    // other shots are drawn straight to the target.
                    if (weapon.rangedAttack.doForceStreightShots) {
                        Gizmos.DrawLine(weapon.projectileSpawnpoint.position, weapon.projectileSpawnpoint.position + weapon.projectileSpawnpoint.forward);
                    } else {
                        targetingGyro.position = weapon.projectileSpawnpoint.position;
                        targetingGyro.parent = weapon.projectileSpawnpoint;
                        targetingGyro.LookAt(aimTransformTo);
                        Gizmos.DrawLine(weapon.projectileSpawnpoint.position, aimTransformTo.position);
                    }
                }
            }
        }
        if (myAttackTargetExists) {
            DestroyImmediate(myAttackTarget);
        }
        DestroyImmediate(targetingGyro.gameObject);
    }
}
