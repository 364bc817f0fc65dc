/*
 * Serializable settings for one melee attack, with a cloner and a rough damage-per-second estimate
 * that also credits special effects by their chance.
 */
using UnityEngine;
using System;

[Serializable]
public class MeleeAttack {

	public GameObject meleeSFXPrefab;
	public Transform meleeSFXSpawnPoint;
	public AudioAndVolume[] soundEffects;
	
	public SpecialEffect[] specialEffects;
	
	public float primaryDamage;
	public float secondaryDamage;
	public float selfHarmDamage;
	public float primaryDamageRadius;
	public float secondaryDamageRadius;
	public float primaryDamageArc;
	public float secondaryDamageArc;
		
	public float sfxPrefabSpawnTime; // In seconds, 0 = immediate.
	public float soundEffectPlayTime;

	public float rateOfFire; // In seconds.
	
	public string animationName;
	
	public bool doPingPongAnim;
	
	public MeleeAttack GetClone(){
		MeleeAttack meleeAttack = new MeleeAttack ();
		
		meleeAttack.meleeSFXPrefab = meleeSFXPrefab;
		meleeAttack.meleeSFXSpawnPoint = meleeSFXSpawnPoint;
		
		// Special effects are rebuilt with only type and chance, so the clone never shares their
		// runtime state; specialEffects must not be null here, while soundEffects, prefab and
		// spawn point are shared references.
		meleeAttack.specialEffects = new SpecialEffect[specialEffects.Length];
		for(int i=0; i<specialEffects.Length; i++){
			meleeAttack.specialEffects[i] = new SpecialEffect();
			meleeAttack.specialEffects[i].specialType = specialEffects[i].specialType;
			meleeAttack.specialEffects[i].decimalChance = specialEffects[i].decimalChance;
		}
		
		meleeAttack.primaryDamage = primaryDamage;
		meleeAttack.secondaryDamage = secondaryDamage;
		meleeAttack.selfHarmDamage = selfHarmDamage;
		meleeAttack.primaryDamageRadius = primaryDamageRadius;
		meleeAttack.secondaryDamageRadius = secondaryDamageRadius;
		meleeAttack.primaryDamageArc = primaryDamageArc;
		meleeAttack.secondaryDamageArc = secondaryDamageArc;
		
		meleeAttack.sfxPrefabSpawnTime = sfxPrefabSpawnTime;
		meleeAttack.rateOfFire = rateOfFire;
		
		meleeAttack.animationName = animationName;
		meleeAttack.doPingPongAnim = doPingPongAnim;
		
		meleeAttack.soundEffects = soundEffects;
		meleeAttack.soundEffectPlayTime = soundEffectPlayTime;
		
		return meleeAttack;
	}
	
	public float getDPS(){
		
		// Estimate: primary per second, plus half of secondary per second, plus 60% of primary
		// times each non-knock-back effect's chance. Example: primary 10, secondary 4, rateOfFire
		// 0.5, one effect at 0.5 gives 20 + 4 + 3 = 27; a rateOfFire of zero or below counts as 1.
		float rateOfFire = this.rateOfFire <= 0 ? 1f : this.rateOfFire;
		float dps = primaryDamage/rateOfFire;
		dps += ((secondaryDamage/rateOfFire)/2);
		
		if(specialEffects != null){
			foreach(SpecialEffect specialEffect in specialEffects){
				if(specialEffect.specialType == ESpecialType.KNOCK_BACK){
					continue;
				}
				dps += ((primaryDamage*0.6f) * specialEffect.decimalChance);
			}
		}
		
		return dps;
	}
}
