// Stand-in for the sign-in service (BrainGameCenter user accounts): always signed out; SignIn calls its fail callback.
using DeepThought;

namespace BrainGameCenter.UI
{
	public delegate void SignInReturnFunction();
}

public class BrainUserAccountFacade : Neuron
{
	public bool isSignedIn { get { return false; } }

	public BrainUserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if(messageItem.getName() == INITIALISE_STRING)
		{
			Facades<BrainUserAccountFacade>.Register(this);
		}
	}

	public void SignIn(BrainGameCenter.UI.SignInReturnFunction onSuccess, BrainGameCenter.UI.SignInReturnFunction onFail)
	{
		UnityEngine.Debug.Log("BrainUserAccountFacade: No sign-in service, staying signed out.");
		onFail();
	}
}
