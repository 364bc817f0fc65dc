/*
 * Holds the objects that an ObjectCullArea trigger switches on or off.
 */
using UnityEngine;

public class ObjectCullList : MonoBehaviour
{
	public GameObject[] objectList;
}
