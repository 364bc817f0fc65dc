/// <summary>
/// Two target-picking rules: the closest, or a random valid one.
/// </summary>
public enum ETargetPriority
{
	CLOSEST,
	RANDOM_VALID
}
