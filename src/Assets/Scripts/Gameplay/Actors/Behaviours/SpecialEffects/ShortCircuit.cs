/*
 * Blocks an Actor's firing and melee for SHORT_CURCUIT_DURATION seconds, switching both off and
 * back on inside update rather than in start and end hooks.
 */
using UnityEngine;

public class ShortCircuit : Effect{

	private const float SHORT_CURCUIT_DURATION = 2.0f; 

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
		// Disabling runs only while elapsed time is at most zero, which is the first update after
		// starting or resetting.
		if(currentEffectTime <= 0){
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
				actor.setCanFire(false);
				actor.setCanMelee(false);
			}
		}
		
        if (currentEffectTime + Time.deltaTime > SHORT_CURCUIT_DURATION){
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
				actor.setCanFire(true);
				actor.setCanMelee(true);
			}
		}
		
        return currentEffectTime + Time.deltaTime > SHORT_CURCUIT_DURATION;
	}

	public override float resetTime(float currentEffectTime){
        return currentEffectTime = 0f;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("SHORT_CIRCUIT") as GameObject;
	}
	
}
