/*
 * Holds a chest point and a head point transform for an object.
 */
using UnityEngine;

public class Targetable : MonoBehaviour
{
	public Transform chestPoint;

	public Transform headPoint;
}
