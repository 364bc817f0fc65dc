using UnityEngine;

public class AutoTargeting : Effect
{
	private const float AUTO_FIRE_DURATION = 15f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		if (currentEffectTime <= 0f)
		{
			PlayerController component = affectedObject.GetComponent<PlayerController>();
			if (component != null)
			{
				component.AutoFire = true;
			}
		}
		if (currentEffectTime + Time.deltaTime > 15f)
		{
			PlayerController component2 = affectedObject.GetComponent<PlayerController>();
			if (component2 != null)
			{
				component2.AutoFire = false;
			}
		}
		return currentEffectTime + Time.deltaTime > 15f;
	}

	public override float resetTime(float currentEffectTime)
	{
		return currentEffectTime = Mathf.Min(0.001f, currentEffectTime);
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("AUTO_FIRE") as GameObject;
	}
}
