/*
 * A neuron that registers itself as the layout facade when it gets the initialise message. After
 * that it serves GUI docks, which are its named children, and reports the screen height.
 */
using UnityEngine;
using DeepThought;

public class GUILayoutFacade : Neuron
{
	public GUILayoutFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			Facades<GUILayoutFacade>.Register(this);
			break;
		default:
			break;
		}
	}

	public float ScreenHeight
	{
		get{ return Screen.height;}
	}

	public GUIScreenDock GetDock(string dockName)
	{
		// A missing child, or a child of another type, gives null here.
		return getChild(dockName) as GUIScreenDock;
	}
}
