/*
 * Each frame, picks the idle, walk or run animation on the legacy Animation component from how far
 * the transform moved since the previous frame, then cross-fades to it. Start sets the idle clip
 * to loop.
 */
using UnityEngine;

public class BasicAnimationControls : MonoBehaviour {

	public string idleAnimName;
	public string walkAnimName;
	public string runAnimName;

	//WALK
	public float walkAnimSpeed = 1;
	public float walkAnimThreashhold = 0.01f;

	//RUN
	public float runAnimSpeed = .8f;
	public float runAnimThreashhold = .0455f;

	Vector3 positionLastFrame;

	// Use this for initialization
	void Start () {
		AnimationState idleAnim = animation[idleAnimName];
		if(idleAnim != null){
			idleAnim.wrapMode = WrapMode.Loop;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 distanceThisFrame = positionLastFrame - transform.position;
		// Thresholds apply to per-frame displacement, so the result depends on frame rate. For
		// example, a 0.02 move on x passes the 0.01 walk threshold, and since its magnitude is
		// below 0.0455, the walk animation plays.
		if(Mathf.Abs(distanceThisFrame.x ) > walkAnimThreashhold || Mathf.Abs(distanceThisFrame.z ) > walkAnimThreashhold){
			if(distanceThisFrame.magnitude < runAnimThreashhold){
				animation[walkAnimName].speed = walkAnimSpeed;
				animation.CrossFade(walkAnimName);
			}else{
				animation[runAnimName].speed = runAnimSpeed;
				animation.CrossFade(runAnimName);
			}
		}else{
			animation.CrossFade(idleAnimName);
		}

		positionLastFrame = transform.position;
	}
}
