/*
 * Cycles the attached Animation through its own clips at random. Start copies every clip into
 * animationClips, then Update counts updateTime down each frame and cross-fades to a new random
 * clip when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomAnimForShop : MonoBehaviour
{
	float updateTime = 0;
	public List<AnimationClip> animationClips;
	
	void Start()
	{
		if(animation == null || animation.GetClipCount() == 0)
			return;
		
		//Store in a list for use with startNewAnim
		animationClips = new List<AnimationClip>();
		foreach(AnimationState animState in animation)
		{
			animationClips.Add(animState.clip);
		}
		
		//This can be called externally, so check an animation isn't already in progress
		if(updateTime == 0)
			startNewAnim();
	}
	
	void Update()
	{
		if(animation == null || animation.GetClipCount() == 0)
            return;
		
		updateTime -= Time.deltaTime;
		
		if(updateTime <= 0)
			startNewAnim();
	}
	
	void startNewAnim()
	{
		AnimationClip anim = animationClips[Random.Range(0, animationClips.Count)];
		// Subtracting the 0.5 s fade length starts the next cross-fade before this clip ends; a 2
		// s clip is replaced after 1.5 s.
		updateTime = anim.length - 0.5f;
		animation.CrossFade(anim.name, 0.5f);
	}
	
	/// <summary>
	/// Only names already in animationClips are matched; an unknown name leaves the current
	/// animation and timer unchanged.
	/// </summary>
	public void startSpecificAnim(string name)
	{
		foreach(AnimationClip animClip in animationClips)
		{
			if(animClip.name == name)
			{
				updateTime = animClip.length - 0.5f;
				animation.CrossFade(animClip.name, 0.5f);
				return;
			}
		}
	}
}
