/*
 * Spins its object around the world Y axis at degreesPerSecond, frame-rate independent.
 */
using UnityEngine;

public class SlowRotate : MonoBehaviour {
	
	public float degreesPerSecond = 90f;
	
	void Update () {
		Vector3 eulers = this.transform.eulerAngles;
		eulers.y += Time.deltaTime * degreesPerSecond;
		this.transform.eulerAngles = eulers;
	}
}
