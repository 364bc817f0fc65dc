/*
 * Turns on the affected player's AutoFire at the first update, when elapsed time is zero or less,
 * and off on the frame crossing 15 seconds, the same frame it reports finished.
 */
using UnityEngine;

public class AutoTargeting : Effect
{
	private const float AUTO_FIRE_DURATION = 15f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		if (currentEffectTime <= 0f)
		{
			PlayerController playerController = affectedObject.GetComponent<PlayerController>();
			if (playerController != null)
			{
				playerController.AutoFire = true;
			}
		}
		if (currentEffectTime + Time.deltaTime > AutoTargeting.AUTO_FIRE_DURATION)
		{
			PlayerController playerController = affectedObject.GetComponent<PlayerController>();
			if (playerController != null)
			{
				playerController.AutoFire = false;
			}
		}
		return currentEffectTime + Time.deltaTime > AutoTargeting.AUTO_FIRE_DURATION;
	}

	public override float resetTime(float currentEffectTime)
	{
		// Restarts the window at no more than 0.001, above zero, so the enable step isn't rerun.
		return currentEffectTime = Mathf.Min(0.001f, currentEffectTime);
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("AUTO_FIRE") as GameObject;
	}
}
