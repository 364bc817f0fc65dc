/*
 * Serializable defence stats whose getDefenseScore combines health, resistances and speed into one
 * number.
 */
using UnityEngine;

[System.Serializable]
public class DefenseProperties {
	public SpecialEffect[] specialResistances;
	public int health;
	public float speed;
	public float speedDecimal;
	
	public DefenseProperties(){
	}
	
	public float getDefenseScore(){
		// Example: health 100 gives 10, one resistance at 0.5 adds 10*0.2*0.5 = 1, and speed 2
		// brings the score to 13.
		float healthPart = health/10.0f;
		float totalDef = healthPart;
		if(specialResistances != null){
			foreach(SpecialEffect specialEffect in specialResistances){
				totalDef += healthPart*0.2f*specialEffect.decimalChance;
			}
		}
		totalDef += speed;
		return totalDef;
	}
}
