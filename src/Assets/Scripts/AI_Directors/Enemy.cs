/// <summary>
/// A combat AI that, on death, gives the player experience for each of its armour pieces.
/// </summary>
public class Enemy : CombatAI {
    protected override void onDeath() {
        base.onDeath();
        foreach (Armour armour in armourScripts) {
            Facades<PlayerDataFacade>.Instance.gainExperience(armour.experienceValue);
        }
    }
}
