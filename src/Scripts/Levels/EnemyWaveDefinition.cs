/// <summary>
/// Plain data for one wave: difficulty, health, settings, spawn duration, and sub-wave and
/// sub-group counts.
/// </summary>
public class EnemyWaveDefinition
{
	public int waveDifficultyLevel;
	public int waveHealthValue;
	public WaveSettings waveSetting;
	public float waveSpawnDuration;
	public int waveSubWaves;
	public int waveSubGroups;
}
