/// <summary>
/// Outcome of comparing two values: equal, higher or lower.
/// </summary>
public enum ComparisonResult
{
	EQUAL,
	HIGHER,
	LOWER
}
