/*
 * Slows an Actor for FREEZE_DURATION seconds: start adds 0.6 to ranged and melee rateOfFire and
 * takes 0.3 from speedDecimal, end reverses exactly those amounts, and update reports expiry on
 * the frame that would pass the duration.
 */
using UnityEngine;

public class Freeze : Effect{

	private const float FREEZE_DURATION = 3.0f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
        return currentEffectTime + Time.deltaTime > FREEZE_DURATION;				
	}
	
	public override float resetTime(float currentEffectTime){
        // Re-applying restarts the timer at 0.001 s regardless of elapsed time.
        return currentEffectTime = 0.001f;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("FREEZE") as GameObject;
	}

	public override void startEffect(GameObject affectedObject){

		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackRateOfFire += 0.6f;
			actor.attackEffects.meleeAttackRateOfFire += 0.6f;

			actor.armourEffects.speedDecimal -= 0.3f;
			actor.resetSpeed();
		}
	}
	
	public override void endEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackRateOfFire -= 0.6f;
			actor.attackEffects.meleeAttackRateOfFire -= 0.6f; 

			actor.armourEffects.speedDecimal += 0.3f;
			actor.resetSpeed();
		}
	}
	
}
