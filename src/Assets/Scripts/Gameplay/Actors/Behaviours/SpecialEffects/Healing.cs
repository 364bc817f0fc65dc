/*
 * Heals an Actor in ticks over HEAL_DURATION seconds by calling takeDamage with a negative amount.
 */
using UnityEngine;

public class Healing : Effect{

	private const float HEAL_FREQUENCY = 0.6f;
	private const float HEAL_DURATION = 6f;
	private const float HEAL_DECIMAL = 0.03f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){

		float currentHealTime = (currentEffectTime % HEAL_FREQUENCY);
		// A tick fires on the frame that crosses a 0.6 s boundary; startingHealth 100 gives
		// takeDamage(-3).
		if(currentHealTime + Time.deltaTime > HEAL_FREQUENCY){
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
				actor.takeDamage((int)(-actor.startingHealth * HEAL_DECIMAL));
			}
		}
		
        return currentEffectTime + Time.deltaTime > HEAL_DURATION;	
	}
	
	public override float resetTime(float currentEffectTime){
        // Re-applying restarts the six seconds at zero.
        return currentEffectTime = 0f;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("HEALING") as GameObject;
	}


	
}
