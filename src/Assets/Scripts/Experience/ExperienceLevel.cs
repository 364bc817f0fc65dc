/*
 * Wraps one experience-level neuron and exposes its XP threshold, three core stat increases and
 * rank key. The constructor fetches each child through VerifyProperty with a fallback text ("0",
 * or a default rank key). The properties then read those neurons on every access, casting numbers
 * to int.
 */
using DeepThought;



public class ExperienceLevel
{
	private Neuron thresholdNeuron 			= null;
	private Neuron coreArmourIncreaseNeuron = null;
	private Neuron coreSpeedincreaseNeuron 	= null;
	private Neuron corePowerIncreaseNeuron	= null;
	private Neuron rankKeyNeuron			= null;

	public ExperienceLevel(Neuron levelNeuron)
	{
		thresholdNeuron = 			levelNeuron.VerifyProperty("xpThreshold", "0");
		coreArmourIncreaseNeuron = 	levelNeuron.VerifyProperty("coreArmourIncrease", "0");
		coreSpeedincreaseNeuron = 	levelNeuron.VerifyProperty("coreSpeedIncrease", "0");
		corePowerIncreaseNeuron = 	levelNeuron.VerifyProperty("corePowerIncrease", "0");
		rankKeyNeuron = 			levelNeuron.VerifyProperty("rankKey", "AluminumRookie");
	}

	public string	rankKey 				{ get { return rankKeyNeuron.Text; } }
	public int 		xpThreshold 			{ get { return (int)thresholdNeuron.Number; } }
	public int 		coreArmourIncrease	{ get { return (int)coreArmourIncreaseNeuron.Number; } }
	public int 		coreSpeedIncrease		{ get { return (int)coreSpeedincreaseNeuron.Number; } }
	public int		corePowerIncrease		{ get { return (int)corePowerIncreaseNeuron.Number; } }
}
