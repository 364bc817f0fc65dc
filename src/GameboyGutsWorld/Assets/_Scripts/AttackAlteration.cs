/*
 * Holds fractional stat boosts and extra special effects for ranged and melee attacks. Each scaled
 * stat grows by its boost times its own value, so a boost of 0.25 raises that stat by a quarter.
 * applyRangedBoosts also recurses into sub-projectiles, and both apply methods merge effects
 * through applySpecialBoosts.
 */
using UnityEngine;

[System.Serializable]
public class AttackAlteration {
	public SpecialEffect[] specialEffects;
	public float rangedAttackDamage;
	public float rangedAttackRateOfFire;
	public float rangedAttackRadius;
	public float rangedAttackRange;
	public float rangedAttackProjectileSpeed;
	public int rangedSubProjectiles;
    public float meleeAttackDamage;
    public float meleeAttackRateOfFire;
	public float meleeAttackRadius;
	public float meleeAttackArc;
	
	public AttackAlteration(){
		// A newly constructed instance starts with an empty effect list instead of null.
		if(specialEffects == null){
			specialEffects = new SpecialEffect[0];
		}

	}
	
	public RangedAttack applyRangedBoosts(RangedAttack rangedAttack){
		// Example: primaryDamage 20 with rangedAttackDamage 0.5 becomes 20 + 0.5*20 = 30; a boost
		// of 0 leaves the stat unchanged.
		rangedAttack.primaryDamage += rangedAttackDamage*rangedAttack.primaryDamage;
		rangedAttack.secondaryDamage += rangedAttackDamage*rangedAttack.secondaryDamage;
		rangedAttack.rateOfFire += rangedAttackRateOfFire*rangedAttack.rateOfFire;
		rangedAttack.primaryDamageRadius += rangedAttackRadius*rangedAttack.primaryDamageRadius;
		rangedAttack.secondaryDamageRadius += rangedAttackRadius*rangedAttack.secondaryDamageRadius;
		rangedAttack.range += rangedAttackRange*rangedAttack.range;
		// The sub-projectile count is the only flat bonus; it is added as a whole number and is
		// not scaled.
		rangedAttack.numberOfSubProjectiles+= rangedSubProjectiles;
		// Arcing projectiles keep their speed; only other locomotion types get the speed boost.
		if(rangedAttack.locomotion != ERangedAttackLocomotion.ARC){
			rangedAttack.projectileSpeed += rangedAttackProjectileSpeed*rangedAttack.projectileSpeed;
		}
		rangedAttack.specialEffects = applySpecialBoosts(rangedAttack.specialEffects);
		if(rangedAttack.subProjectiles != null){
			if(rangedAttack.subProjectiles.Length > 0){
				// Every sub-projectile, and through recursion its own sub-projectiles, gets the
				// same boosts.
				foreach(RangedAttack subAttack in rangedAttack.subProjectiles){
					applyRangedBoosts(subAttack);
				}
			}			
		}
		return rangedAttack;
	}
	
	public MeleeAttack applyMeleeBoosts(MeleeAttack meleeAttack){
		meleeAttack.primaryDamage += meleeAttackDamage*meleeAttack.primaryDamage;
		meleeAttack.secondaryDamage += meleeAttackDamage*meleeAttack.secondaryDamage;
		meleeAttack.rateOfFire += meleeAttackRateOfFire*meleeAttack.rateOfFire;
		meleeAttack.primaryDamageRadius += meleeAttackRadius*meleeAttack.primaryDamageRadius;
		meleeAttack.secondaryDamageRadius += meleeAttackRadius*meleeAttack.secondaryDamageRadius;
		meleeAttack.primaryDamageArc += meleeAttackArc*meleeAttack.primaryDamageArc;
		meleeAttack.secondaryDamageArc += meleeAttackArc*meleeAttack.secondaryDamageArc;
		meleeAttack.specialEffects = applySpecialBoosts(meleeAttack.specialEffects);
		return meleeAttack;
	}
	
	/// <summary>
	/// For each of this alteration's effects, a native effect of the same specialType has its
	/// decimalChance raised in place; with no match, a clone is added when its chance is above 0.
	/// Example: native [A 0.1] with boosts [A 0.2, B 0.3] gives [B 0.3, A 0.3].
	/// </summary>
	private SpecialEffect[] applySpecialBoosts(SpecialEffect[] nativeSpecials){
		if(specialEffects != null){
			foreach(SpecialEffect specEffect in specialEffects){
				bool hasNativeMatch = false;
				foreach(SpecialEffect nativeSpecial in nativeSpecials){
					if(nativeSpecial.specialType == specEffect.specialType){
						hasNativeMatch = true;
						nativeSpecial.decimalChance += specEffect.decimalChance;
						break;
					}
				}
				if(!hasNativeMatch){
					if(specEffect.decimalChance > 0){
						SpecialEffect[] cachedEffects = nativeSpecials;
						// The array is rebuilt one element longer, with the clone at index 0 and
						// the old entries moved up by one.
						nativeSpecials = new SpecialEffect[cachedEffects.Length+1];
						nativeSpecials[0] = specEffect.clone();
						for(int i = 1; i < nativeSpecials.Length; i++){
							nativeSpecials[i] = cachedEffects[i-1];
						}
					}
				}
			}
		}
		return nativeSpecials;
	}
	
	public float getOffenceScore(){
		return 0;
	}
}
