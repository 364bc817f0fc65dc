/*
 * Makes an Actor invincible for INVINCIBILITY_DURATION seconds by setting isInvincible on start
 * and clearing it on end; update only reports expiry, and re-applying restarts the timer at 0.001
 * s.
 */
using UnityEngine;

public class Invincibility : Effect{

	private const float INVINCIBILITY_DURATION = 15f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
        return currentEffectTime + Time.deltaTime > INVINCIBILITY_DURATION;				
	}
	
	public override float resetTime(float currentEffectTime){
        return currentEffectTime = 0.001f;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("INVINCIBLITY") as GameObject;
	}

	/// <summary>
	/// Objects without an Actor component are left unchanged.
	/// </summary>
	public override void startEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.isInvincible = true;
		}
	}
	
	public override void endEffect(GameObject affectedObject){
		Actor actor = affectedObject.GetComponent<Actor>();
		if(actor != null){
			actor.isInvincible = false;
		}
	}
	
}
