/*
 * Deals a random 20% to 60% of the weapon damage to the affected Actor every 0.6 seconds with a
 * green tint, and reports finished after 3.6 seconds.
 */
using System;
using UnityEngine;

public class Acid : Effect
{
	private static Color DAMAGE_START_COLOUR = new Color(0f, 1f, 0.16078432f, 1f);

	private static Color DAMAGE_END_COLOUR = new Color(0f, 1f, 0.16078432f, 0f);

	private const float ACID_FREQUENCY = 0.6f;

	private const float ACID_DURATION = 3.6f;

	private const float ACID_MIN_DAMAGE_RATIO = 0.2f;

	private const float ACID_MAX_DAMAGE_RATIO = 0.6f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		// A tick fires on the frame crossing a multiple of 0.6: at 1.15 with a 0.06 frame, 0.55 +
		// 0.06 exceeds 0.6.
		float timeSinceLastTick = currentEffectTime % Acid.ACID_FREQUENCY;
		if (timeSinceLastTick + Time.deltaTime > Acid.ACID_FREQUENCY)
		{
			// Integer Random.Range excludes its maximum, so weapon damage 10 gives 2 to 5.
			int damage = UnityEngine.Random.Range(Mathf.CeilToInt(Acid.ACID_MIN_DAMAGE_RATIO * weaponDamage), Mathf.CeilToInt(Acid.ACID_MAX_DAMAGE_RATIO * weaponDamage));
			Actor actor = affectedObject.GetComponent<Actor>();
			if (actor != null)
			{
				SpecialEffect.applySpecialDamage(damage, actor, Acid.DAMAGE_START_COLOUR, Acid.DAMAGE_END_COLOUR);
			}
		}
		return currentEffectTime + Time.deltaTime > Acid.ACID_DURATION;
	}

	public override float resetTime(float currentEffectTime)
	{
		// Keeps only the phase within the tick period, so 2.0 becomes about 0.2.
		return currentEffectTime % Acid.ACID_FREQUENCY;
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("ACID") as GameObject;
	}
}
