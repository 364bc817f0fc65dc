/*
 * When the INITIALISE message arrives, registers itself with Facades and loads every enabled level
 * under the "LevelSettings" property. Levels are held in a dictionary keyed by level name and in a
 * name list sorted into play order. Level numbers are 1-based positions in that list. The
 * remaining methods are lookups over these collections and assume initialisation has run; only
 * getLevelSettings(string) checks for a null dictionary.
 */
using System;
using System.Collections.Generic;
using DeepThought;

public class LevelSettingsFacade : Neuron
{
	private const string LEVEL_SETTINGS_ROOT_NEURON_NAME = "LevelSettings";

    private Neuron levelSettingsRootNeuron;
    private Dictionary<string, LevelSetting> levelSettings;
    private List<string> levelNames;
	private List<string> levelCategories;
	private static List<string> LEVEL_ORDER = new List<string>()
		{
			"City",
			"ShoppingMall",
			"Spaceport",
			"Scrapyard",
			"Stadium",
			"Sewers",
			"PowerPlant"
		};

	public int numLevels { get { return levelSettings.Count; } }
    
    public LevelSettingsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{}
	
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		string name = messageItem.getName();
		switch(name)
		{
		#region lifecycle
		case INITIALISE_STRING:
			intialise();
			break;
		#endregion
		#region Default
		default:
			break;
		#endregion
		}
	}

	private void intialise()
	{
		Facades<LevelSettingsFacade>.Register(this);
		
		levelSettingsRootNeuron = this.VerifyProperty(LEVEL_SETTINGS_ROOT_NEURON_NAME, string.Empty);

		levelSettings = new Dictionary<string, LevelSetting>();
		levelNames = new List<string>();
		levelCategories = new List<string>();
		
		foreach(Neuron child in levelSettingsRootNeuron)
		{
			// Disabled children get no settings, no level number and no category entry.
			if(child.getBoolean(ENABLED_STRING) == false)
				continue;	
				
			LevelSetting newLevelSetting = new LevelSetting(child);
			// Dictionary.Add throws ArgumentException if two enabled levels share a level name, so
			// names must be unique.
			levelSettings.Add(newLevelSetting.levelName, newLevelSetting);
			levelNames.Add(newLevelSetting.levelName);
			// Categories are kept in first-seen order with no duplicates.
			if(!levelCategories.Contains(newLevelSetting.levelCategory))
			{
				levelCategories.Add(newLevelSetting.levelCategory);
			}
		}
		// Sorting has to wait until the loop ends, because the comparer looks up both names in
		// levelSettings.
		levelNames.Sort(sortLevelNames);
		
		for(int i = 0; i < levelNames.Count; i ++)
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.Log("LevelSettingsFacade: Level ["+i+"] is ["+levelNames[i]+"]");	
			}
		}
	}
	
	/// <summary>
	/// Orders by unlockedAtProgress ascending, then by position in LEVEL_ORDER, with names missing
	/// from LEVEL_ORDER after listed ones; null sorts last. Example: City and Stadium both at 0
	/// have indices 0 and 4, so City comes first. Two unlisted names both get -1 and compare equal.
	/// </summary>
	private int sortLevelNames(string x, string y)
	{
		if((x == null && y != null) || (x != null && y == null))
		{
			return ((x == null) ? 1 : -1);
		}
		
		if((x == null && y == null) || (x == y))
		{
			return 0;
		}
		
		LevelSetting xLevelSetting = levelSettings[x];
		LevelSetting yLevelSetting = levelSettings[y];
		
		if(xLevelSetting.unlockedAtProgress > yLevelSetting.unlockedAtProgress)
		{
			return 1;
		}
		
		if(yLevelSetting.unlockedAtProgress > xLevelSetting.unlockedAtProgress)
		{
			return -1;
		}

		int xIndex = LEVEL_ORDER.IndexOf(x);
		int yIndex = LEVEL_ORDER.IndexOf(y);
		
		if(xIndex == yIndex)
		{
			return 0;
		}
		
		if(xIndex == -1 || (yIndex != -1 && xIndex > yIndex))
		{
			return 1;
		}
		
		return -1;
	}

	public List<string> getLevelCategories()
	{
		return new List<string>(levelCategories);
	}
	
	/// <summary>
	/// A null or empty category returns a copy of the full sorted list.
	/// </summary>
	public List<string> getLevelNames(string category = "")
	{
		if(category == null || category == string.Empty)
		{
			return new List<string>(levelNames);
		}
		List<string> levelNamesInCategory = new List<string>();
		// Because this loop runs backwards, the filtered list comes out in reverse play order,
		// highest unlock threshold first.
		for(int i = levelNames.Count - 1; i >= 0; --i)
		{
			if(levelSettings[levelNames[i]].levelCategory == category)
			{	
				levelNamesInCategory.Add(levelNames[i]);
			}
		}
		return levelNamesInCategory;
	}
	
	/// <summary>
	/// levelNumber is 1-based. 0, or any number above numLevels, makes the list indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public LevelSetting getLevelSettings(int levelNumber)
	{
		return getLevelSettings(levelNames[levelNumber - 1]);
	}
	
	public LevelSetting getLevelSettings(string levelName)
	{
		if(levelSettings == null || !levelSettings.ContainsKey(levelName))
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("LevelSettingsFacade: Unable to find settings for level ["+levelName+"]");
			}
			return null;
		}
		
		return levelSettings[levelName];
	}
	
	/// <summary>
	/// Linear search returning the 1-based position. Returns 0 when the name is absent, which is
	/// never a valid level number.
	/// </summary>
	public int getLevelNumber(string levelName)
	{
		for(int i = 0; i < levelNames.Count; i ++)
		{
			if(levelName == levelNames[i])
			{
				return i + 1;
			}
		}
		
		if(UnityEngine.Debug.isDebugBuild)
		{
			UnityEngine.Debug.LogWarning("LevelSettingsFacade: Level name not found ["+levelName+"]");
		}
		
		return 0;
	}
	
	public string getLevelName(int levelNumber)
	{
		return levelNames[levelNumber - 1];
	}
	
	public float getTotalProgressRequiredForLevel(string levelName)
	{
		if(!levelSettings.ContainsKey(levelName))
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("LevelSettingsFacade: Unable to find settings for level ["+levelName+"]");
			}
			return 0;
		}
		
		return levelSettings[levelName].getTotalProgressRequired();	
	}
	
	public float getWaveByProgress(string levelName, float progress)
	{
		foreach(LevelSetting setting in levelSettings.Values)
		{
			if(setting.levelName == levelName)
			{
				return setting.getWaveByProgress(progress);
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Adds up wave counts, not completion values, across all enabled levels.
	/// </summary>
	public float getTotalProgressRequiredForGame()
	{
		float result = 0;
		foreach(LevelSetting setting in levelSettings.Values)
		{
			result += setting.numberOfWaves;
		}
		
		return result;
	}

	/// <summary>
	/// Unknown names report as unlocked. A threshold equal to gameProgress also counts as unlocked,
	/// because the test is strictly greater.
	/// </summary>
	public bool getIsLevelLocked(string levelName, float gameProgress)
	{
		if(!levelSettings.ContainsKey(levelName))
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("LevelSettingsFacade: Unable to find settings for level ["+levelName+"]");
			}
			return false;
		}
		
		return levelSettings[levelName].unlockedAtProgress > gameProgress;
	}

    public WaveSettings getWaveSettings(string levelName, int waveIndex)
    {
        LevelSetting levelSetting = getLevelSettings(levelName);
        if (levelSetting == null)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.LogWarning("PlayerDataFacade: Could not find level [" + levelName + "] settings. Unable to get wave settings.");
            }
            return null;
        }
        return levelSetting.getWaveSettings(waveIndex);
    }
}
