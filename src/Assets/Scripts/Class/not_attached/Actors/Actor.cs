/*
 * Runs a character in a Unity scene: each frame it updates timed status effects, decays knockback
 * motion into its NavMeshAgent, turns its aiming parts toward a target, and kills the character
 * below the wave manager's kill height. init rebuilds per-life state: helper transforms,
 * armour-derived health and speed, cleared effects and one auto-fire wrapper per child Weapon.
 * Damage flows through takeDamage into onDeath, which fires optional melee and ranged death
 * attacks boosted by armour and attack effects before despawning. Destroyed_Bob makes a stripped
 * debris copy whose body parts fly apart and time out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour
{
    /// <summary>
    /// Applied in updateMovementOffset as the fraction of knockback removed per second, scaled by
    /// frame time.
    /// </summary>
    public const float DEFAULT_FRICTION = 8f;
    public Transform coreTransform;
    public Transform aimTargetTransform;

    public int baseHealth = 100;
    /// <summary>
    /// Set by resetHealth to the armour-adjusted total; takeDamage never lets currentHealth rise
    /// above it.
    /// </summary>
    public int startingHealth = 100;
    public int currentHealth = 100;

    public float friction = DEFAULT_FRICTION;
    public float baseSpeed = 40;
    public float aimingAccuracy = .8f;

    /// <summary>
    /// Shared transform that getAimTarget moves and hands back to aimers, created once in init and
    /// parented to this actor.
    /// </summary>
    private Transform specialAimTarget;

    protected float currentSpeed;
    public bool isBigBoy;
    public NavMeshAgent navMeshAgent;
    /// <summary>
    /// hadTarget and isAiming let updateAiming record rest rotations once when a target appears and
    /// keep easing back after it is lost.
    /// </summary>
    protected bool hadTarget, isAiming, isDead;

    public Armour[] armourScripts;
    public Weapon[] weaponScripts;
    public AimingPart[] aimingParts;
    protected GameObject currentAimTarget;
    /// <summary>
    /// Scratch transform reused by aiming and line-of-sight checks: it is repositioned and pointed
    /// with LookAt to get a rotation or ray direction.
    /// </summary>
    protected Transform aimingGyro;
    public string[] firingTargetTags;
    protected WeaponAutoFire[] weaponAutoFireScripts;
    GameObject currWeapon;

    /// <summary>
    /// Accumulated knockback velocity added by applyForce and bled off by friction every frame.
    /// </summary>
    protected Vector3 movementOffset;

    float raycastTimer = 0;
    public bool isGrounded = false;
    public bool isInvincible = false;
    /// <summary>
    /// Parented to whatever floor collider is below the actor so its world movement can be copied
    /// onto the actor.
    /// </summary>
    protected Transform floorProbe;

    public Vector3 lastUsedMovementDirectionOffest;
    [System.NonSerialized]
    public DefenseProperties armourEffects;
    [System.NonSerialized]
    public AttackAlteration attackEffects;
    protected ProjectileSpawner deathAttackSpawnPoint;
    public MeleeAttack meleeDeathAttack = new MeleeAttack();
    public RangedAttack rangedDeathAttack = new RangedAttack();
    /// <summary>
    /// Active effects, at most one per specialType, because gainSpecialEffect merges duplicates.
    /// </summary>
    protected List<SpecialEffect> specialConditions = new List<SpecialEffect>();

    private Vector3 prevFloorProbePos = Vector3.zero;

    public ShadowFollow followerShadow;

    public AudioAndVolume[] deathSounds;
    public AudioAndVolume[] explodeSounds;

    #region Non-Generic Lifecycle
    void Start()
    {
        init();
        // The death spawn point exists only when a ranged death attack can deal damage, which is
        // the same condition onDeath checks before using it.
        if (rangedDeathAttack != null && rangedDeathAttack.primaryDamage > 0)
        {
            deathAttackSpawnPoint = gameObject.AddComponent<ProjectileSpawner>();
            GameObject spawn = new GameObject();
            deathAttackSpawnPoint.projectileSpawnpoint = spawn.transform;
            // Parenting to the actor keeps the spawn point moving with the body; it sits at the
            // aim target, or one unit along the actor's up axis if none is set.
            spawn.transform.parent = transform;
            spawn.transform.localRotation = Quaternion.identity;
            if (aimTargetTransform != null)
            {
                spawn.transform.position = aimTargetTransform.transform.position;
            }
            else
            {
                spawn.transform.position = transform.position + transform.up;
            }

        }
    }

    void OnEnabled()
    {
        init();
    }
    #endregion Non-Generic Lifecycle

    /// <summary>
    /// Resets everything for a fresh life, so it can run again on a reused object. Order matters:
    /// armour components are gathered and armourEffects recreated before resetHealth and resetSpeed
    /// read them, and coreTransform must already be assigned because the aiming gyro is placed and
    /// parented from it.
    /// </summary>
    public virtual void init()
    {
        if (floorProbe == null)
        {
            floorProbe = new GameObject().transform;
            floorProbe.name = "Floor Probe";
        }
        if (specialAimTarget == null)
        {
            specialAimTarget = new GameObject().transform;
            specialAimTarget.gameObject.name = "SpecialAimTarget";
            specialAimTarget.position = transform.position;
            specialAimTarget.parent = transform;
        }

        // Removing before adding keeps a re-initialised actor registered for a shadow exactly
        // once.
        ObjectPositionManager.removeShadow(gameObject);
        ObjectPositionManager.addShadow(gameObject);
        armourScripts = gameObject.GetComponentsInChildren<Armour>();

        // Iterating backwards lets each effect be ended and removed without skipping entries; the
        // same pattern is used in onDeath, dieQuietly and clearAllSpecialEffects.
        for (int i = specialConditions.Count - 1; i >= 0; i--)
        {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }

        armourEffects = new DefenseProperties();
        attackEffects = new AttackAlteration();

        resetHealth();
        resetSpeed();

        isDead = false;
        isInvincible = false;

        movementOffset = Vector3.zero;

        if (aimingGyro == null)
        {
            aimingGyro = new GameObject().transform;
            aimingGyro.gameObject.name = "TargetingGyro";
            aimingGyro.position = coreTransform.position;
            aimingGyro.parent = coreTransform.parent;
        }

        RefreshWeaponScripts(false, false);
        setDeathSounds();
    }

    /// <summary>
    /// Replaces null sound arrays with empty ones so later playback always receives an array.
    /// </summary>
    protected virtual void setDeathSounds()
    {
        if (deathSounds == null)
        {
            deathSounds = new AudioAndVolume[0];
        }
        if (explodeSounds == null)
        {
            explodeSounds = new AudioAndVolume[0];
        }
    }

    /// <summary>
    /// Builds the Animation component only when the object has none; if one already exists, the ref
    /// names keep whatever the caller passed in. Small characters get a death clip picked at
    /// random, each with about a one in three chance, while big characters always use death_01_big
    /// and choose hero run or non-hero walk clips.
    /// </summary>
    protected void setUpDefaultAnims(bool isBigBoy, ref string dyingAnimName, ref string knockDownAnimName, bool isHero = true)
    {
        Animation animationComponent = GetComponent<Animation>();
        if (animationComponent == null)
        {
            animationComponent = gameObject.AddComponent<Animation>();
            animationComponent.playAutomatically = true;
            animationComponent.animatePhysics = false;
            animationComponent.cullingType = AnimationCullingType.BasedOnRenderers;
            if (!isBigBoy)
            {
                AddAnim("run_lower");
                AddAnim("run_upper");
                AddAnim("idle_lower");
                AddAnim("idle_upper");
                AddAnim("gangnam");
                // The dance clip is clamped on its last frame and put on layer 3 so it holds its
                // pose above the lower-layer locomotion clips.
                AnimationState playerGangnam = animation["gangnam"];
                playerGangnam.wrapMode = WrapMode.ClampForever;
                playerGangnam.layer = 3;
                knockDownAnimName = "fall_over";
                AddAnim(knockDownAnimName);
                float rand = UnityEngine.Random.value;
                if (rand < .333)
                {
                    dyingAnimName = "death_01";
                }
                else if (rand < .666)
                {
                    dyingAnimName = "death_02";
                }
                else
                {
                    dyingAnimName = "death_03";
                }
                AddAnim(dyingAnimName);
            }
            else
            {
                if (isHero)
                {
                    AddAnim("run_lower_big");
                    AddAnim("run_upper_big");
                }
                else
                {
                    AddAnim("big_boy_walk_lower");
                    AddAnim("big_boy_walk_upper");
                }
                AddAnim("idle_lower_big");
                AddAnim("idle_upper_big");
                AddAnim("gangnam_big");
                AnimationState playerGangnam = animation["gangnam_big"];
                playerGangnam.wrapMode = WrapMode.ClampForever;
                playerGangnam.layer = 3;
                knockDownAnimName = "fall_over_big";
                AddAnim(knockDownAnimName);
                dyingAnimName = "death_01_big";
                AddAnim(dyingAnimName);
            }
        }
        animationComponent.enabled = true;
    }

    /// <summary>
    /// Moves the shared special target onto aimTargetTransform and returns it; since the method is
    /// virtual, subclasses can work with the aimer, accuracy and projectile speed arguments here.
    /// </summary>
    public virtual Transform getAimTarget(Transform aimerTransform = null, float accuracyRating = 1.0f, float projectileSpeed = 5f)
    {
        specialAimTarget.position = aimTargetTransform.position;
        return specialAimTarget;
    }


    /// <summary>
    /// Health is base plus every armour piece's bonus plus active armour effects, e.g. base 100
    /// with armour +20 and +30 gives 150. The total becomes both current and maximum health.
    /// </summary>
    public void resetHealth()
    {
        currentHealth = baseHealth;

        foreach (Armour aScript in armourScripts)
        {
            currentHealth += aScript.defenseProperties.health;
        }
        currentHealth += armourEffects.health;
        startingHealth = currentHealth;
    }

    /// <summary>
    /// Flat bonuses are summed first, then each percentage bonus multiplies the running total, so
    /// percentages compound. Example: base 40, armour +10 speed and two pieces with speedDecimal
    /// 0.1 gives 50, then 55, then 60.5. The agent then gets speed and acceleration of 6.05.
    /// </summary>
    public void resetSpeed()
    {
        currentSpeed = baseSpeed;
        foreach (Armour aScript in armourScripts)
        {
            currentSpeed += aScript.defenseProperties.speed;
        }

        currentSpeed += armourEffects.speed;

        foreach (Armour aScript in armourScripts)
        {
            currentSpeed += aScript.defenseProperties.speedDecimal * currentSpeed;
        }

        currentSpeed += armourEffects.speedDecimal * currentSpeed;

        NavMeshAgent navMesh = gameObject.GetComponent<NavMeshAgent>();
        if (navMesh != null)
        {
            navMesh.speed = currentSpeed / 10f;
            navMesh.acceleration = navMesh.speed;
        }
    }

    /// <summary>
    /// Modifies and returns the same attack object, so callers pass a clone to leave the template
    /// attack unchanged.
    /// </summary>
    public RangedAttack applyRangedAttackBoosts(RangedAttack newAttack)
    {
        foreach (Armour aScript in armourScripts)
        {
            aScript.attackAlterations.applyRangedBoosts(newAttack);
        }
        attackEffects.applyRangedBoosts(newAttack);
        return newAttack;
    }

    public MeleeAttack applyMeleeAttackBoosts(MeleeAttack newAttack)
    {
        foreach (Armour aScript in armourScripts)
        {
            aScript.attackAlterations.applyMeleeBoosts(newAttack);
        }
        attackEffects.applyMeleeBoosts(newAttack);
        return newAttack;
    }

    /// <summary>
    /// Damage is ignored once dead or while invincible. The clamp keeps health between 0 and
    /// startingHealth, so negative damage heals only up to the maximum.
    /// </summary>
    public virtual void takeDamage(int damage)
    {
        if (isDead || isInvincible)
        {
            return;
        }

        currentHealth = Mathf.Clamp(currentHealth - damage, 0, startingHealth);
        if (currentHealth <= 0)
        {
            // Reaching zero triggers onDeath exactly once, because onDeath sets isDead and later
            // calls return early.
            onDeath();
        }
    }

    void Update()
    {
        updateSpecialConditions();
        updateMovementOffset();
        if (aimingParts.Length > 0)
        {
            updateAiming();
        }

        // Falling below the wave manager's kill height deals int.MaxValue damage; with
        // non-negative health the subtraction does not overflow and the clamp drops health to 0.
        if (!isDead && EnemyWaveManager.Instance != null)
        {
            if (transform.position.y < EnemyWaveManager.Instance.killHeight)
            {
                takeDamage(int.MaxValue);
            }
        }
    }

    /// <summary>
    /// Knockback decays exponentially by friction per second; once the summed absolute components
    /// fall below 0.1 it snaps to zero. Example: offset (10,0,0), deltaTime 0.02, friction 8 leaves
    /// 8.4, and the agent is moved 8.4 × 0.02 × 5 = 0.84 units that frame.
    /// </summary>
    protected void updateMovementOffset()
    {
        if (Mathf.Abs(movementOffset.x) + Mathf.Abs(movementOffset.y) + Mathf.Abs(movementOffset.z) < .1f)
        {
            movementOffset = Vector3.zero;
            lastUsedMovementDirectionOffest = Vector3.zero;
            return;
        }

        movementOffset -= movementOffset * Time.deltaTime * friction;

        lastUsedMovementDirectionOffest = movementOffset * Time.deltaTime * 5;

        // The decayed offset is still tracked without an enabled agent; only the actual move is
        // skipped.
        if (!(navMeshAgent != null && navMeshAgent.enabled))
        {
            return;
        }

        navMeshAgent.Move(lastUsedMovementDirectionOffest);
    }

    /// <summary>
    /// Each aiming part eases toward the target at a rate set by its aimingSpeed. Without a target,
    /// parts ease back to the rotation stored when aiming began, and isAiming stays true while any
    /// part is more than 5 degrees away, so the return continues over later frames.
    /// </summary>
    protected virtual void updateAiming()
    {
        if (currentAimTarget == null)
        {
            if (isAiming)
            {
                isAiming = false;
                for (int i = 0; i < aimingParts.Length; i++)
                {
                    Quaternion temp = Quaternion.Slerp(aimingParts[i].aimingPart.transform.localRotation, aimingParts[i].lastRotation, Time.deltaTime / aimingParts[i].aimingSpeed);
                    bool cantSet = float.IsNaN(temp.x) || float.IsNaN(temp.y) || float.IsNaN(temp.z) || float.IsNaN(temp.w);//In case the end of the lerp is so close it makes NaN values
                    aimingParts[i].aimingPart.transform.localRotation = cantSet ? aimingParts[i].aimingPart.transform.localRotation : temp;

                    if (Mathf.Abs(Quaternion.Angle(aimingParts[i].aimingPart.transform.localRotation, aimingParts[i].lastRotation)) > 5)
                    {
                        isAiming = true;
                    }
                }
            }
            hadTarget = false;
            return;
        }
        else
        {
            // The rest pose is captured only when a target appears after parts have fully
            // returned, so a target switched mid-return does not overwrite it.
            if (!hadTarget && !isAiming)
            {
                for (int i = 0; i < aimingParts.Length; i++)
                {
                    aimingParts[i].lastRotation = aimingParts[i].aimingPart.transform.localRotation;
                }
            }
            isAiming = true;
        }

        Transform targetTr = currentAimTarget.transform;

        Actor targetActor = currentAimTarget.GetComponent<Actor>();
        if (targetActor != null)
        {
            // Aimers whose first weapon has a nonzero projectile speed ask the target for an aim
            // point; the rest aim straight at its aimTargetTransform.
            if (weaponScripts != null && weaponScripts.Length > 0 && weaponScripts[0].rangedAttack.projectileSpeed != 0)
            {
                targetTr = targetActor.getAimTarget(coreTransform, aimingAccuracy, weaponScripts[0].rangedAttack.projectileSpeed);
            }
            else
            {
                targetTr = targetActor.aimTargetTransform;
            }
        }

        for (int i = aimingParts.Length - 1; i >= 0; i--)
        {
            // Parenting the gyro to the part's parent lets the per-part forward offset be applied
            // in the same local space as the part before blending world rotations.
            aimingGyro.parent = aimingParts[i].aimingPart.transform.parent;
            aimingGyro.position = aimingParts[i].aimingPart.transform.position;
            aimingGyro.LookAt(targetTr.position);

            aimingGyro.localRotation = aimingGyro.localRotation * Quaternion.Euler(aimingParts[i].offsetToForward);
            // Clamping the blend factor to 1 prevents overshoot on long frames when deltaTime
            // exceeds aimingSpeed.
            Quaternion temp = Quaternion.Slerp(aimingParts[i].aimingPart.transform.rotation, aimingGyro.rotation, Mathf.Clamp01(Time.deltaTime / aimingParts[i].aimingSpeed));
            bool cantSet = float.IsNaN(temp.x) || float.IsNaN(temp.y) || float.IsNaN(temp.z) || float.IsNaN(temp.w);//In case the end of the lerp is so close it makes NaN values
            aimingParts[i].aimingPart.transform.rotation = cantSet ? aimingParts[i].aimingPart.transform.rotation : temp;
        }

        hadTarget = true;
    }

    /// <summary>
    /// Uses the layer mask the Weapon class derives from this actor's layer, while
    /// checkDefaultLineOfSight uses the default-only mask.
    /// </summary>
    protected bool checkLineOfSight(GameObject target, float range)
    {
        return checkLineOfSight(target, range, Weapon.GetLayerMaskFromLayerForTargetingRaycast(gameObject.layer));
    }

    protected bool checkDefaultLineOfSight(GameObject target, float range)
    {
        return checkLineOfSight(target, range, Weapon.GetLayerMaskForDefaultOnly());
    }

    /// <summary>
    /// Casts from this actor's core toward the target's core when it is an Actor, or otherwise
    /// toward its transform. Returns true only when the first collider hit belongs to the target
    /// object itself, so a hit on a child collider or nothing at all within range counts as
    /// blocked.
    /// </summary>
    protected bool checkLineOfSight(GameObject target, float range, int layerMask)
    {
        Transform trueTarget = target.transform;
        Actor actorTarget = target.GetComponent<Actor>();
        if (actorTarget != null)
        {
            trueTarget = actorTarget.coreTransform;
        }

        aimingGyro.position = coreTransform.position;
        aimingGyro.LookAt(trueTarget.position);

        RaycastHit hitInfo = new RaycastHit();
        Physics.Raycast(aimingGyro.position, aimingGyro.forward, out hitInfo, range, layerMask);
        if (hitInfo.collider != null
            && hitInfo.collider.gameObject != null
            && hitInfo.collider.gameObject == target)
        {
            return true;
        }
        return false;
    }

    protected virtual void updateSpecialConditions()
    {
        AnimationControls animControls = transform.GetComponent<AnimationControls>();
        if (animControls != null && floorProbe != null)
        {
            // Copying the probe's movement onto the actor carries it along with a moving floor;
            // positionLastFrame is shifted by the same delta so the animation controller's stored
            // position stays consistent with the moved actor.
            Vector3 floorProbeMovementDelta = floorProbe.position - prevFloorProbePos;
            transform.position += floorProbeMovementDelta;
            transform.GetComponent<AnimationControls>().positionLastFrame += floorProbeMovementDelta;
            prevFloorProbePos = floorProbe.position;

            // The floor raycast runs only every 0.1 seconds of accumulated time rather than every
            // frame.
            if ((raycastTimer += Time.deltaTime) >= .1f)
            {
                raycastTimer = 0;
                UpdateFloorProbe();
            }
        }

        for (int i = 0; i < specialConditions.Count; i++)
        {
            if (specialConditions[i].HasExpired)
            {
                // Stepping i back after removal keeps the next effect from being skipped.
                specialConditions.RemoveAt(i);
                i--;
            }
            else
            {
                specialConditions[i].update(gameObject);
            }
        }
    }

    /// <summary>
    /// Ends all effects, then fires the melee and ranged death attacks when they have positive
    /// primary damage, using boosted clones so templates stay untouched. Death sounds play before
    /// the floor probe and the actor are removed.
    /// </summary>
    protected virtual void onDeath()
    {

        for (int i = specialConditions.Count - 1; i >= 0; i--)
        {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }

        if (meleeDeathAttack.primaryDamage > 0)
        {
            MeleeAttack melee = applyMeleeAttackBoosts(meleeDeathAttack.GetClone());
            Weapon.FireMeleeAttack(coreTransform.gameObject, melee, firingTargetTags);
            if (melee.meleeSFXPrefab != null)
            {
                UnityEngine.Object.Instantiate(melee.meleeSFXPrefab, coreTransform.position, coreTransform.rotation);
            }
        }

        if (rangedDeathAttack.primaryDamage > 0)
        {
            RangedAttack attkCopy = applyRangedAttackBoosts(rangedDeathAttack.GetClone());
            attkCopy.targetTags = firingTargetTags;
            // The ranged attack aims one unit ahead of the actor from the spawn point that Start
            // created under the same damage condition.
            Weapon.FireRangedAttack(deathAttackSpawnPoint, attkCopy, null, transform.position + transform.forward);
        }

        Facades<AudioFacade>.Instance.playSFX(deathSounds);

        isDead = true;
        Destroy(floorProbe.gameObject);
        PrefabSpawner.Destroy(gameObject);
    }

    /// <summary>
    /// Removes the actor without death attacks or death sounds, and also unregisters its shadow and
    /// despawns the follower shadow.
    /// </summary>
    public virtual void dieQuietly()
    {
        for (int i = specialConditions.Count - 1; i >= 0; i--)
        {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }

        ObjectPositionManager.removeShadow(gameObject);
        if (followerShadow != null)
        {
            PrefabSpawner.Destroy(followerShadow.gameObject);
        }
        Destroy(floorProbe.gameObject);
        PrefabSpawner.Destroy(gameObject);
    }

    public virtual void setCanMove(bool canMove)
    {

    }

    public virtual void setCanFire(bool canFire)
    {

    }

    public virtual void setCanMelee(bool canMelee)
    {

    }

    /// <summary>
    /// Knockback is horizontal only: the direction is flattened and normalized before scaling by
    /// four times the force. With doGoUp, a lift against gravity is added; with default gravity and
    /// force 1 this gives 4 units sideways and about 1.96 up.
    /// </summary>
    public virtual void applyForce(Vector3 direction, float force, bool doKnockDown, bool doGoUp = true)
    {
        if (isDead)
        {
            return;
        }

        direction.y = 0;
        direction = direction.normalized;
        float modForce = force * 4;
        Vector3 movementAmount = direction * modForce;

        if (doGoUp)
        {
            movementAmount += .05f * -Physics.gravity * modForce;
        }
        else
        {
            movementAmount.y = 0;
        }

        movementOffset += movementAmount;
    }

    /// <summary>
    /// Returns true when any armour resistance of the given type passes its doesEffect check; each
    /// matching resistance gets its own check.
    /// </summary>
    public virtual bool doesResist(ESpecialType specialType)
    {
        foreach (Armour aScript in armourScripts)
        {
            foreach (SpecialEffect resistance in aScript.defenseProperties.specialResistances)
            {
                if (resistance.specialType == specialType
                    && resistance.doesEffect())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A repeated effect type does not stack: the existing entry keeps the higher weaponDamage and
    /// restarts its timer, and the incoming instance is not stored. A new type is stored by
    /// reference.
    /// </summary>
    public virtual void gainSpecialEffect(SpecialEffect special)
    {
        SpecialEffect existingEffect = null;
        foreach (SpecialEffect eEffect in specialConditions)
        {
            if (eEffect.specialType == special.specialType)
            {
                existingEffect = eEffect;
                break;
            }
        }

        if (existingEffect != null)
        {
            existingEffect.weaponDamage = Mathf.Max(existingEffect.weaponDamage, special.weaponDamage);
            existingEffect.resetSpecialEffectTime();
        }
        else
        {
            specialConditions.Add(special);
        }
    }

    public virtual void clearAllSpecialEffects()
    {
        for (int i = specialConditions.Count - 1; i >= 0; i--)
        {
            specialConditions[i].endEffect(gameObject);
            specialConditions.RemoveAt(i);
        }
    }

    /// <summary>
    /// Stops every existing auto-fire wrapper before building one new wrapper per Weapon found in
    /// children, so old wrappers stop firing when replaced. Projectile pre-population starts only
    /// in play mode.
    /// </summary>
    protected void RefreshWeaponScripts(bool doPrepopulateProjectiles, bool doSetFiringTimeToZero)
    {
        if (weaponAutoFireScripts != null)
        {
            for (int i = 0; i < weaponAutoFireScripts.Length; i++)
            {
                if (weaponAutoFireScripts[i] != null)
                {
                    weaponAutoFireScripts[i].ceaseFire();
                }
            }
        }
        weaponScripts = gameObject.GetComponentsInChildren<Weapon>();
        weaponAutoFireScripts = new WeaponAutoFire[weaponScripts.Length];
        for (int i = 0; i < weaponScripts.Length; i++)
        {
            weaponAutoFireScripts[i] = new WeaponAutoFire(weaponScripts[i], this, doSetFiringTimeToZero);
            if (Application.isPlaying && doPrepopulateProjectiles)
            {
                StartCoroutine(RangedAttack.prepopulateProjectiles(weaponAutoFireScripts[i].nextRangedAttack, 1f, weaponAutoFireScripts[i].nextRangedAttack.rateOfFire));
            }
        }
    }

    /// <summary>
    /// Swaps the held weapon: the previous one has its auto-fire stopped and is destroyed through
    /// PrefabSpawner in play mode or immediately in the editor. The new one is attached at the
    /// right wrist with a reset local transform.
    /// </summary>
    public void SetPrimaryProjectile(GameObject weapon)
    {

        if (currWeapon != null)
        {
            if (weaponAutoFireScripts != null)
            {
                for (int i = 0; i < weaponAutoFireScripts.Length; i++)
                {
                    if (weaponAutoFireScripts[i] != null)
                    {
                        weaponAutoFireScripts[i].ceaseFire();
                    }
                }
            }
            if (Application.isPlaying)
            {
                PrefabSpawner.Destroy(currWeapon);
            }
            else
            {
                DestroyImmediate(currWeapon);
            }
        }

        currWeapon = weapon;
        weapon.transform.parent = transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localEulerAngles = Vector3.zero;
        weapon.transform.localScale = Vector3.one;

        Weapon weaponScript = weapon.GetComponentInChildren<Weapon>();
        if (weaponScript != null)
        {
            AimingPart ap = null;
            Transform aimPart = weapon.transform;
            // Walks up from the weapon through its parents to the first object registered as an
            // aiming part, so that part fires from the new weapon's spawn point.
            do
            {
                for (int i = 0; i < aimingParts.Length; i++)
                {
                    if (aimPart.gameObject == aimingParts[i].aimingPart)
                    {
                        ap = aimingParts[i];
                    }
                }
                aimPart = aimPart.parent;
            } while (ap == null && aimPart != null);
            if (ap != null)
            {
                ap.projectileSpawnPoint = weaponScript.projectileSpawnpoint.gameObject;
            }
        }
        // Auto-fire wrappers are rebuilt with projectile pre-population, but only when both script
        // arrays are present.
        if (weaponScripts != null && armourScripts != null)
        {
            RefreshWeaponScripts(true, false);
        }
    }


    /// <summary>
    /// Bone paths that Destroyed_Bob turns into separate physics pieces; a path missing on a model
    /// is reported and skipped.
    /// </summary>
    private static string[] PART_LOCATIONS = new string[]{"root/waist",
                                                    "root/waist/middleSpine/head",
                                                    "root/waist/middleSpine/rightArm",
                                                    "root/waist/middleSpine/rightArm/rightElbow",
                                                    "root/waist/middleSpine/leftArm",
                                                    "root/waist/middleSpine/leftArm/leftElbow",
                                                    "root/leftHip",
                                                    "root/leftHip/leftKnee",
                                                    "root/leftHip/leftKnee/leftFoot",
                                                    "root/rightHip",
                                                    "root/rightHip/rightKnee",
                                                    "root/rightHip/rightKnee/rightFoot"};

    protected void AddAnim(string animName)
    {
        // Clips load from Resources/CharacterAnimations/<name> and are registered under the same
        // name used to play them.
        GetComponent<Animation>().AddClip(Resources.Load(string.Format("{0}/{1}", "CharacterAnimations", animName), typeof(AnimationClip)) as AnimationClip, animName);
    }

    public static void AddAnim(GameObject actorToAddAnimTo, string animName)
    {
        actorToAddAnimTo.GetComponent<Animation>().AddClip(Resources.Load(string.Format("{0}/{1}", "CharacterAnimations", animName), typeof(AnimationClip)) as AnimationClip, animName);
    }

    #region Debug
    /// <summary>
    /// Draws the melee death attack's primary arc in red and any secondary arc in yellow, using a
    /// temporary gyro that is created and destroyed on each draw.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (meleeDeathAttack == null || meleeDeathAttack.primaryDamage <= 0)
        {
            return;
        }
        Transform tempTargetingGyro = new GameObject().transform;
        tempTargetingGyro.gameObject.name = "TempTargetingGyro";

        drawArc(tempTargetingGyro, coreTransform.position + transform.forward, meleeDeathAttack.primaryDamageRadius, coreTransform, meleeDeathAttack.primaryDamageArc, 20, Color.red);
        if (meleeDeathAttack.secondaryDamageArc > 0)
        {
            drawArc(tempTargetingGyro, coreTransform.position + transform.forward, meleeDeathAttack.secondaryDamageRadius, coreTransform, meleeDeathAttack.secondaryDamageArc, 20, Color.yellow);
        }

        DestroyImmediate(tempTargetingGyro.gameObject);
    }
    #endregion Debug

    protected void drawArc(Transform tempTargetingGyro, Transform targetPosition, float radius, Transform origin, float degreesVariance, int numSegments, Color colour)
    {
        drawArc(tempTargetingGyro, targetPosition.position, radius, origin, degreesVariance, numSegments, colour);
    }

    /// <summary>
    /// Points the gyro from the origin at the target, turns it by +degreesVariance for one edge,
    /// then by twice that back for the other edge, and draws both edges. The loop then steps back
    /// across the arc in numSegments chords; for a 45 degree variance and 20 segments each step is
    /// 4.5 degrees.
    /// </summary>
    public static void drawArc(Transform tempTargetingGyro, Vector3 targetPosition, float radius, Transform origin, float degreesVariance, int numSegments, Color colour)
    {
        tempTargetingGyro.position = origin.position;
        tempTargetingGyro.parent = origin;
        tempTargetingGyro.LookAt(targetPosition);

        tempTargetingGyro.eulerAngles = tempTargetingGyro.eulerAngles + new Vector3(0, degreesVariance, 0);
        Vector3 startPosition = origin.position + tempTargetingGyro.forward * radius;
        tempTargetingGyro.eulerAngles = tempTargetingGyro.eulerAngles + new Vector3(0, -(2 * degreesVariance), 0);
        Vector3 endPosition = origin.position + tempTargetingGyro.forward * radius;

        Gizmos.color = colour;
        Gizmos.DrawLine(origin.position, startPosition);
        Gizmos.DrawLine(origin.position, endPosition);

        for (int i = 0; i < numSegments; i++)
        {
            Vector3 lastPosition = origin.position + tempTargetingGyro.forward * radius;
            tempTargetingGyro.eulerAngles = tempTargetingGyro.eulerAngles + new Vector3(0, degreesVariance / numSegments * 2, 0);
            Vector3 nextPosition = origin.position + tempTargetingGyro.forward * radius;
            Gizmos.DrawLine(lastPosition, nextPosition);
        }
    }

    /// <summary>
    /// A 1.1-unit downward ray from one unit above the actor checks the Scenery and Default layers.
    /// A hit parents the floor probe to that collider and marks the actor grounded; a miss
    /// unparents it.
    /// </summary>
    private void UpdateFloorProbe()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 1.1f,
            (1 << LayerMask.NameToLayer("Scenery")) |
            (1 << LayerMask.NameToLayer("Default"))))
        {
            floorProbe.parent = hit.collider.transform;
            isGrounded = true;
        }
        else
        {
            floorProbe.parent = null;
            isGrounded = false;
        }
    }

    /// <summary>
    /// Makes a copy of original with its animation, collider, movement, controller and Actor
    /// components removed and every transform put on the debris layer. The copy is destroyed after
    /// 3 to 4 seconds, or maxTime if shorter; each listed body part gets a rigidbody, Exploder,
    /// 30-unit box collider and its own 3 to 4 second timer.
    /// </summary>
    public GameObject Destroyed_Bob(GameObject original, Vector3 spawnPosition, Quaternion spawnRotation, float maxTime = float.MaxValue)
    {
        GameObject go = Instantiate(original, spawnPosition, spawnRotation) as GameObject;
        Destroy(go.animation);
        Destroy(go.collider);
        Destroy(go.GetComponent<AnimationControls>());
        Destroy(go.GetComponent<NavMeshAgent>());
        Destroy(go.GetComponent<CharacterController>());
        Destroy(go.GetComponent<Actor>());
        go.tag = "Untagged";
        go.layer = LayerMask.NameToLayer("debris");
        var transforms = go.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            t.gameObject.layer = LayerMask.NameToLayer("debris");
        }
        TimedDestroyer timObj = go.AddComponent<TimedDestroyer>();
        timObj.startTimer(Mathf.Min(3f + UnityEngine.Random.value, maxTime), false);
        foreach (string pLocation in PART_LOCATIONS)
        {
            Transform part = go.transform.Find(pLocation);
            if (part)
            {
                part.gameObject.AddComponent<Rigidbody>();
                part.gameObject.AddComponent<Exploder>();
                part.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 30;
                timObj = part.gameObject.AddComponent<TimedDestroyer>();
                timObj.startTimer(3f + UnityEngine.Random.value);
            }
            else
            {
                if (Debug.isDebugBuild) Debug.LogWarning("Cloner: Unable to find [" + pLocation + "] on [" + original.name + "]");
            }
        }
        return go;
    }

    public bool IsDead
    {
        get
        {
            return isDead;
        }
    }
}
