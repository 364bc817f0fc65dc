/*
 * Wraps one stat node, reading its number and adding a signed amount to it in place, so the change
 * lands in the node it was given.
 */
using DeepThought;

public class Statistic
{
	private Neuron statNeuron;

	public Statistic(Neuron statNeuron)
	{
		this.statNeuron = statNeuron;
	}

	public float StatValue
	{
		get
		{
			return statNeuron.Number;
		}
	}

	public void modifyStat(float amount)
	{
		statNeuron.Number = statNeuron.Number + amount;
	}
}
