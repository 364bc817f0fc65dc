/*
 * StatNeuron's update modes; NO_RULE defers to the stat's stored rule.
 */
namespace DeepThought
{
	public enum EStatisticsRule
	{
		NO_RULE,
		INCREMENT,
		OVERRIDE
	}
}
