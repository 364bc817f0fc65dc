/*
 * Strengthens an Actor's ranged attack for POWER_DURATION seconds: start adds 1 to
 * rangedAttackDamage and 0.25 to rangedAttackRadius, and end subtracts the same amounts.
 */
using UnityEngine;

public class PowerBoost : Effect{

	private const float POWER_DURATION = 6.0f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
        return currentEffectTime + Time.deltaTime > POWER_DURATION;
	}

	public override float resetTime(float currentEffectTime){
        // Clamps elapsed time to at most 0.001 s: 4.2 becomes 0.001, restarting the six seconds,
        // while 0 stays 0.
        return currentEffectTime = Mathf.Min(0.001f, currentEffectTime);
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("POWER_BOOST") as GameObject;
	}
	
	public override void startEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackDamage++;
			actor.attackEffects.rangedAttackRadius += 0.25f;
		}
	}
	
	public override void endEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.attackEffects.rangedAttackDamage--;
			actor.attackEffects.rangedAttackRadius -= 0.25f;
		}
	}
	
}
