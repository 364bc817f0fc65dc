/*
 * Base for timed status effects: update returns true when finished and resetTime gives the time to
 * resume from; the defaults finish at once and reset to zero.
 */
using UnityEngine;

public class Effect
{
	private GameObject effectPrefab;

	public virtual bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		return true;
	}

	public virtual float resetTime(float currentEffectTime)
	{
		return 0f;
	}

	public virtual GameObject getSpecialEffectPrefab()
	{
		return this.effectPrefab;
	}

	public virtual void startEffect(GameObject affectedObject)
	{
	}

	public virtual void endEffect(GameObject affectedObject)
	{
	}
}
