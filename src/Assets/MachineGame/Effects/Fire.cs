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
		float num = currentEffectTime % 1f;
		if (num + Time.deltaTime > 1f)
		{
			int num2 = UnityEngine.Random.Range(Mathf.CeilToInt(0.4f * (float)weaponDamage), Mathf.CeilToInt(0.8f * (float)weaponDamage));
			Actor component = affectedObject.GetComponent<Actor>();
			if (component != null)
			{
				SpecialEffect.applySpecialDamage(num2, component, Fire.DAMAGE_START_COLOUR, Fire.DAMAGE_END_COLOUR);
			}
		}
		return currentEffectTime + Time.deltaTime > 3f;
	}

	public override float resetTime(float currentEffectTime)
	{
		return currentEffectTime % 1f;
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("FIRE") as GameObject;
	}
}
