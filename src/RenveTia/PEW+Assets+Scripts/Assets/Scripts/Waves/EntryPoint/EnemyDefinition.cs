/// <summary>
/// Serializable enemy settings: difficulty level, health and an array of power levels.
/// </summary>
[System.Serializable]
public class EnemyDefinition
{
	public int difficultyLevel;
	public float health;
	public float[] powerLevels;
}
