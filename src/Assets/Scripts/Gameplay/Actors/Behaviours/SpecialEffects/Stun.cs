/*
 * Stops an Actor moving for STUN_DURATION seconds, switching movement off and back on inside
 * update.
 */
using UnityEngine;

public class Stun : Effect{

	private const float STUN_DURATION = 2.0f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
		// Only the first update after a start or a reset to 0 disables movement; the frame that
		// passes two seconds re-enables it.
		if(currentEffectTime <= 0){
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
				actor.setCanMove(false); // Stun!
			}
		}
		
        if (currentEffectTime + Time.deltaTime > STUN_DURATION){
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
				actor.setCanMove(true);
			}
		}
		
        return currentEffectTime + Time.deltaTime > STUN_DURATION;
	}

	public override float resetTime(float currentEffectTime){
        return currentEffectTime = 0f;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("STUN") as GameObject;
	}
	
}
