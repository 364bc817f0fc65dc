/*
 * Helpers for driving menu screens in tests: create a docked screen manager, load a resource
 * group, look up docks and their objects, click a screen point, and jump the flow to a location
 * and activate its docks.
 */
using DeepThought;
using UnityEngine;

public static class ScreenScene
{
	public static T Add<T>(string dockName) where T : ScreenManagerBase
	{
		GameObject screen = new GameObject(dockName);
		screen.AddComponent<GUIEd_Screen>().dockName = dockName;
		return screen.AddComponent<T>();
	}

	public static void Load(string group)
	{
		DeepThoughtBehaviour.Instance.loadResourceGroup(group, null);
		Engine.Step();
	}

	public static GUIScreenDock Dock(string dockName)
	{
		return Facades<GUILayoutFacade>.Instance.GetDock(dockName);
	}

	public static GUIObject Object(string dockName, string path)
	{
		return Dock(dockName).tryGetNeuron(path) as GUIObject;
	}

	public static void Press(float x, float y)
	{
		// Coordinates are measured from the top of a 768 pixel screen and flipped for Input, so y
		// = 700 becomes 68. The button is held for one step and released on the next.
		Input.SetMousePosition(new Vector3(x, 768f - y, 0f));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	public static void At(string location)
	{
		Neuron flow = Facades<FlowFacade>.Instance;
		flow.getChild("start").Text = location;
		flow.broadcast(Neuron.INITIALISE_STRING);
		// Any dock named in the location's docks list that does not exist is skipped.
		foreach (string dockName in flow.getChild(location).getText("docks").Split(','))
		{
			if (Dock(dockName) != null)
				Dock(dockName).active = true;
		}
	}
}
