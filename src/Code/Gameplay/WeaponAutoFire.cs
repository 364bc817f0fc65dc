/*
 * Drives one weapon for its owning actor, with separate ranged and melee cooldowns counted down
 * each frame. The owner calls updateFiring and updateMelee every frame with its current target;
 * when a timer runs out the attack fires, and setNextRanged or setNextMelee build the next attack
 * from a boosted clone of the weapon's template and restart that timer. A melee swing is spread
 * over its rateOfFire, with animation, spawned effect, sound and damage each triggered at its own
 * point. ceaseFire undoes firing state: spawn point, muzzle flash, looping sound and melee
 * animation.
 */
using UnityEngine;
using System;

public class WeaponAutoFire {
	public bool canFire = true;
	private float currentMeleeTime;
	private float currentFiringTime;
	public RangedAttack nextRangedAttack;
	public MeleeAttack nextMeleeAttack;
	private Actor owner;
	private AnimationState nextMeleeAnimState;
	
	public Weapon weaponScript;
	private GameObject muzzleFlashInstance;

	private bool hasDoneMeleeSFX = false;
    private bool hasDoneMeleeDamage = false;
	private bool hasDoneMeleeSoundEffect = false;
	
	private bool hasDoneLazer = false;
	private float timeTillNextLoopSFXClip = 0.0f;
	public bool isPlayingLoopSound = false;
	
	private AudioSource firingSoundAudioSource;
	
	/// <summary>
	/// Building both attacks sets both timers to a full rateOfFire; passing doSetFiringTimeToZero,
	/// or using an ARC attack, zeroes only the ranged timer so the first shot can go out on the
	/// first update.
	/// </summary>
	public WeaponAutoFire(Weapon weaponScript, Actor owner, bool doSetFiringTimeToZero = true)
	{
		this.owner = owner;
        this.weaponScript = weaponScript;
		setNextRanged();
		setNextMelee();
		if(doSetFiringTimeToZero || weaponScript.rangedAttack.locomotion == ERangedAttackLocomotion.ARC) //arcs always will be the ones trying to aim.
			currentFiringTime = 0.0f;
		currentMeleeTime = 0.0f;

		if(muzzleFlashInstance != null) {
			PrefabSpawner.Destroy(muzzleFlashInstance);
			muzzleFlashInstance = null;
		}
		
		// An AudioSource is looked up or added only when the weapon has ranged, looping or melee
		// sounds; otherwise firingSoundAudioSource stays null.
		if((weaponScript.rangedAttackSoundEffects != null && weaponScript.rangedAttackSoundEffects.Length > 0) || (weaponScript.loopSoundEffectStart != null && weaponScript.loopSoundEffectLoop != null && weaponScript.loopSoundEffectLoop.Length != 0) || (weaponScript.meleeAttack.soundEffects != null && weaponScript.meleeAttack.soundEffects.Length != 0)) {
			firingSoundAudioSource = weaponScript.gameObject.GetComponent<AudioSource>();
			if(firingSoundAudioSource == null)
				firingSoundAudioSource = weaponScript.gameObject.AddComponent<AudioSource>();
		}
	}
	
	private void setNextRanged()
	{
        // Each attack is a fresh clone with the owner's boosts, target tags and accuracy applied,
        // so changes to the owner take effect from the next attack on.
        nextRangedAttack = owner.applyRangedAttackBoosts(weaponScript.rangedAttack.GetClone());
		nextRangedAttack.targetTags = owner.firingTargetTags;
		nextRangedAttack.aimingAccuracy = owner.aimingAccuracy;
		
		// Restarting the cooldown here makes every shot wait a full rateOfFire before the next.
		currentFiringTime = nextRangedAttack.rateOfFire;
	}
	
	private void setNextMelee()
	{
		nextMeleeAttack = owner.applyMeleeAttackBoosts(weaponScript.meleeAttack.GetClone());

 		if(owner.gameObject.animation != null && nextMeleeAttack.animationName != null && nextMeleeAttack.animationName.Length > 0) {
			nextMeleeAnimState = owner.gameObject.animation[nextMeleeAttack.animationName];
			if(nextMeleeAnimState != null) {
				nextMeleeAnimState.layer = 3; // So can interupt
				// PingPong matches updateMelee doubling normalizedTime so the swing goes out and
				// back; ClampForever holds the last frame until resetMeleeTime stops the clip.
				nextMeleeAnimState.wrapMode = nextMeleeAttack.doPingPongAnim ? WrapMode.PingPong : WrapMode.ClampForever;
			} else if(Debug.isDebugBuild)
				Debug.LogWarning("WeaponAutoFire: Unable to find anim [" + nextMeleeAttack.animationName + "] on [" + owner.gameObject.name +"]. Cannot animate melee attack.");
		}
		
		resetMeleeTime();
	}
	
	public void resetMeleeTime()
	{
		// Clearing the three per-swing flags lets the next swing's effect, sound and damage each
		// trigger once again.
		currentMeleeTime = nextMeleeAttack.rateOfFire;
		
		hasDoneMeleeDamage = false;
		hasDoneMeleeSFX = false;
		hasDoneMeleeSoundEffect = false;

		//Reset anim
		if(nextMeleeAnimState != null) {
			owner.gameObject.animation.Stop(nextMeleeAttack.animationName);
		}
	}
	
	public void updateMelee(GameObject currentTarget)
	{
		//Can't attach to the object
		if(weaponScript.meleeAttackOrigin == null)
			return;
		
		currentMeleeTime -= Time.deltaTime;
		
		// meleeProg runs from 0 at the start of a swing to 1 when the timer expires; with
		// rateOfFire 2 and 0.5 s left it is 1 - 0.25 = 0.75.
		float meleeProg = 1.0f - Mathf.Clamp01(currentMeleeTime / nextMeleeAttack.rateOfFire);
		//Update animation
		if(nextMeleeAnimState != null) {
			// The pose is set from progress rather than left to play, so the animation tracks the
			// cooldown.
			nextMeleeAnimState.normalizedTime = nextMeleeAttack.doPingPongAnim ? meleeProg * 2.0f : meleeProg;
			owner.animation.CrossFade(nextMeleeAttack.animationName);
		}
		
		//Spawn sfx
		if(!hasDoneMeleeSFX && nextMeleeAttack.meleeSFXPrefab != null && currentMeleeTime < (nextMeleeAttack.rateOfFire - nextMeleeAttack.sfxPrefabSpawnTime)) {
			// The effect spawns once, sfxPrefabSpawnTime seconds into the swing, at
			// meleeSFXSpawnPoint if set and otherwise at the melee origin.
			Transform origTransform = nextMeleeAttack.meleeSFXSpawnPoint != null ? nextMeleeAttack.meleeSFXSpawnPoint : weaponScript.meleeAttackOrigin.transform;
			PrefabSpawner.Spawn(nextMeleeAttack.meleeSFXPrefab, origTransform.position, origTransform.rotation);
			hasDoneMeleeSFX = true;
		}
		
		//Play sfx
		if(Facades<AudioFacade>.Instance != null && !hasDoneMeleeSoundEffect && nextMeleeAttack.soundEffects != null && nextMeleeAttack.soundEffects.Length > 0 && currentMeleeTime < (nextMeleeAttack.rateOfFire - nextMeleeAttack.soundEffectPlayTime))
		{
			// The sound likewise waits soundEffectPlayTime seconds into the swing and plays one
			// clip picked at random.
			Facades<AudioFacade>.Instance.playSFX(nextMeleeAttack.soundEffects[UnityEngine.Random.Range(0, nextMeleeAttack.soundEffects.Length)], firingSoundAudioSource);
			hasDoneMeleeSoundEffect = true;
		}
		
		//Damage
        if(meleeProg > 0.5f && !hasDoneMeleeDamage)
        {
            Weapon.FireMeleeAttack(weaponScript.meleeAttackOrigin, nextMeleeAttack, owner.firingTargetTags);
			hasDoneMeleeDamage = true;
			
			// Damage lands once, past the swing's midpoint; selfHarmDamage is truncated to an int
			// before it hurts the owner.
			if(nextMeleeAttack.selfHarmDamage > 0.0f)
				owner.takeDamage((int)nextMeleeAttack.selfHarmDamage);
        }
		
		// A finished swing at once builds the next attack and restarts the timer, so swings repeat
		// for as long as updateMelee is called.
		if(meleeProg >= 1.0f)
			setNextMelee();
	}
	
	//Clears/Resets any FX (ie. lazer FX)
    public void ceaseFire()
    {
		// updateFiring turns the spawn point back on before its next shot.
		if(weaponScript.projectileSpawnpoint != null)
			weaponScript.projectileSpawnpoint.gameObject.active = false;
		
		if(muzzleFlashInstance != null) {
			PrefabSpawner.Destroy(muzzleFlashInstance);
			muzzleFlashInstance = null;
		}
		
		// Clearing hasDoneLazer lets a lazer weapon fire again.
		if(nextRangedAttack.locomotion == ERangedAttackLocomotion.LAZER)
			hasDoneLazer = false;
		
		if(isPlayingLoopSound && firingSoundAudioSource != null) {
			isPlayingLoopSound = false;
			firingSoundAudioSource.Stop();
		}
		
		//Reset playin melee anim
		if(nextMeleeAnimState != null && owner != null && owner.gameObject != null && owner.gameObject.animation != null) {
			owner.gameObject.animation.Stop(nextMeleeAttack.animationName);
		}
    }
    /// <summary>
    /// Returns true only on a frame where a ranged attack fired. Loop sound upkeep and muzzle flash
    /// removal run before the cooldown check, so they happen every frame.
    /// </summary>
    public bool updateFiring(GameObject currentTarget)
    {
        //If lazer finish after firing once, stop
        if((nextRangedAttack.locomotion == ERangedAttackLocomotion.LAZER && hasDoneLazer) || weaponScript == null)
			return false;
		
		//Continually check if sound playing
		if(isPlayingLoopSound) {
			timeTillNextLoopSFXClip -= AudioFacade.REAL_DELTA_TIME;
			// The next loop clip is queued 0.1 s before the current one ends, picked at random and
			// timed by its own length.
			if(timeTillNextLoopSFXClip <= 0.1f)
			{
				AudioAndVolume soundEffect = weaponScript.loopSoundEffectLoop[UnityEngine.Random.Range(0, weaponScript.loopSoundEffectLoop.Length)];
				timeTillNextLoopSFXClip = soundEffect.soundEffect.length;
				Facades<AudioFacade>.Instance.playSFX(soundEffect, firingSoundAudioSource);
			}
		}

		//Update lazer fx
		if(muzzleFlashInstance != null) {
			// A muzzle flash lasts a single frame: it is removed here and respawned only on a
			// frame that fires.
			PrefabSpawner.Destroy(muzzleFlashInstance);
			muzzleFlashInstance = null;
		}
		
		//Prevent fire when in cooldown
		if(currentFiringTime > 0) {
			// During cooldown nothing fires and the loop sound keeps running.
			currentFiringTime -= Time.deltaTime;
			return false;
		}
		
		//Check if can fire
		if(!canFire) {
			// Once the cooldown is over the timer stays at or below zero, so firing resumes on the
			// first frame canFire is true again.
			if(isPlayingLoopSound) {
				isPlayingLoopSound = false;
				firingSoundAudioSource.Stop();
			}
			return false;
		}
		
		//Fire projectile
		if(weaponScript.projectileSpawnpoint == null) {
			if(Debug.isDebugBuild)
				Debug.LogWarning("AutoFireScript: Unable to fire weapon [" + weaponScript.gameObject.name + "] on [" + owner.gameObject.name +"] beacause projectile spawn point is not assigned.");
			// Rebuilding the attack restarts the cooldown, so the warning repeats at most once per
			// rateOfFire.
			setNextRanged();
			return false;
		}
			
		if(Facades<AudioFacade>.Instance != null && weaponScript.rangedAttackSoundEffects != null && weaponScript.rangedAttackSoundEffects.Length > 0 && firingSoundAudioSource != null) {
            Facades<AudioFacade>.Instance.playSFX(weaponScript.rangedAttackSoundEffects, firingSoundAudioSource);
        }
		
		//Looping sound - play firing start
		if(!isPlayingLoopSound && weaponScript.loopSoundEffectStart != null && weaponScript.loopSoundEffectLoop != null && weaponScript.loopSoundEffectLoop.Length > 0 && firingSoundAudioSource != null) {
			//Play intro - just wait time, cause cant attach to this object
			if(weaponScript.loopSoundEffectStart != null && weaponScript.loopSoundEffectStart.soundEffect != null) {
				// Loop clips begin after the intro, when this timer drops to 0.1 s.
				timeTillNextLoopSFXClip = weaponScript.loopSoundEffectStart.soundEffect.length;
				Facades<AudioFacade>.Instance.playSFX(weaponScript.loopSoundEffectStart, firingSoundAudioSource);
			} else {
				timeTillNextLoopSFXClip = 0.0f;
			}
			
			isPlayingLoopSound = true;
		}
		
		//Enable lazers spawnpoint
		weaponScript.projectileSpawnpoint.gameObject.active = true;

		//Projectile is a move and stop target, hit target if locked on, else fire at target
		float impactDistance = Vector3.Distance(weaponScript.projectileSpawnpoint.position, currentTarget.transform.position);

		// ARC attacks aim at the target's position; other kinds aim straight along the spawn
		// point's forward axis at the target's distance, so the shot follows where the weapon
		// points.
		Vector3 forwardImpactPosition = nextRangedAttack.locomotion == ERangedAttackLocomotion.ARC ? currentTarget.transform.position : (weaponScript.projectileSpawnpoint.position + (weaponScript.projectileSpawnpoint.forward * impactDistance));
		Weapon.FireRangedAttack(weaponScript, nextRangedAttack, currentTarget.transform, forwardImpactPosition);
        setNextRanged();
		
		//If either lazer, or continuous particle emitters, spawn a new muzzle flash if one isn't in progress
		if(muzzleFlashInstance == null && weaponScript.muzzleFlashPrefab != null && weaponScript.muzzleFlashPosition != null) {
			// The flash is parented to the muzzle so it moves with the weapon, and given a random
			// roll so repeated flashes differ.
			muzzleFlashInstance = PrefabSpawner.Spawn(weaponScript.muzzleFlashPrefab, weaponScript.muzzleFlashPosition.position, weaponScript.muzzleFlashPosition.rotation);
			muzzleFlashInstance.transform.parent = weaponScript.muzzleFlashPosition.transform;
			muzzleFlashInstance.transform.localEulerAngles = new Vector3(0.0f, 0.0f, UnityEngine.Random.value * 360.0f);
		}

		// Marks a lazer as fired so later calls return false until ceaseFire clears the flag.
		if(nextRangedAttack.locomotion == ERangedAttackLocomotion.LAZER)
			hasDoneLazer = true;
		
		return true;
	}
	
	public void setCurrentFiringTime(float newFiringTime)
	{
		// Overrides the ranged cooldown directly; zero lets the next updateFiring shoot at once.
		currentFiringTime = newFiringTime;
	}
	
	//For each weapon, returns the current firing time left as a decimal for use with UI indicator
	public float getFiringTimeAsDecimal()
	{
		// With rateOfFire 2 and 0.5 s left this gives 0.75; it goes past 1 once the timer drops
		// below zero.
		return 1.0f - (currentFiringTime / nextRangedAttack.rateOfFire);
	}
}
