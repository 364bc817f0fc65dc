/*
 * Registers itself as the global facade on the initialise message, and reports the left and right
 * arrow key-down states.
 */
using UnityEngine;
using DeepThought;

public class UserInputFacade : Neuron {
	public UserInputFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	
	public override void onMessage(Neuron messageItem, Neuron resultItem) {
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) {
			Facades<UserInputFacade>.Register(this);
		}
	}
	
	/// <summary>
	/// True only in the frame the key went down, as Input.GetKeyDown reports it.
	/// </summary>
	public bool leftPressed {
		get { return Input.GetKeyDown(KeyCode.LeftArrow); }
	}
	
	public bool rightPressed {
		get { return Input.GetKeyDown(KeyCode.RightArrow); }
	}
}
