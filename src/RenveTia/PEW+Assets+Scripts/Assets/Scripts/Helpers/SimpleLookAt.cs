using UnityEngine;

/// <summary>
/// Turns this transform toward target at start and on every frame.
/// </summary>
public class SimpleLookAt : MonoBehaviour
{
	public Transform target;
	
	void Start()
	{
		transform.LookAt(target);
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.LookAt(target);
	}
}
