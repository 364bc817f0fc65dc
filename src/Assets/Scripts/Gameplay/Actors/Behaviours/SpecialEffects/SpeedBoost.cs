/*
 * Speeds up an Actor for SPEED_DURATION seconds: start takes 0.5 from rangedAttackRateOfFire and
 * adds 0.8 to speedDecimal, end restores both, and each change is followed by resetSpeed.
 */
using UnityEngine;

public class SpeedBoost : Effect{

	private const float SPEED_DURATION = 6.0f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){	
        return currentEffectTime + Time.deltaTime > SPEED_DURATION;
	}

	public override float resetTime(float currentEffectTime){
		
		// Clamps elapsed time to at most 0.001 s, so re-applying after 3.5 s restarts the full six
		// seconds.
		return currentEffectTime = Mathf.Min(0.001f, currentEffectTime);
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("SPEED_BOOST") as GameObject;
	}
	
	public override void startEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackRateOfFire -= 0.5f;
			actor.armourEffects.speedDecimal += 0.8f; 
			actor.resetSpeed();
		}
	}
	
	public override void endEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackRateOfFire += 0.5f;
			actor.armourEffects.speedDecimal -= 0.8f;
			actor.resetSpeed();
		}
	}
	
}
