/*
 * A neuron that forwards tick messages to a target set in code, after its own base handling; with
 * no target set, the tick stops here.
 */
namespace DeepThought
{
	public class Relay : Neuron
	{
		private Neuron target;

		public Relay(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

		public void SetTarget(Neuron newTarget)
		{
			target = newTarget;
		}

		public override void onMessage(Neuron messageItem, Neuron resultItem)
		{
			base.onMessage(messageItem, resultItem);
			switch (messageItem.getName()) {
			case TICK_STRING:
				if(target != null)
					target.onMessage(messageItem, resultItem);
				break;
			default:
				break;
			}
		}
	}
}
