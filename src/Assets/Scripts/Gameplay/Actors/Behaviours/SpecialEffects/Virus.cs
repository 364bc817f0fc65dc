/*
 * Deals periodic damage to an Actor for VIRUS_DURATION seconds, scaled by the weaponDamage of the
 * hit that applied it and routed through SpecialEffect.applySpecialDamage.
 */
using UnityEngine;
using System;

public class Virus : Effect {

	private const float VIRUS_FREQUENCY = 0.3f;
	private const float VIRUS_DURATION = 5.0f;

	private const float VIRUS_MIN_DAMAGE_RATIO = 0f;
	private const float VIRUS_MAX_DAMAGE_RATIO = 0.2f;

	private static Color DAMAGE_START_COLOUR = new Color(216f/255f, 255f/255f, 0f/255f, 255f/255f);
	private static Color DAMAGE_END_COLOUR = new Color(216f/255f, 255f/255f, 0f/255f, 0f/255f);

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage){
		
		float currentVirusTime = (currentEffectTime % VIRUS_FREQUENCY);
		// Ticks fire on frames crossing a 0.3 s boundary; each picks a ratio at even odds, so
		// weaponDamage 12 deals ceil(0) = 0 or ceil(2.4) = 3.
		if(currentVirusTime + Time.deltaTime > VIRUS_FREQUENCY){
			
			int damageApplied = UnityEngine.Random.value > 0.5  ? Mathf.CeilToInt(VIRUS_MIN_DAMAGE_RATIO * weaponDamage) : Mathf.CeilToInt(VIRUS_MAX_DAMAGE_RATIO * weaponDamage);
			
			Actor actor = affectedObject.GetComponent<Actor>();
			if(actor != null){
                SpecialEffect.applySpecialDamage(damageApplied, actor, DAMAGE_START_COLOUR, DAMAGE_END_COLOUR);
			}
		}
		
        return currentEffectTime + Time.deltaTime > VIRUS_DURATION;	
	}

	public override float resetTime(float currentEffectTime){
        // Keeps the phase within a tick: 4.75 s becomes 0.25.
        return currentEffectTime = currentEffectTime % VIRUS_FREQUENCY;
	}
	
	public override GameObject getSpecialEffectPrefab(){
		return Resources.Load("VIRUS") as GameObject;
	}
	
}
