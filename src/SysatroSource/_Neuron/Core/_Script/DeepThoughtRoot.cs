/*
 * Root neuron whose tickRelayList property child is created empty if absent and whose children
 * receive the per-frame ticks.
 */
namespace DeepThought
{
	public class DeepThoughtRoot : Neuron
	{
		private const string TICK_RELAY_LIST_STRING = "tickRelayList";

		public DeepThoughtRoot(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

		public Neuron GetTickRelayList()
		{
			return this.VerifyProperty(TICK_RELAY_LIST_STRING, string.Empty);
		}
	}
}
