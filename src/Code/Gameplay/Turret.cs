using UnityEngine;
using System;
using System.Collections.Generic;


//Stationary Turret
public class Turret : CombatAI
{
	public ETargetPriority targetPriority;
	

	/** Methods **/
	public override void init()
	{
		base.init();
		
        attackEffects.rangedAttackDamage = attackEffects.rangedAttackDamage;
        // Applied after base.init so it adjusts the values init has just set up.
        attackEffects.rangedAttackRange -= 0.39999998f;
        attackEffects.rangedAttackProjectileSpeed = attackEffects.rangedAttackProjectileSpeed;
      
        armourEffects.health -= (int)(0.0f * startingHealth);
		
		// Health is reset last, after the armour adjustments.
		resetHealth();
	}
	
	
	protected override void updateAttackTarget()
	{
		if(weaponScripts == null || weaponScripts.Length == 0) //If no weapon, return
			return;
	
		// Retargeting is throttled: while this countdown is positive the current target is kept
		// untouched.
		if(currentFiringTargetUpdateTime > 0)
		{
			currentFiringTargetUpdateTime -= Time.deltaTime;
			return;
		}
		
		//Keep same target if still alive + line of sight
		if(currentAimTarget != null && currentAimTarget.active)
		{
            // Indirect attacks do not need line of sight
            if (hasIndirectAttack || checkLineOfSight(currentAimTarget, maxWeaponRange))
				return;
		}
		
		// The timer restarts only when a new search runs; keeping a valid target leaves it at
		// zero, so the target is rechecked next frame.
		currentFiringTargetUpdateTime = FiringTargetUpdateTime;
		
		//Get the best fit FiringTarget
		float attackRange = attackType == EAttackType.MELEE_ONLY ? maxMeleeRange : maxWeaponRange;
		
		//Get list of possible targets
		targets.Clear();
	
		//Find all possible firing targets in the scene
		PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
		
        // Nearest first; the closest-target branch relies on this order to stop at the first
        // usable target.
        List<GameObjectAndDistance> targetsInRange = SortList.GetTargetsInRangeSorted(targets, gameObject, attackRange, true);
		
        // Pick a random target
        if (targetPriority == ETargetPriority.RANDOM_VALID)
        {
            if (targetsInRange.Count > 0)
            {
                do
                {
                    GameObjectAndDistance gameObjectRandomTargetd = targetsInRange[UnityEngine.Random.Range(0, targetsInRange.Count)];
                    // Each pick is removed, so no candidate is tested twice; the loop ends on the
                    // first with line of sight or when the list is empty.
                    targetsInRange.Remove(gameObjectRandomTargetd);
                    
                    if (hasIndirectAttack || checkLineOfSight(gameObjectRandomTargetd.objectInQuestion, maxWeaponRange))
                    {
                        currentAimTarget = gameObjectRandomTargetd.objectInQuestion; // Direct attacks need LOS check
                        return;
                    }
                    
                } while (targetsInRange.Count > 0);
            }
        }
        else // Pick the closest
        {
            for (int i = 0; i < targetsInRange.Count; i++)
            {
                if (hasIndirectAttack || checkLineOfSight(targetsInRange[i].objectInQuestion, maxWeaponRange))
                {
                    currentAimTarget = targetsInRange[i].objectInQuestion; // Direct attacks need LOS check
                    return;
                }
            }
        }
        
		// Reached only when no candidate qualified, which clears the aim.
		currentAimTarget = null;
	}
	
	//Turrets cannot be moved, so leave these empty for when they collide with a container
	public override void applyForce(Vector3 direction, float force, bool doKnockDown, bool doGoUp = true)
	{}
	
	/// <summary>
	/// Sums baseHealth/10, plus 0.6 of that per resistance scaled by its chance, speed, weapon
	/// ratings and death-attack DPS. baseHealth 100 with one resistance at chance 0.5 gives 10 + 3
	/// = 13 before speed.
	/// </summary>
	public float powerLevel { get {
		float powerLevel = 0.0f;
		//Mult. health, shield ect * 0.6
		float healthBase = baseHealth / 10.0f;
		powerLevel += healthBase;
		if(armourEffects != null && armourEffects.specialResistances != null) {
			foreach(SpecialEffect specialResistance in armourEffects.specialResistances) {
				powerLevel += (healthBase * 0.6f) *specialResistance.decimalChance;
			}
		}
		powerLevel += baseSpeed;
		
		
		if(weaponScripts != null && weaponScripts.Length > 0) {
			foreach(Weapon weaponScript in weaponScripts) {
				if(weaponScript != null)
					powerLevel += weaponScript.powerLevel;
			}
		}
		
		
		// Death attacks count only when they deal primary damage.
		if(meleeDeathAttack != null && meleeDeathAttack.primaryDamage > 0.0f) {
			powerLevel += meleeDeathAttack.getDPS();
		}
		if(rangedDeathAttack != null && rangedDeathAttack.primaryDamage > 0.0f) {
			powerLevel += rangedDeathAttack.getDPS(1.0f, 1.0f);
		}
		return powerLevel;
	} }
}
