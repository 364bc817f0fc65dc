/*
 * One signal target: after waiting delay seconds, the coroutine sends the named message, OnSignal
 * unless changed, to the receiver.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;

	public IEnumerator SendWithDelay()
	{
		yield return new WaitForSeconds(delay);
		receiver.SendMessage(action);
	}
}
