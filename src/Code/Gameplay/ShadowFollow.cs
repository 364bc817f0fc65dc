using UnityEngine;

public class ShadowFollow : MonoBehaviour
{
	public Vector3 offset = Vector3.zero;
	
	//Shadow uses this height, unless this variable is specified!
	public Transform heightMarkTransform;
	//This transform is used to track our x,z
	public Transform transformToFollow;

	
	private float startingHeight;
	
	private void OnEnable()
	{
		if(transformToFollow == null)
			return;
		
		// Captured once per enable; with no heightMarkTransform the shadow keeps this height
		// whatever the followed object does.
		startingHeight = transform.position.y;
	}
	
	void Update()
	{
		if(transformToFollow == null)
			return;
		
		// offset is added after the height is chosen, so its y also shifts the shadow vertically.
		transform.position = new Vector3(transformToFollow.position.x, heightMarkTransform == null ? startingHeight : heightMarkTransform.position.y, transformToFollow.position.z) + offset;
	}
}
