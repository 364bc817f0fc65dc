/*
 * Wraps one level's settings neuron. The constructor binds name, scene id, unlock threshold and
 * category to property neurons, and builds one WaveSettings per child of the "waves" property, in
 * child order. The properties read and write straight through to those neurons. Wave lookup, total
 * progress and the progress-to-wave mapping all walk that wave list.
 */
using System.Collections.Generic;
using DeepThought;

public class LevelSetting
{
	public const string PACK_ONE_NAME = "levelPackOne";
	public const string PACK_TWO_NAME = "levelPackTwo";
	public const string SPORTS_PACK_NAME = "levelPackThree";

	public const string DEFAULT_CATEGORY_NAME = "default";
	public const string SEASON_TWO_NAME = "seasonTwo";
	
	// Level data 
	private const string LEVEL_NAME_NEURON_NAME = "LevelName";
	private const string SCENE_ID_NEURON_NAME = "SceneId";
	private const string UNLOCKED_AT_PROGRESS_NEURON_NAME = "UnlockedAtProgress";
	private const string WAVE_SETTINGS_NEURON_NAME = "waves";
	private const string CATEGORY_NEURON_NAME = "LevelCategory";
	private Neuron nameNeuron;
	private Neuron sceneIdNeuron;
	private Neuron unlockedAtProgressNeuron;
	private Neuron categoryNeuron;
	private List<WaveSettings> waveSettings;
    public int numberOfWaves { get { return waveSettings.Count; } }
    public float unlockedAtProgress
    {
        get { return unlockedAtProgressNeuron.Number; }
        set { unlockedAtProgressNeuron.Number = value; }
    }
    public string levelName
    {
        get { return nameNeuron.Text; }
        set { nameNeuron.Text = value; }
    }
    public string levelCategory
    {
        get { return categoryNeuron.Text; }
        set { categoryNeuron.Text = value; }
    }
    public string sceneId
    {
        get { return sceneIdNeuron.Text; }
        set { sceneIdNeuron.Text = value; }
    }


    public LevelSetting(Neuron levelSettingsNeuron)
	{
		// The second argument of each VerifyProperty call is its default. The name falls back to
		// the neuron's own name, which LevelSettingsFacade then uses as the dictionary key.
		nameNeuron = levelSettingsNeuron.VerifyProperty(LEVEL_NAME_NEURON_NAME, levelSettingsNeuron.getName());
		sceneIdNeuron = levelSettingsNeuron.VerifyProperty(SCENE_ID_NEURON_NAME, string.Empty);
		unlockedAtProgressNeuron = levelSettingsNeuron.VerifyProperty(UNLOCKED_AT_PROGRESS_NEURON_NAME, "0");
		categoryNeuron = levelSettingsNeuron.VerifyProperty(CATEGORY_NEURON_NAME, DEFAULT_CATEGORY_NAME);
		Neuron waveSettingsNeuron = levelSettingsNeuron.VerifyProperty(WAVE_SETTINGS_NEURON_NAME, "");
		
		waveSettings = new List<WaveSettings>();
		List<Neuron> waveSettingNeurons = new List<Neuron>();
		waveSettingsNeuron.getChildren(waveSettingNeurons);
		for(int i = 0; i < waveSettingNeurons.Count; i ++)
		{
			waveSettings.Add(new WaveSettings(waveSettingNeurons[i]));
		}
	}
	
	/// <summary>
	/// Returns null instead of throwing for any index outside 0..Count-1. With no waves, every
	/// index is out of range.
	/// </summary>
	public WaveSettings getWaveSettings(int waveIndex)
	{
		if(waveIndex < 0 || waveIndex > waveSettings.Count - 1)
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("LevelSettings: Wave index specified ["+waveIndex+"] is out of range [0-"+(waveSettings.Count - 1)+"]");
			}
			return null;
		}
		
		return waveSettings[waveIndex];
	}

	/// <summary>
	/// Sum of every wave's completionValue, or 0 for a level with no waves.
	/// </summary>
	public float getTotalProgressRequired()
	{
		float result = 0;
		foreach(WaveSettings waveSetting in waveSettings)
		{
			result += waveSetting.completionValue;
		}
		return result;
	}

	/// <summary>
	/// Returns the whole waves passed plus the fraction through the current one. Example:
	/// completion values 1, 2, 1 at progress 2 skip wave 0 (range 0 to 1) and match wave 1 (range 1
	/// to 3), giving 1 + (2-1)/2 = 1.5. A wave whose completionValue is 0 never matches, so the
	/// division never sees zero.
	/// </summary>
	public float getWaveByProgress(float progress)
	{
		float result = 0;
		float startProgress = 0;
		foreach(WaveSettings waveSetting in waveSettings)
		{
			float completionValue = waveSetting.completionValue;
			if(startProgress <= progress && startProgress + completionValue > progress)
			{
				float progressPortion = (progress - startProgress) / completionValue;
				return result + progressPortion;
			}
			
			startProgress += completionValue;
			result++;
		}
		
		// Reached when progress is negative or at or past the total; the result is then the wave
		// count.
		return result;
	}
}
