/*
 * Binds one wave's difficulty, total enemy health, unlock threshold and completion value to
 * property neurons. An EnemyWaveDefinition is built from them once, at construction.
 * getPowerLevelForLevel estimates the wave's power for a level: it scales the average enemy power
 * by how many average-health enemies the wave's health budget covers, and caches each result.
 */
using DeepThought;

public class WaveSettings
{
    private const string DIFFUCULTY_NEURON_NAME = "difficulty";
	private const string SUM_HEALTH_NEURON_NAME = "enemySumHealth";
	private const string UNLOCKED_AT_NEURON_NAME = "unlockedAtProgress";
	private const string COMPLETION_VALUE = "completionValue";
	
	public Neuron waveSettingsNeuron;     
	private Neuron difficultyNeuron;
	private Neuron sumHealthNeuron;
	private Neuron unlockedAtProgressNeuron;
	private Neuron completionValueNeuron;
	private EnemyWaveDefinition waveDefinition;

    public int difficulty
    {
        get { return (int)difficultyNeuron.Number; }
        set { difficultyNeuron.Number = value; }
    }
    public int sumHealth
    {
        get { return (int)sumHealthNeuron.Number; }
        set { sumHealthNeuron.Number = value; }
    }
    public float unlockedAtProgress
    {
        get { return unlockedAtProgressNeuron.Number; }
        set { unlockedAtProgressNeuron.Number = value; }
    }
    public float completionValue
    {
        get { return completionValueNeuron.Number; }
        set { completionValueNeuron.Number = value; }
    }

    public WaveSettings(Neuron waveSettingsNeuron)
	{
		this.waveSettingsNeuron = waveSettingsNeuron;
		difficultyNeuron = waveSettingsNeuron.VerifyProperty(DIFFUCULTY_NEURON_NAME, "1");
		sumHealthNeuron = waveSettingsNeuron.VerifyProperty(SUM_HEALTH_NEURON_NAME, "2000");
		unlockedAtProgressNeuron = waveSettingsNeuron.VerifyProperty(UNLOCKED_AT_NEURON_NAME, "0.0");
		completionValueNeuron = waveSettingsNeuron.VerifyProperty(COMPLETION_VALUE, "1");
		
		// The definition copies difficulty and health as ints at this moment. Later setter calls
		// change the neurons but not these copies.
		waveDefinition = new EnemyWaveDefinition();
		waveDefinition.waveDifficultyLevel = (int)difficultyNeuron.Number;
		waveDefinition.waveHealthValue = (int)sumHealthNeuron.Number;
		waveDefinition.waveSetting = this;

		// Spawn duration, sub-waves and groups are optional. When tryGetNeuron gives null, the
		// definition keeps its own values for them.
		Neuron waveSpawnDurationAttribute = waveSettingsNeuron.tryGetNeuron("waveSpawnDuration");
		if(waveSpawnDurationAttribute != null)
		{
			waveDefinition.waveSpawnDuration = waveSpawnDurationAttribute.Number;
		}
		
		Neuron waveSubWavesAttribute = waveSettingsNeuron.tryGetNeuron("waveSubWaves");
		if(waveSubWavesAttribute != null)
		{
			waveDefinition.waveSubWaves = (int)waveSubWavesAttribute.Number;
		}
		Neuron waveSubGroupsAttribute = waveSettingsNeuron.tryGetNeuron("waveGroups");
		if(waveSubGroupsAttribute != null)
		{
			waveDefinition.waveSubGroups = (int)waveSubGroupsAttribute.Number;
		}
		
	}
	
	public EnemyWaveDefinition getWaveDefinition()
	{
		return waveDefinition;
	}

    /// <summary>
    /// -1 marks an uncomputed slot; there is one slot per level 1 to 4.
    /// </summary>
    private float[] _powelevels = new float[] {  -1, -1, -1, -1 };
    private float _powerLevel = -1f;
    public float getPowerLevelForLevel(int level)
    {
        // Level 1 maps to slot 0, and level 5 is folded onto slot 1. Anything else outside 1..4 is
        // clamped to slot 0 or slot 3.
        level--;

        if (level == 4)
            level = 1;

        level = UnityEngine.Mathf.Clamp(level, 0, _powelevels.Length - 1);

        // A cached value is returned as is, so later changes to difficulty or sumHealth do not
        // reach it.
        if (_powelevels[level] != -1)
        {
            return _powelevels[level];
        }
        var enemies = EnemyManager.Instance.getEnemiesRelativeToLevel(this.difficulty);

        float sumEnemyHealth = 0;
        float sumPower = 0;

        foreach (var enemyDefinition in enemies)
        {
            sumEnemyHealth += enemyDefinition.health;
            sumPower += enemyDefinition.powerLevels[level];
        }
        // With no enemies both sums are 0, so each average is 0/0, which is NaN in float
        // arithmetic.
        sumEnemyHealth /= enemies.Count;
        sumPower /= enemies.Count;

        // Example: sumHealth 2000 with enemy healths 100 and 300 (average 200) and powers 2 and 4
        // (average 3) gives 2000 / 200 * 3 = 30.
        _powelevels[level] = sumHealth / sumEnemyHealth * sumPower;

        return _powelevels[level];
    }

}
