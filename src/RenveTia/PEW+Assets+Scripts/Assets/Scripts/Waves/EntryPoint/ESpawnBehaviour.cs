/// <summary>
/// Spawn behaviour type with no declared members, so only the default zero value exists.
/// </summary>
public enum ESpawnBehaviour
{
}
