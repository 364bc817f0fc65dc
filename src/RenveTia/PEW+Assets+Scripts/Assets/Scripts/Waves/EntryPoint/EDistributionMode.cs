/// <summary>
/// Distribution modes for spawning: as a group or spread out.
/// </summary>
public enum EDistributionMode
{
	GROUP,
	SPREAD
}
