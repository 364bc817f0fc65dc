/*
 * Spins the object at a random rate fixed on Start, each axis between -maxDegreesPerSecond and
 * +maxDegreesPerSecond degrees per second.
 */
using System;
using UnityEngine;

public class SimpleRandomRotate : MonoBehaviour
{
	public float maxDegreesPerSecond = 180f;

	private Vector3 randomRotatePerSecond;

	private void Start()
	{
		this.randomRotatePerSecond = new Vector3(UnityEngine.Random.value * 2f - 1f, UnityEngine.Random.value * 2f - 1f, UnityEngine.Random.value * 2f - 1f);
		this.randomRotatePerSecond *= this.maxDegreesPerSecond;
	}

	private void Update()
	{
		base.transform.Rotate(this.randomRotatePerSecond * Time.deltaTime);
	}
}
