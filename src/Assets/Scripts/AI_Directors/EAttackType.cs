/// <summary>
/// The ways an attacker can choose between melee and ranged attacks.
/// </summary>
public enum EAttackType
{
    DISTANCE_DETERMINES,
    MELEE_ONLY,
    RANGED_ONLY,
    MIXED
}
