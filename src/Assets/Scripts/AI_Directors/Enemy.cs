public class Enemy : CombatAI {
}
