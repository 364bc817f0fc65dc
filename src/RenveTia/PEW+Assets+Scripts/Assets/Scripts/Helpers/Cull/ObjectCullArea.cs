/*
 * A collider entering this trigger switches every listed object and its children to enableState.
 */
using UnityEngine;

public class ObjectCullArea : MonoBehaviour
{
	public ObjectCullList objectCullList;
	public bool enableState = true;
	
	void OnTriggerEnter(Collider other)
	{
		foreach (GameObject obj in objectCullList.objectList)
		{
			obj.SetActiveRecursively(enableState);
		}
	}
}
