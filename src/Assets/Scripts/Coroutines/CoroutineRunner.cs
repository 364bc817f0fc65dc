/*
 * Starts any enumerator passed in as a Unity coroutine on this component.
 */
using UnityEngine;
using System.Collections;

public class CoroutineRunner : MonoBehaviour
{
	public void runCoroutine(IEnumerator coroutineToRun)
	{
		StartCoroutine(coroutineToRun);
	}
}
