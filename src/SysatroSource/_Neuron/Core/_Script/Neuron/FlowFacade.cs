/*
 * Screen-flow state machine. Locations are child neurons, and each lists its docks and its links
 * to other locations. Following a link activates the target's docks and, unless the target is a
 * popup, deactivates the current ones. A popup remembers which location opened it, and a link with
 * no target returns to that opener.
 */
using UnityEngine;
using DeepThought;

public class FlowFacade : Neuron
{
	#region Private Consts
	private const string START_STRING = "start";
	private const string TARGET_STRING = "target";
	private const string DOCKS_STRING = "docks";
	private const string POPUP_STRING = "popup";
	#endregion

	#region Private Members
	private Neuron currentLocation;
	private Neuron popUpOpener;
	private string previousLocation = string.Empty;
	#endregion

	public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			Facades<FlowFacade>.Register(this);
			// The start property names the first location; that location's docks are not switched
			// on here.
			currentLocation = getChild(getText(START_STRING));
			break;
		default:
			break;
		}
	}

	#region Public Interface
	public string PreviousLocation
	{
		get{ return previousLocation;}
	}

	public void FollowLink(string linkName)
	{
		Neuron link = currentLocation.getChild(linkName);
		if(link == null){
			Debug.LogWarning("FlowFacade: No link [" + linkName + "] from [" + currentLocation.getName() + "]");
			return;
		}
		bool isClosingPopUp = link.getChild(TARGET_STRING) == null;
		// Example: a link whose target is "B" leads to child B, while a link with no target child
		// goes back to the location that opened the current popup.
		Neuron target = isClosingPopUp ? popUpOpener : getChild(link.getText(TARGET_STRING));
		Debug.Log("FlowFacade: Following [" + linkName + "] from [" + currentLocation.getName() + "] to [" + target.getName() + "]");
		if(target.getBoolean(POPUP_STRING))
			popUpOpener = currentLocation;
		else
			setDocksActive(currentLocation, false);
		previousLocation = currentLocation.getName();
		currentLocation = target;
		setDocksActive(currentLocation, true);
		if(isClosingPopUp)
			sendLocationChange();
	}
	#endregion

	#region Private Methods
	private void sendLocationChange()
	{
		foreach(GUIEd_Screen screen in Object.FindObjectsOfType(typeof(GUIEd_Screen))){
			if(screen.dock != null && screen.dock.active)
				screen.gameObject.SendMessage("OnLocationChange", new string[]{ previousLocation }, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void setDocksActive(Neuron location, bool active)
	{
		// docks is a comma-separated list; names with no registered dock are skipped.
		foreach(string dockName in location.getText(DOCKS_STRING).Split(',')){
			GUIScreenDock dock = Facades<GUILayoutFacade>.Instance.GetDock(dockName);
			if(dock != null)
				dock.active = active;
		}
	}
	#endregion
}
