/*
 * Armour subclass offering empty virtual hooks for shield updates and for melee or ranged damage
 * taken.
 */
using UnityEngine;

public class Shield : Armour {

	public virtual void updateShield () {
		
	}
	
	public virtual void onMeleeDamage(GameObject attacker, MeleeAttack meleeAttack){
		
	}
	
	public virtual void onRangedDamage(GameObject attacker, RangedAttack rangedAttack){
		
	}
}
