/// <summary>
/// A combat AI type for the player's allies, adding nothing to CombatAI.
/// </summary>
public class PlayerAlly : CombatAI
{
}
