/*
 * Moves the object at a constant world velocity built from relativeMovePerSecond along its own
 * axes, captured on Start and each OnEnable, so later rotation doesn't steer it.
 */
using UnityEngine;

public class SimpleMove : MonoBehaviour
{
	public Vector3 relativeMovePerSecond;

	private Vector3 relativeMove = Vector3.zero;

	private void Start()
	{
		this.resetDirection();
	}

	private void OnEnable()
	{
		this.resetDirection();
	}

	private void resetDirection()
	{
		this.relativeMove = Vector3.zero;
		this.relativeMove += base.transform.right * this.relativeMovePerSecond.x;
		this.relativeMove += base.transform.forward * this.relativeMovePerSecond.z;
		this.relativeMove += base.transform.up * this.relativeMovePerSecond.y;
	}

	private void Update()
	{
		base.transform.position += this.relativeMove * Time.deltaTime;
	}
}
