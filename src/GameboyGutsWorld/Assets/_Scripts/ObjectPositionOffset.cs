/*
 * Holds a per-object offset that ObjectPositionManager adds to its target position.
 */
using UnityEngine;

public class ObjectPositionOffset : MonoBehaviour {
	public Vector3 offset;
}
