/*
 * On enable, moves the object straight above its parent at its current distance and restarts any
 * particle system.
 */
using UnityEngine;

public class AlwaysPointUp : MonoBehaviour
{
	void OnEnable()
	{
		if (transform.parent == null)
		{
			return;
		}
		
		float distance = Vector3.Distance(transform.parent.position, transform.position);
		transform.localPosition = new Vector3(0.0f, distance, 0.0f);
		
		if (particleSystem != null)
		{
			particleSystem.Stop();
			particleSystem.Play();
		}
	}
}
