// Stand-in for the app store (in-app purchases): it has no product data and nothing is ever bought.
using DeepThought;

public class PurchaseFacade : Neuron
{
	public bool HasGotProductData { get { return false; } }

	public PurchaseFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if(messageItem.getName() == INITIALISE_STRING)
		{
			Facades<PurchaseFacade>.Register(this);
		}
	}
}
