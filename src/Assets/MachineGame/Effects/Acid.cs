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
		float num = currentEffectTime % 0.6f;
		if (num + Time.deltaTime > 0.6f)
		{
			int num2 = UnityEngine.Random.Range(Mathf.CeilToInt(0.2f * (float)weaponDamage), Mathf.CeilToInt(0.6f * (float)weaponDamage));
			Actor component = affectedObject.GetComponent<Actor>();
			if (component != null)
			{
				SpecialEffect.applySpecialDamage(num2, component, Acid.DAMAGE_START_COLOUR, Acid.DAMAGE_END_COLOUR);
			}
		}
		return currentEffectTime + Time.deltaTime > 3.6f;
	}

	public override float resetTime(float currentEffectTime)
	{
		return currentEffectTime % 0.6f;
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("ACID") as GameObject;
	}
}
