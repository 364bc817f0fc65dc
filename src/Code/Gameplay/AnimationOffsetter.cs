using UnityEngine;

public class AnimationOffsetter : MonoBehaviour
{
	public float offset = 0;
	public float timescale = 1;
	
	void Start()
	{
		if(animation == null)
			return;
		
		//Set the animation time to the offset and the speed to the timescale
		foreach(AnimationState animState in animation)
		{
			// normalizedTime is a fraction of clip length, so offset 0.5 starts every clip halfway
			// through.
			animState.normalizedTime = offset;
			animState.speed = (timescale);
		}
	}
}
