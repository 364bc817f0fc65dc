// Stands in for the bridge to the web page around the player: it only logs the messages.
using UnityEngine;

public class ExternalMessageHandler
{
	public static void ShowSpinner()
	{
		Debug.Log("ExternalMessageHandler: ShowSpinner");
	}

	public static void HideSpinner()
	{
		Debug.Log("ExternalMessageHandler: HideSpinner");
	}
}
