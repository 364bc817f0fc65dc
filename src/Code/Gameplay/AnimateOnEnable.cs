using UnityEngine;

/// <summary>
/// Plays one randomly chosen clip from the start each time the object is enabled, adding an
/// Animation component if needed.
/// </summary>
public class AnimateOnEnable : MonoBehaviour
{
	public AnimationClip[] onEnableAnims;
	
	public void Awake()
	{
		OnEnable();
	}
	
	//Plays a random clip from the list
	public void OnEnable()
	{
		if(onEnableAnims == null || onEnableAnims.Length == 0)
			return;
		
		// The component is created on demand, so this works on objects set up without an
		// Animation.
		if(animation == null) {
			gameObject.AddComponent<Animation>();
		}
		
		
		AnimationClip anim = onEnableAnims[Random.Range(0, onEnableAnims.Length)];
		
		
		//Add the clip if it doesn't exist 
		if(animation.GetClip(anim.name) == null)
			animation.AddClip(anim, anim.name);
		
		AnimationState animationState = animation[anim.name];
		
		//Play from the start
		animationState.time = 0;
		
		// Stop before swapping the default clip, so Play starts the chosen clip rather than
		// resuming whatever was playing.
		animation.Stop();
		animation.clip = animationState.clip;
		animation.Play();
	}
}
