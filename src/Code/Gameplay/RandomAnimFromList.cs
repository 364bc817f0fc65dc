/*
 * Cross-fades between clips picked at random from a serialized list, showing each for its own
 * playTime rather than its clip length. Clips not yet on the Animation component are added the
 * first time they are picked.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class AnimAndTime
{
	public AnimationClip clip;
	public float playTime;
}

public class RandomAnimFromList : MonoBehaviour
{
	float updateTime = 0;
	public List<AnimAndTime> animationClips;
	
	void Start()
	{
		if(animation == null || animation.GetClipCount() == 0 || animationClips.Count == 0)
			return;

		startNewAnim();
	}
	
	void Update()
	{
		if(animation == null || animation.GetClipCount() == 0  || animationClips.Count == 0)
            return;
		
		updateTime -= Time.deltaTime;
		
		if(updateTime <= 0)
			startNewAnim();
	}
	
	void startNewAnim()
	{
		AnimAndTime anim = animationClips[Random.Range(0, animationClips.Count)];
		
		//Add the clip if it doesn't exist
		if(animation.GetClip(anim.clip.name) == null)
			animation.AddClip(anim.clip, anim.clip.name);
		
		// Subtracting the 0.5 s fade starts the next pick early; a playTime of 3 gives 2.5 s, and
		// a playTime of 0.5 or less picks again on the next frame.
		updateTime = anim.playTime - 0.5f;
		
		animation.CrossFade(anim.clip.name, 0.5f);
	}
}
