/*
 * Describes a ranged attack as a tree whose sub-projectiles are themselves RangedAttacks. It
 * deep-copies that tree, pushes parent values into children flagged copyFromParent, estimates
 * damage per second recursively, and runs a coroutine that totals projectile and impact counts per
 * prefab to warm PrefabSpawner's cache, using a static list that also keeps runs from overlapping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

class PrepopulateRangedAttack {
	public GameObject objectToPrepopulate;
	public int numToPrepopulate;
}

[Serializable]
public class RangedAttack {
	
	public GameObject impactPrefab;
	public GameObject projectilePrefab;
	
	public SpecialEffect[] specialEffects;
	
	public ERangedAttackLocomotion locomotion;
	public float primaryDamage;
	public float secondaryDamage;
	public float range; // Distance.
	public float primaryDamageRadius;
	public float secondaryDamageRadius;
	
	public float projectileSpeed;
	public float degreesOrDistanceVariation;
	public float rateOfFire; // In seconds.
	public bool doForceStreightShots;
	
	public int numberOfSubProjectiles;
	public ESubProjectileType subProjectileType;
	public ESubProjectileOrder subprojectileOrder;
	public RangedAttack[] subProjectiles;
	
	/// <summary>
	/// Neither field is serialized or copied by CopyValuesTo, so clones have null tags and 0.8
	/// accuracy.
	/// </summary>
	[NonSerialized]
	public string[] targetTags;
	[NonSerialized]
	public float aimingAccuracy = 0.8f;
	
	public bool copyFromParent; // Helper value
	
	private static IEnumerator e;
													
	private static List<PrepopulateRangedAttack> objectsToPrepopulate = new List<PrepopulateRangedAttack>();
	
	public static KeyCode[] LAZER_KEYS = new KeyCode[] { KeyCode.Space, KeyCode.Mouse0 };
	
	public RangedAttack GetClone(){
		return CopyValuesTo(new RangedAttack());
	}
	
	/// <summary>
	/// Fills an existing instance and returns it; specialEffects must be non-null, and
	/// subProjectiles too when sub-projectiles are included, which are cloned recursively.
	/// </summary>
	public RangedAttack CopyValuesTo(RangedAttack rangedAttack, bool doIncludeSubprojectiles = true){
		
		rangedAttack.projectilePrefab = projectilePrefab;
		rangedAttack.impactPrefab = impactPrefab;
		
		rangedAttack.specialEffects = new SpecialEffect[specialEffects.Length];
		for(int i=0; i<specialEffects.Length; i++){
			rangedAttack.specialEffects[i] = new SpecialEffect();
			rangedAttack.specialEffects[i].specialType = specialEffects[i].specialType;
			rangedAttack.specialEffects[i].decimalChance = specialEffects[i].decimalChance;
		}
		
		rangedAttack.locomotion = locomotion;
		rangedAttack.primaryDamage = primaryDamage;
		rangedAttack.secondaryDamage = secondaryDamage;
		rangedAttack.range = range;
		rangedAttack.primaryDamageRadius = primaryDamageRadius;
		rangedAttack.secondaryDamageRadius = secondaryDamageRadius;
		
		rangedAttack.projectileSpeed = projectileSpeed;
		rangedAttack.degreesOrDistanceVariation = degreesOrDistanceVariation;
		
		rangedAttack.rateOfFire = rateOfFire;
		rangedAttack.doForceStreightShots = doForceStreightShots;
		
		if(doIncludeSubprojectiles){
			rangedAttack.numberOfSubProjectiles = numberOfSubProjectiles;
			rangedAttack.subProjectileType = subProjectileType;
			rangedAttack.subprojectileOrder = subprojectileOrder;
			rangedAttack.subProjectiles = new RangedAttack[subProjectiles.Length];
			for(int i=0; i<subProjectiles.Length; i++){
				rangedAttack.subProjectiles[i] = subProjectiles[i].GetClone();
				// A sub-projectile with zero variation takes its own range as variation unless the
				// parent type is CHAIN, e.g. range 5 gives variation 5.
				if(rangedAttack.subProjectiles[i].degreesOrDistanceVariation == 0 && rangedAttack.subProjectileType != ESubProjectileType.CHAIN){
					rangedAttack.subProjectiles[i].degreesOrDistanceVariation = rangedAttack.subProjectiles[i].range;
				}
			}
		} 
		
		return rangedAttack;
	}
	
	/// <summary>
	/// Copies this node's values into each child flagged copyFromParent, keeping that child's own
	/// sub-projectile settings, then recurses; each node clears its own flag when visited.
	/// </summary>
	public void CopyValuesToSubprojectiles(){
		copyFromParent = false;
		
		foreach(RangedAttack subprojectile in subProjectiles){
			if(subprojectile.copyFromParent){
				CopyValuesTo(subprojectile, false);
			}
			subprojectile.CopyValuesToSubprojectiles();
		}
	}
	
	// A very rough DPS measure
	public float getDPS(float parentROF = 1f, float fraction = 1f){
		
		// Zero rateOfFire inherits the parent's, defaulting to 1 at the root.
		float rateOfFire = this.rateOfFire == 0 ? parentROF : this.rateOfFire;
		float dps = 0f;
		
		float primaryDps = primaryDamage/rateOfFire;
		primaryDps *= primaryDamageRadius > 0 ? primaryDamageRadius : 1;
		dps += primaryDps;
		
		float secondaryDps = secondaryDamage/rateOfFire;
		// Primary damage is weighted by its radius and secondary by the ring beyond it: primary
		// 10, radius 2, secondary 4, radius 5, rateOfFire 1 gives 20 + 12 = 32.
		secondaryDps *= secondaryDamageRadius > 0 ? (secondaryDamageRadius - primaryDamageRadius) : 1;
		dps += secondaryDps;
		
		if(numberOfSubProjectiles > 0 && subProjectiles.Length > 0){
			float dpsSubs = 0f;
			foreach(RangedAttack subRanged in subProjectiles){
				// Children are averaged and multiplied by numberOfSubProjectiles, each weighted at
				// a third of this node's fraction, so deeper levels count less.
				dpsSubs += subRanged.getDPS(rateOfFire, fraction / 3f);
			}
			dps += ((dpsSubs/subProjectiles.Length) * numberOfSubProjectiles);
		}
		
		if(specialEffects != null){
			foreach(SpecialEffect specialEffect in specialEffects){
				if(specialEffect.specialType == ESpecialType.KNOCK_BACK){
					continue;
				}
				dps += ((primaryDamage*0.6f) * specialEffect.decimalChance);
			}
		}
		
		return (dps*fraction);
	}
	
	/// <summary>
	/// Waits until earlier runs have emptied the shared list, builds per-prefab counts, then steps
	/// PrefabSpawner.PrePopulateCache for each, forwarding its yields; counts are capped at
	/// targetFrameRate, or a third of it in low-memory mode.
	/// </summary>
	public static IEnumerator prepopulateProjectiles(RangedAttack rangedAttack, float multiplier = 1, float parentROF = 1){
		while(objectsToPrepopulate.Count > 0){
			// Wait untill there is nothing left to prepopulate!
			yield return new WaitForEndOfFrame();
		}
		if(rangedAttack != null){
			objectsToPrepopulate.Clear();
			getProjectilesToPrepopulate(ref objectsToPrepopulate, rangedAttack, multiplier, parentROF);
			foreach(PrepopulateRangedAttack populate in objectsToPrepopulate){
				e = PrefabSpawner.PrePopulateCache(populate.objectToPrepopulate, Mathf.Min(populate.numToPrepopulate, GameFacade.IS_LOW_MEMORY_MODE ? Application.targetFrameRate/3 : Application.targetFrameRate));
				while(e.MoveNext()){
					yield return e.Current;
				}
			}
			objectsToPrepopulate.Clear();
			e = null;
		}
	}
	
	private static void getProjectilesToPrepopulate(ref List<PrepopulateRangedAttack> objectsToPrepopulate, RangedAttack rangedAttack, float multiplier = 1, float parentROF = 1){
		
		// Roughly the projectiles alive at once: shots per second times flight time times
		// multiplier, at least floor(multiplier); parentROF 0.5, range 20, speed 10, multiplier 1
		// gives ceil(2 * 2) = 4.
		int numToPrepopulate = Mathf.Max(Mathf.CeilToInt((1/parentROF) * (rangedAttack.range / rangedAttack.projectileSpeed) * multiplier), Mathf.FloorToInt(multiplier));
		// Add the current projectile and impact to get prepopulated.
		if(rangedAttack.projectilePrefab != null){
			addToList(ref objectsToPrepopulate, rangedAttack.projectilePrefab, numToPrepopulate);
		}
		if(rangedAttack.impactPrefab != null){
			addToList(ref objectsToPrepopulate, rangedAttack.impactPrefab, numToPrepopulate);
		}
		
		if(rangedAttack.numberOfSubProjectiles != 0 && rangedAttack.subProjectiles.Length != 0){

			// Each child template gets an equal share of the sub-projectile count, e.g. 6 over 3
			// templates gives 2; this replaces the incoming multiplier, and parentROF passes down
			// unchanged.
			float newMultiplier = (float)rangedAttack.numberOfSubProjectiles / rangedAttack.subProjectiles.Length;
					
			foreach(RangedAttack subRangedAttack in rangedAttack.subProjectiles){
				getProjectilesToPrepopulate(ref objectsToPrepopulate, subRangedAttack, newMultiplier, parentROF);
			}
		}
		
	}
	
	/// <summary>
	/// Repeated prefabs accumulate one combined count, so a prefab used at several levels is cached
	/// once for all of them.
	/// </summary>
	private static void addToList(ref List<PrepopulateRangedAttack> objectsToPrepopulate, GameObject objectToAdd, int numToAdd){
		bool isObjectAlreadyListed = false;
		foreach(PrepopulateRangedAttack prepopulateRangedAttack in objectsToPrepopulate){
			if(prepopulateRangedAttack.objectToPrepopulate == objectToAdd){
				isObjectAlreadyListed = true;
				prepopulateRangedAttack.numToPrepopulate += numToAdd;
				return;
			}
		}
		
		if(!isObjectAlreadyListed){
			PrepopulateRangedAttack newPopulateRangedAttack = new PrepopulateRangedAttack();
			newPopulateRangedAttack.objectToPrepopulate = objectToAdd;
			newPopulateRangedAttack.numToPrepopulate = numToAdd;
			objectsToPrepopulate.Add(newPopulateRangedAttack);
		}
	}
	
}
