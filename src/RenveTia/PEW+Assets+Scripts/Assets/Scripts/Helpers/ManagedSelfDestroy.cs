/*
 * Each time the object is enabled, it removes itself through PrefabSpawner.Destroy after delay
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class ManagedSelfDestroy : MonoBehaviour
{
	public float delay;
	
	void OnEnable()
	{
		StartCoroutine(WaitForDestroy());
	}
	
	IEnumerator WaitForDestroy()
	{
		yield return new WaitForSeconds(delay);

		PrefabSpawner.Destroy(gameObject);
	}
}
