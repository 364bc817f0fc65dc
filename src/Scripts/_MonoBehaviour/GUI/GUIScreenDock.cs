/*
 * A named GUI dock neuron whose active flag is a property child. That child is created as "false"
 * when first read, so docks start hidden.
 */
using DeepThought;

public class GUIScreenDock : Neuron
{
	private const string ACTIVE_STRING = "active";

	public GUIScreenDock(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public bool active
	{
		get{ return this.VerifyProperty(ACTIVE_STRING, "false").Boolean;}
		set{ this.VerifyProperty(ACTIVE_STRING, "false").Boolean = value;}
	}
}
