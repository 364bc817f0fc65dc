/*
 * Starts one delay coroutine per receiver on the sender, so all delays run at the same time rather
 * than one after another.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender
{
	public ReceiverItem[] receivers;

	public void SendSignals(MonoBehaviour sender)
	{
		foreach (ReceiverItem item in receivers)
		{
			sender.StartCoroutine(item.SendWithDelay());
		}
	}
}
