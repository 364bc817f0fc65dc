/*
 * Drives one attack effect on a target: specialType indexes a shared table of effects that supply
 * per-frame logic, stat changes and a visual prefab, while this object keeps elapsed time, expiry
 * and the spawned visual. update starts the effect whenever no active visual exists, lets the
 * table entry decide expiry, advances time, then ends it.
 */
using UnityEngine;
using System;

[Serializable]
public class SpecialEffect {
	
	public ESpecialType specialType;
	
	public float decimalChance = 0.5f;
	
	[NonSerialized]
	public int weaponDamage;
	
	private bool hasExpired = false;
	public bool HasExpired{ get{ return hasExpired; } }
	
	private float currentEffectTime = 0f;
	
	private GameObject effectInstance = null;

	/// <summary>
	/// Index order must match the ESpecialType values, since every call looks up
	/// effects[(int)specialType]; slots 6 and 7 hold plain Effect instances.
	/// </summary>
	private static Effect[] effects = new Effect[]{
		new Fire(), // Keep first
		new Acid(), // between first and second
		new Virus(), // Keep second
		new ShortCircuit(), // Keep third
		new Stun(), new Freeze(),
		new Effect(), new Effect(),
		new SpeedBoost(), new PowerBoost(), new Healing(),
		new AutoTargeting(), new DanceFrenzy(), new Invincibility()
	};
	
	public bool doesEffect(){
		return UnityEngine.Random.value < decimalChance;
	}
	
	public void update(GameObject affectedObject){
		if(hasExpired){
			return;
		}

		if(this.effectInstance == null || !this.effectInstance.active){
			startEffect(affectedObject);
		}
		
		// The entry sees the time before this frame is added, which is why the effects test
		// currentEffectTime + deltaTime: with duration 2, time 1.95 and deltaTime 0.1, it expires
		// and ends this same frame.
		hasExpired = effects[(int)specialType].update(affectedObject, currentEffectTime, weaponDamage);

		currentEffectTime += Time.deltaTime;

		if(hasExpired){
			endEffect(affectedObject);
		}
	}
	private void startEffect(GameObject affectedObject){
		effects[(int)specialType].startEffect(affectedObject);
		Actor actor = affectedObject.GetComponent<Actor>();
        Transform parent = actor == null ? affectedObject.transform : actor.coreTransform;
		GameObject prefab = effects[(int)specialType].getSpecialEffectPrefab();

		if(prefab == null){
			this.effectInstance = new GameObject();
            this.effectInstance.name = "SpecialEffect" + specialType + "Placeholder";
		}else{
            this.effectInstance = PrefabSpawner.Spawn(prefab, parent.position, Quaternion.identity);
		}

		this.effectInstance.transform.parent = parent;
	}
	
	public void endEffect(GameObject affectedObject){
		effects[(int)specialType].endEffect(affectedObject);

        hasExpired = true;
		
		if(this.effectInstance != null){
			this.effectInstance.transform.parent = null;
            PrefabSpawner.Destroy(this.effectInstance);
        }
	}
	
	/// <summary>
	/// Only type and chance are copied; timer, expiry, visual and weaponDamage start fresh.
	/// </summary>
	public SpecialEffect clone(){
		
		SpecialEffect newSpecialEffect = new SpecialEffect();
		newSpecialEffect.decimalChance = this.decimalChance;
		newSpecialEffect.specialType = this.specialType;
		
		return newSpecialEffect;
	}
	
	public void resetSpecialEffectTime(){

		currentEffectTime = effects[(int)specialType].resetTime(currentEffectTime);
	}

	// Utility method for special effect damage - so any change to behaviour can be made centrally
    public static void applySpecialDamage(int damage, Actor reciever, Color startColour, Color endColour){
		reciever.takeDamage(damage);
	}
	
}
