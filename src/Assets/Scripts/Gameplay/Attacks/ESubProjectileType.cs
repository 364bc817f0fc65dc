/// <summary>
/// How an attack produces sub-projectiles, if it produces any.
/// </summary>
public enum ESubProjectileType
{
	NONE,
	SPREAD,
	PARALLEL,
	CLUSTER,
	CHAIN
}
