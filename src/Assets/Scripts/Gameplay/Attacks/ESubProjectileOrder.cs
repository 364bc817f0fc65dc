/// <summary>
/// The order in which sub-projectiles are chosen: cycle, random or ping-pong.
/// </summary>
public enum ESubProjectileOrder
{
	CYCLE,
	RANDOM,
	PING_PONG
}
