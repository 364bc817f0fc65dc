/*
 * Gives the rigidbody a random launch velocity on Awake, never pointing downward.
 */
using UnityEngine;

public class Exploder : MonoBehaviour
{
	void Awake ()
	{
		rigidbody.velocity = (Random.onUnitSphere + Vector3.up) * 5.0f;
	}
}
