/*
 * Freezes an Actor and plays its dance clip until the clip's length has passed. startEffect blocks
 * moving, firing and melee and disables AnimationControls so nothing overrides the clip; endEffect
 * restores them and stops the clip. The duration is one static value shared by every instance.
 */
using UnityEngine;

public class DanceFrenzy : Effect
{
	/// <summary>
	/// Stays -1 until an object with a dance clip sets it; until then update reports finished at
	/// once, since non-negative elapsed time plus deltaTime exceeds -1.
	/// </summary>
	private static float DANCE_DURATION = -1f;

	public override bool update(GameObject affectedObject, float currentEffectTime, int weaponDamage)
	{
		return currentEffectTime + Time.deltaTime > DanceFrenzy.DANCE_DURATION;
	}

	public override void startEffect(GameObject affectedObject)
	{
		Actor actor = affectedObject.GetComponent<Actor>();
		if (actor != null)
		{
			actor.setCanMove(false);
			actor.setCanFire(false);
			actor.setCanMelee(false);
		}
		AnimationControls animationControls = affectedObject.GetComponent<AnimationControls>();
		if (animationControls != null)
		{
			animationControls.enabled = false;
		}
		if (affectedObject.animation != null)
		{
			// Tries the clip named gangnam, then gangnam_big.
			AnimationClip animationClip = affectedObject.animation.GetClip("gangnam");
			if (animationClip == null)
			{
				animationClip = affectedObject.animation.GetClip("gangnam_big");
			}
			if (animationClip != null)
			{
				affectedObject.animation.Play(animationClip.name);
			}
			else if (Debug.isDebugBuild)
			{
				Debug.Log("DanceFrenzy: Affected object [" + affectedObject.name + "] has no gangnam anim. Cannot make him dance!");
			}
			// Set only once, so later objects whose clip differs in length still use the first
			// length.
			if (DanceFrenzy.DANCE_DURATION == -1f && animationClip != null)
			{
				DanceFrenzy.DANCE_DURATION = animationClip.length;
			}
		}
		base.startEffect(affectedObject);
	}

	public override void endEffect(GameObject affectedObject)
	{
		Actor actor = affectedObject.GetComponent<Actor>();
		if (actor != null)
		{
			actor.setCanMove(true);
			actor.setCanFire(true);
			actor.setCanMelee(true);
		}
		AnimationControls animationControls = affectedObject.GetComponent<AnimationControls>();
		if (animationControls != null)
		{
			animationControls.enabled = true;
		}
		if (affectedObject.animation != null)
		{
			AnimationClip animationClip = affectedObject.animation.GetClip("gangnam");
			if (animationClip == null)
			{
				animationClip = affectedObject.animation.GetClip("gangnam_big");
			}
			if (animationClip != null)
			{
				affectedObject.animation.Stop(animationClip.name);
			}
		}
		base.endEffect(affectedObject);
	}

	public override float resetTime(float currentEffectTime)
	{
		// Returns elapsed time unchanged rather than restarting it.
		return currentEffectTime;
	}

	public override GameObject getSpecialEffectPrefab()
	{
		return Resources.Load("DANCE") as GameObject;
	}
}
