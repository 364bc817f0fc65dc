/*
 * Deals a random 40% to 80% of the weapon damage to the affected Actor once per second with a
 * red-to-orange tint, and reports finished after 3 seconds.
 */
using System;
using UnityEngine;

public class Fire : Effect
{
	private static Color DAMAGE_START_COLOUR = new Color(1f, 0f, 0f, 1f);

	private static Color DAMAGE_END_COLOUR = new Color(1f, 0.73333335f, 0f, 0f);

	private const float FIRE_FREQUENCY = 1f;

	private const float FIRE_DURATION = 3f;

	private const float FIRE_MIN_DAMAGE_RATIO = 0.4f;

	private const float FIRE_MAX_DAMAGE_RATIO = 0.8f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		float timeSinceLastTick = currentEffectTime % Fire.FIRE_FREQUENCY;
		// Ticks on the frame crossing a whole second: at 2.97 with a 0.05 frame, 0.97 + 0.05
		// exceeds 1.
		if (timeSinceLastTick + Time.deltaTime > Fire.FIRE_FREQUENCY)
		{
			// Weapon damage 10 gives Range(4, 8), so 4 to 7, as the integer maximum is excluded.
			int damage = UnityEngine.Random.Range(Mathf.CeilToInt(Fire.FIRE_MIN_DAMAGE_RATIO * weaponDamage), Mathf.CeilToInt(Fire.FIRE_MAX_DAMAGE_RATIO * weaponDamage));
			Actor actor = affectedObject.GetComponent<Actor>();
			if (actor != null)
			{
				SpecialEffect.applySpecialDamage(damage, actor, Fire.DAMAGE_START_COLOUR, Fire.DAMAGE_END_COLOUR);
			}
		}
		return currentEffectTime + Time.deltaTime > Fire.FIRE_DURATION;
	}

	public override float resetTime(float currentEffectTime)
	{
		// Keeps the phase within the current second, so 2.3 becomes about 0.3.
		return currentEffectTime % Fire.FIRE_FREQUENCY;
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("FIRE") as GameObject;
	}
}
