/*
 * Holds the player's saved state (currency, equipped armour, weapons and ally, core XP, unlocked
 * categories, achievement and statistics strings, and lifetime play time) as neurons under a
 * persistent-data child, and serves it to the rest of the game. The initialise message registers
 * the instance with Facades, caches those neurons and builds the experience-level table.
 * OnSavedDataLoaded then merges the unescaped achievement and statistics XML and revalidates
 * equipment. doPreSaveTasks writes them back escaped, along with progress and play time. The
 * armour and weapon setters update a cached name on every call but write the saved neuron only for
 * valid items. Core level, stat bonuses, power level and difficulty are computed from XP and the
 * level table on each read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;



public class PlayerDataFacade : Neuron
{
	/// <summary>
	/// Currency granted the first time an incentive key is clicked; changeCurrency scales it by
	/// currencyMultiplier.
	/// </summary>
	private const int 		CLICK_INCENTIVE_CURRENCY_BONUS 	= 5;
	private const int		MAX_RANKS_FOR_WAVE				= 7;
	/// <summary>
	/// These paths are resolved with getNeuron relative to persistantDataRoot, not this neuron.
	/// </summary>
	private const string 	PLAYER_CURRENCY_NEURON_NAME 	= "earnings/currency";
	private const string	CURRENT_WEAPON_ONE_NEURON_NAME 	= "settings/weaponOne";
	private const string	CURRENT_WEAPON_TWO_NEURON_NAME	= "settings/weaponTwo";
	private const string	CURRENT_WEAPON_THREE_NEURON_NAME= "settings/weaponThree";
	private const string	CURRENT_ARMOUR_NEURON_NAME 		= "settings/armour";
	private const string	NAME_OF_LAST_ALLY_USED_NEURON_NAME	= "settings/lastAlly";
	private const string	CORE_XP_NAME					= "earnings/coreXP";

	private const string	EXPERIENCE_LEVELS_NAME	= "experienceLevels";

	private const string 	PERSISTANT_DATA_ROOT_NEURON_NAME= "persistantData";
	/// <summary>
	/// getPlayer compares armourOverride with this sentinel; when they are equal it uses the
	/// equipped armour.
	/// </summary>
	public const string 	NO_OVERRIDE_KEY					= "NoOverride";
	public const string 	NO_ALLY_KEY						= "NoAlly";

	/// <summary>
	/// Before storage, achievement and statistics XML has &lt;, &gt; and " swapped for ^, ~ and %,
	/// and unEscapeXMLCharachters maps them back.
	/// </summary>
	private const char UNESCAPED_OPEN_BRACKET = '<';
	private const char UNESCAPED_CLOSE_BRACKET = '>';
	private const char UNESCAPED_QUOTATION_MARK = '"';
	private const char ESCAPED_OPEN_BRACKET = '^';
	private const char ESCAPED_CLOSE_BRACKET = '~';
	private const char ESCAPED_QUOTATION_MARK = '%';
		
	private static List<string> validArmourCategoriesForWeb = new List<string>(new string[]{Armour.ARMOUR_CATEGORY_STRINGS[0]});
	private static List<string> validWeaponCategoriesForWeb = new List<string>(new string[]{Weapon.WEAPON_CATEGORY_STRINGS[0]});

	/// <summary>
	/// Multipliers of the baseline playerPower*0.1+500 used by difficultyLevel. The four ratios
	/// give results 0 to 4, which index the five DIFFICULTY_LEVEL_KEYS.
	/// </summary>
	private static float[] DIFFICULTY_LEVEL_RATIOS = new float[]{0.5f, 1f, 2f, 3f};
	private static string[] DIFFICULTY_LEVEL_KEYS = new string[]{"Trivial", "Easy", "Normal", "Difficult", "Hard"};
	



	
	/// <summary>
	/// Filled in intialise from the children level_00, level_01 and so on, in order, so a list
	/// index equals a core level. coreLevel and getRankKeyForLevel assume the list has at least one
	/// entry.
	/// </summary>
	private List<ExperienceLevel> 	experienceLevels = null;

	private Neuron	persistantDataRoot 			= null;
	private CategoryHandler incentivesClicked 	= null;
	private CategoryHandler weaponCategories 	= null;
	private CategoryHandler armourCategories 	= null;
	private CategoryHandler levelCategories 	= null;
	private StatNeuron 		lastProgress 		= null;
	private StatNeuron 		achievementsString 	= null;
	private StatNeuron 		statisticsString 	= null;
	private StatNeuron 		lifetimePlayTime 	= null;
	private StatNeuron 		currency 			= null;
	private StatNeuron		coreStatXP			= null;
	private Neuron 			currentWeaponOneEquipped = null;
	private Neuron 			currentWeaponTwoEquipped = null;
	private Neuron 			currentArmourEquipped	= null;
	private Neuron			currentAlly 		= null;
    /// <summary>
    /// Whole seconds of realtimeSinceStartup at the last doPreSaveTasks. LifetimePlayTime subtracts
    /// it so session time already added to storedLifetimePlayTime is not counted twice.
    /// </summary>
    private int				timeAlreadyBankedModifier	= 0;
    private int				storedLifetimePlayTime		= 0;
	/// <summary>
	/// Set by completeTutorial, and by OnSavedDataLoaded when the saved play time is above zero.
	/// </summary>
	private bool			_hasDoneTutorial			= false;
	public bool hasDoneTutorial {get{return _hasDoneTutorial;}}
	public void completeTutorial()
	{
		_hasDoneTutorial = true;
	}

    private static Dictionary<string, int> cm = null;
	/// <summary>
	/// Cached names returned by the current* getters. The setters update them even when the saved
	/// neuron is left unchanged.
	/// </summary>
	private string lastWeaponOne		= "Weapon_01";
	private string lastWeaponTwo		= "Weapon_01";
	private string lastArmour 		= "Armour_05";
	private string weaponOverride		= "NoOverride";
	/// <summary>
	/// getPlayer uses this in place of currentArmour whenever it differs from NO_OVERRIDE_KEY.
	/// </summary>
	private string armourOverride 	= "NoOverride";
	/// <summary>
	/// Only stored and returned here. currencyMultiplier scales positive amounts in changeCurrency.
	/// </summary>
	private float damageMultiplier 	= 1.0f;
	private float currencyMultiplier 	= 1.0f;

	/// <summary>
	/// Does no setup itself; every cached field stays null until the initialise message reaches
	/// onMessage.
	/// </summary>
	public PlayerDataFacade(Neuron parent, CreationParameters parameters) :  base(parent, parameters)
    {
	}

	/// <summary>
	/// Must run before any member that reads the cached neurons or experienceLevels. It also
	/// registers this instance as the Facades singleton that powerLevel reads corePower from.
	/// </summary>
	private void intialise()
	{
		Facades<PlayerDataFacade>.Register(this);

		this.persistantDataRoot = 	this.getNeuron(PERSISTANT_DATA_ROOT_NEURON_NAME);
		currency = persistantDataRoot.getNeuron(PLAYER_CURRENCY_NEURON_NAME) as StatNeuron;
		currentWeaponOneEquipped =  persistantDataRoot.getNeuron(CURRENT_WEAPON_ONE_NEURON_NAME);
		currentWeaponTwoEquipped =  persistantDataRoot.getNeuron(CURRENT_WEAPON_TWO_NEURON_NAME);
		currentArmourEquipped = 	persistantDataRoot.getNeuron(CURRENT_ARMOUR_NEURON_NAME);
		// Seeds the cached names from saved data. lastWeaponTwo is not seeded here and keeps its
		// default until OnSavedDataLoaded assigns it.
		lastArmour = 				currentArmourEquipped.Text;
		lastWeaponOne = 			currentWeaponOneEquipped.Text;
		lastProgress = persistantDataRoot.getNeuron("settings/lastProgress") as StatNeuron;
		coreStatXP = persistantDataRoot.getNeuron(CORE_XP_NAME) as StatNeuron;
		
		lifetimePlayTime = persistantDataRoot.getNeuron("levels/lifetimePlayTime") as StatNeuron;
		storedLifetimePlayTime = lifetimePlayTime.Value.Int;

		achievementsString = persistantDataRoot.getNeuron("achievementsAndStatistics/achievements") as StatNeuron;
		statisticsString = persistantDataRoot.getNeuron("achievementsAndStatistics/statistics") as StatNeuron;

		currentAlly = persistantDataRoot.getNeuron(NAME_OF_LAST_ALLY_USED_NEURON_NAME);
		
		// Incentive keys have no fixed category list, so any key string can be flagged.
		incentivesClicked 	= new CategoryHandler(persistantDataRoot.getNeuron("purchases/incentivesClicked") as StatNeuron, new string[0]);
		armourCategories 	= new CategoryHandler(persistantDataRoot.getNeuron("purchases/armour") as StatNeuron, Armour.ARMOUR_CATEGORY_STRINGS);
		weaponCategories 	= new CategoryHandler(persistantDataRoot.getNeuron("purchases/weapons") as StatNeuron, Weapon.WEAPON_CATEGORY_STRINGS);
		// Reads the LevelSettingsFacade instance, so that facade must already be registered when
		// initialise arrives.
		levelCategories 	= new CategoryHandler(persistantDataRoot.getNeuron("purchases/levels") as StatNeuron, Facades<LevelSettingsFacade>.Instance.getLevelCategories().ToArray());

		this.experienceLevels = new List<ExperienceLevel>();
		{
			Neuron exLevel = null;
			// The loop stops at the first missing index, so a gap drops every later level. For
			// example, with level_00 to level_02 present, three levels are added and the loop ends
			// when level_03 is not found.
			Neuron exLevelNeuron = this.VerifyProperty(EXPERIENCE_LEVELS_NAME, "");
			int count = 0;
			// The add runs at the top of the next pass, so the first pass (exLevel still null)
			// only fetches level_00.
			do
			{
				if (exLevel != null )
				{
					this.experienceLevels.Add(new ExperienceLevel(exLevel));
				}
				exLevel = exLevelNeuron.tryGetNeuron("level_" + count.ToString("D2"));
				count++;
			} while(exLevel != null);
		}
	}
	

	
	/// <summary>
	/// Resets each equipped item to a default when its definition is missing, not available or
	/// owned, or its category is not unlocked. It then re-resolves the ally name through
	/// AllyManager.
	/// </summary>
	public void validateWeaponsAndArmour()
	{
		WeaponDefinition weapon = Facades<WeaponFacade>.Instance.GetWeapon(currentWeaponOneEquipped.Text);
		if(weapon == null || !weapon.IsAvailible || !weaponCategories.getBoolForCategory(weapon.weaponCategoryName))
		{
			// The assignment goes through the property, so the default is itself checked before
			// the saved neuron is rewritten.
			currentWeaponOne = "Weapon_01";
		}
		weapon = Facades<WeaponFacade>.Instance.GetWeapon(currentWeaponTwoEquipped.Text);
		if(weapon == null || !weapon.IsAvailible || !weaponCategories.getBoolForCategory(weapon.weaponCategoryName))
		{
			currentWeaponTwo = "Weapon_01";
		}
		
		ArmourDefinition arm = Facades<ArmourFacade>.Instance.GetArmour(currentArmourEquipped.Text);
		if(arm == null || !arm.IsOwned || !armourCategories.getBoolForCategory(arm.armourCategory))
		{
			currentArmour = "Armour_05";
		}

		// Replaces the stored ally name with the allyName of the definition AllyManager returns
		// for it.
		currentAllyName = AllyManager.Instance.GetAlly(currentAllyName).allyName;
	}

	/// <summary>
	/// Pushes freshly loaded data into the other facades and the cached fields. Non-empty
	/// achievement and statistics strings are unescaped and merged, then play time and equipment
	/// are re-read. Two collection statistics are seeded from owned counts while still at zero or
	/// below, and the method ends with validateWeaponsAndArmour.
	/// </summary>
	public void OnSavedDataLoaded()
	{
		{
			string achievementsXmlString = achievementsString.Value.getText();
			if(achievementsXmlString != null && achievementsXmlString.Length != 0)
			{
				string unEscapedAchievements = unEscapeXMLCharachters(achievementsXmlString);
				
				Facades<AchievementsFacade>.Instance.AddSaveData(unEscapedAchievements, true);
			}
		}
		{
			string statisticsXmlString = statisticsString.Value.getText();
			if(statisticsXmlString != null && statisticsXmlString.Length != 0)
			{
				string unEscapedStatistics = unEscapeXMLCharachters(statisticsXmlString);
				
				Facades<StatisticsFacade>.Instance.mergeCurrentPlayerStatistics(unEscapedStatistics, true);
			}
		}
		storedLifetimePlayTime = lifetimePlayTime.Value.Int;
		// These assignments go through the property setters, so the caches are refreshed and the
		// saved neurons are rewritten only for items that pass the setter check.
		currentArmour = currentArmourEquipped.Text;
		currentWeaponOne = currentWeaponOneEquipped.Text;
		currentWeaponTwo = currentWeaponTwoEquipped.Text;
		
		Debug.Log("Lifetime play time [" + storedLifetimePlayTime + "]");
		if(storedLifetimePlayTime > 0)
		{
			completeTutorial();
		}

		Statistic stat = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "followerOfFashion");
		// The statistic is seeded only while it is zero or less, so the owned count is added once
		// and later loads leave it alone.
		if(stat.StatValue <= 0)
		{
			stat.modifyStat(Facades<ArmourFacade>.Instance.getNumArmoursOwned());
		}
		
		stat = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "weaponCollector");
		if(stat.StatValue <= 0)
		{
			stat.modifyStat(Facades<WeaponFacade>.Instance.getNumWeaponsOwned());
		}
		validateWeaponsAndArmour();
	}


	/// <summary>
	/// Serialises achievements and statistics with the escape characters, then records game
	/// progress and total play time. For example, with stored 1000, realtime 300 and offset 0, it
	/// saves 1300, stored becomes 1300 and the offset becomes 300. At realtime 360,
	/// LifetimePlayTime is then 1300+360-300 = 1360.
	/// </summary>
	public void doPreSaveTasks()
	{
		achievementsString.Value.setText(Facades<AchievementsFacade>.Instance.getCurrentPlayerAchievementsAsEscapedString(ESCAPED_OPEN_BRACKET, ESCAPED_CLOSE_BRACKET, ESCAPED_QUOTATION_MARK));
		statisticsString.Value.setText(Facades<StatisticsFacade>.Instance.getCurrentPlayerStatisticsAsEscapedString(ESCAPED_OPEN_BRACKET, ESCAPED_CLOSE_BRACKET, ESCAPED_QUOTATION_MARK));
		
		lastProgress.OverrideStat(getGameProgressDecimal());
		lifetimePlayTime.OverrideStat(LifetimePlayTime);
		storedLifetimePlayTime = lifetimePlayTime.Value.Int;
        timeAlreadyBankedModifier=(int)Time.realtimeSinceStartup;
	}

	public static string escapeXMLCharachters(string stringToEscape)
	{
		return stringToEscape.Replace(UNESCAPED_OPEN_BRACKET, ESCAPED_OPEN_BRACKET).Replace(UNESCAPED_CLOSE_BRACKET, ESCAPED_CLOSE_BRACKET).Replace(UNESCAPED_QUOTATION_MARK, ESCAPED_QUOTATION_MARK);
	}

	public static string unEscapeXMLCharachters(string stringToUnEscape)
	{
		// Besides reversing the three escapes, every ';' becomes a space.
		return stringToUnEscape.Replace(ESCAPED_OPEN_BRACKET, UNESCAPED_OPEN_BRACKET).Replace(ESCAPED_CLOSE_BRACKET, UNESCAPED_CLOSE_BRACKET).Replace(ESCAPED_QUOTATION_MARK, UNESCAPED_QUOTATION_MARK).Replace(';', ' ');
	}

	public bool hasClickedIncentive(string incentiveKey)
	{
		return incentivesClicked.getBoolForCategory(incentiveKey);
	}
	/// <summary>
	/// Only the first click for each key pays the bonus and saves the purchases section; later
	/// clicks change nothing.
	/// </summary>
	public void clickedIncentive(string incentiveKey)
	{
		if(!incentivesClicked.getBoolForCategory(incentiveKey))
		{
			changeCurrency(CLICK_INCENTIVE_CURRENCY_BONUS);
			incentivesClicked.setBoolForCategory(incentiveKey, true);
			Facades<SaveDataFacade>.Instance.Save("purchases");
		}
	}
	
	public string[] getLevelCategories(bool doReturnOnlyAvalibleCategories)
	{
		return levelCategories.getCategories(doReturnOnlyAvalibleCategories);
	}
	public string[] getArmourCategories(bool doReturnOnlyAvalibleCategories)
	{
		return armourCategories.getCategories(doReturnOnlyAvalibleCategories);
	}
	public string[] getWeaponCategories(bool doReturnOnlyAvalibleCategories)
	{
		return weaponCategories.getCategories(doReturnOnlyAvalibleCategories);
	}
	
	/// <summary>
	/// These unlock methods only set the category flag; none of them triggers a save.
	/// </summary>
	public void unlockLevelCategory(string category)
	{
		levelCategories.setBoolForCategory(category, true);
	}
	public void unlockArmourCategory(string category)
	{
		armourCategories.setBoolForCategory(category, true);
	}
	public void unlockWeaponCategory(string category)
	{
		weaponCategories.setBoolForCategory(category, true);
	}

	public void setDamageMultiplier(float damageMultiplier)
	{
		this.damageMultiplier = damageMultiplier;
	}

	public float getDamageMultiplier()
	{
		return damageMultiplier;
	}

	public void setCurrencyMultiplier(float newMultiplier)
	{
		currencyMultiplier = newMultiplier;
	}

	public int getCurrency()
	{
		return currency.GetSafeInt();
	}

	public int LifetimePlayTime
	{
		get
		{
            // Saved total plus the seconds elapsed since the last doPreSaveTasks (or since startup
            // if none has run).
            return storedLifetimePlayTime + (int)Time.realtimeSinceStartup-timeAlreadyBankedModifier;
		}
	}

	public bool IsFirstTimePlayingGame
	{
		get
		{
            // In a fresh game both values are 0, so this is true. After a first save in that
            // session they become equal, so it stays true until the next load.
            return (storedLifetimePlayTime - timeAlreadyBankedModifier <= 0.1f);
		}
	}

	/// <summary>
	/// The negative-balance check uses the unscaled amount. Positive amounts are then multiplied by
	/// currencyMultiplier and rounded by Mathf.RoundToInt, which rounds halves to even. For
	/// example, with balance 10, -15 returns false and changes nothing; +5 at multiplier 1.5 gives
	/// 7.5, which becomes 8. Every successful change saves the earnings section.
	/// </summary>
	public bool changeCurrency(int ammountToChange)
	{
		if(getCurrency() + ammountToChange >= 0)
		{
			if(ammountToChange > 0)
			{
				ammountToChange = Mathf.RoundToInt(ammountToChange * currencyMultiplier);
			}
			int currentValue = currency.GetSafeInt();
			currency.ModifyStat(ammountToChange, EStatisticsRule.NO_RULE);
			Facades<SaveDataFacade>.Instance.Save("earnings");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Assigns the equipped armour directly through currentArmour, subject to its ownership check.
	/// </summary>
	public void setArmourOverride(string newArmourOverride)
	{
		currentArmour = newArmourOverride;
	}
	/// <summary>
	/// Returns NO_OVERRIDE_KEY whatever has been set.
	/// </summary>
	public string getArmourOverride()
	{
		return 	PlayerDataFacade.NO_OVERRIDE_KEY;
	}

	public void setWeaponOverride(string newWeaponOverride)
	{
		currentWeaponOne = newWeaponOverride;
	}
	public string getWeaponOverride()
	{
		return 	PlayerDataFacade.NO_OVERRIDE_KEY;
	}

	public GameObject getPlayer(Transform position)
	{
		return getPlayer(position.position, position.rotation);
	}

	/// <summary>
	/// Instantiates the armour prefab and, when weapon one resolves, hands its instance to the
	/// spawned PlayerController as the primary projectile. Returns null if the armour definition is
	/// not found. The armour prefab must carry a PlayerController component.
	/// </summary>
	public GameObject getPlayer(Vector3 position, Quaternion rotation)
	{
		string playerPrefabName = armourOverride == NO_OVERRIDE_KEY ? currentArmour : armourOverride;

		ArmourDefinition armourDefinition = Facades<ArmourFacade>.Instance.GetArmour(playerPrefabName);
		if (armourDefinition == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("Armour Definition not found!");
			}
			return null;
		}

		GameObject player = armourDefinition.getInstance(position, rotation);

		WeaponDefinition weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(currentWeaponOne);
		if(weaponDef != null)
		{
			GameObject EquippedWeapon = weaponDef.getInstance();
			player.GetComponent<PlayerController>().SetPrimaryProjectile(EquippedWeapon);
		}
		return player;
	}



	public GameObject spawnPlayerAlly()
	{
		return AllyManager.Instance.Spawn(currentAllyName);
	}

	/// <summary>
	/// Removes the live player and its follower shadow (only when the player object is active),
	/// then the ally instance and its shadow if one exists.
	/// </summary>
	public void destroyPlayerAndAlly()
	{
		if(PlayerController.Instance != null && PlayerController.Instance.gameObject.active)
		{
			if(PlayerController.Instance.followerShadow != null)
			{
				PrefabSpawner.Destroy(PlayerController.Instance.followerShadow.gameObject);
			}
			PrefabSpawner.Destroy(PlayerController.Instance.gameObject);
		}
		GameObject ally = AllyManager.Instance.getAllyInstance();
		if(ally != null)
		{
			PlayerAlly controller = ally.GetComponent<PlayerAlly>();
			if(controller.followerShadow != null)
			{
				PrefabSpawner.Destroy(controller.followerShadow.gameObject);
			}
			PrefabSpawner.Destroy(ally);
		}
	}

	/// <summary>
	/// Returns the level's progress statistic capped at the level's required total; for example, a
	/// stat of 120 with 100 required gives 100. Returns 0 when the statistic is missing.
	/// </summary>
	public float getLevelProgress(string levelName)
	{
		Statistic stat = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress");
		if(stat == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("PlayerDataFacade: Unable to find progress stat for level [" + levelName + "]. Cannot get progress.");
			}
			return 0.0f;
		}
		
		float totalProgress = Facades<LevelSettingsFacade>.Instance.getTotalProgressRequiredForLevel(levelName);
		return Mathf.Min(stat.StatValue, totalProgress);
	}

	public  float getLevelProgressAsDecimal(string levelName)
	{
		float totalProgress = getLevelProgress(levelName);
		float progressRequired = Facades<LevelSettingsFacade>.Instance.getTotalProgressRequiredForLevel(levelName);
		// Fraction of the level completed, clamped to [0,1]; for example, 30 of 120 gives 0.25.
		return Mathf.Clamp01(totalProgress/ progressRequired);
	}

	/// <summary>
	/// Counts every wave across all levels whose statistic wave01, wave02 and so on (1-based, two
	/// digits) is positive. It divides that count by the game's required total and clamps the
	/// result; for example, 12 cleared waves of 48 gives 0.25.
	/// </summary>
	public  float getGameProgressDecimal()
	{
		float progressRequired = Facades<LevelSettingsFacade>.Instance.getTotalProgressRequiredForGame();
		float totalProgress = 0;
		List<string> levelNames = Facades<LevelSettingsFacade>.Instance.getLevelNames("");
		foreach(string levelName in levelNames)
		{
			LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelName);
			for(int i = 0; i < levelSetting.numberOfWaves; i++)
			{
				Statistic stat = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "wave" + (i + 1).ToString("D2"));
				if(stat.StatValue > 0)
				{
					totalProgress++;
				}
			}
		}
		return Mathf.Clamp01(totalProgress/ progressRequired);
	}

	
	/// <summary>
	/// Same count as the other overload, but wave values come from the change-log tree parsed from
	/// xmlString. Levels or waves absent from the tree count as not cleared, and an empty string or
	/// unparsed root returns 0.
	/// </summary>
	public  float getGameProgressDecimal(string xmlString)
	{
		if(xmlString == null || xmlString == String.Empty)
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("No progress found in xml, returning 0f (err=i)");
			}
			return 0;
		}
		Neuron rootNeuron = Facades<StatisticsFacade>.Instance.GetChangeLogRoot(xmlString);
		if(rootNeuron == null)
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning("No progress found in xml, returning 0f (err=ii)");
			}
			return 0;
		}
		float progressRequired = Facades<LevelSettingsFacade>.Instance.getTotalProgressRequiredForGame();
		float totalProgress = 0;
		List<string> levelNames = Facades<LevelSettingsFacade>.Instance.getLevelNames("");
		foreach(string levelName in levelNames)
		{
			LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelName);
			for(int i = 0; i < levelSetting.numberOfWaves; i++)
			{
				string waveName = string.Format("wave{0:D2}", (i + 1));
				Neuron waveNeuron = null;
				// Linear search for each wave. The outer break stops at the first level with a
				// matching name whether or not the wave was found inside it.
				foreach(Neuron levelNeuron in rootNeuron)
				{
					if(levelName == levelNeuron.getName())
					{
						foreach(Neuron tempWaveNeuron in levelNeuron)
						{
							if(waveName == tempWaveNeuron.getName())
							{
								waveNeuron = tempWaveNeuron;
								break;
							}
						}
						break;
					}
				}
				if(waveNeuron != null)
				{
					if(waveNeuron.Number > 0)
					{
						totalProgress++;
					}
				}
			}
		}
		return Mathf.Clamp01(totalProgress/ progressRequired);
	}

	/// <summary>
	/// Returns true when the core level rose after the XP statistic was updated. A tracking metric
	/// is sent only when the old and new levels have different rank keys, so a level-up within the
	/// same rank is not tracked.
	/// </summary>
	public bool gainExperience(int experienceGained)
	{
		int lastLevel = coreLevel;
		int currentXP = coreXP;
		int newXP = currentXP + experienceGained;
		coreStatXP.ModifyStat(newXP, EStatisticsRule.NO_RULE);
		int newLevel = coreLevel;

		if(lastLevel < newLevel)
		{
			if(getRankKeyForLevel(lastLevel) != getRankKeyForLevel(newLevel))
			{
				Facades<TrackingFacade>.Instance.setMetricData("level", getRankKeyForLevel(newLevel));
				Facades<TrackingFacade>.Instance.LogCustomMetric("levelup");
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	public string getRankKeyForLevel(int level)
	{
		// The index must lie between 0 and experienceLevels.Count-1.
		return this.experienceLevels[level].rankKey;
	}

	/// <summary>
	/// Finds the band from threshold i up to (but not including) threshold i+1 that holds the
	/// current XP, and returns the position within it. For example, thresholds 100 and 300 with 150
	/// XP give 50/200 = 0.25. Returns 0 below the first threshold and at or beyond the last one.
	/// </summary>
	public float getProgressToNextExperienceLevelAsDecimal()
	{
		int currentXP = coreXP;
		for(int i =0; i< this.experienceLevels.Count-1; i++)
		{
			if(currentXP >= this.experienceLevels[i].xpThreshold && currentXP < this.experienceLevels[i+1].xpThreshold)
			{
				float xpDifferenceBetweenCurrentAndNextLevel = this.experienceLevels[i + 1].xpThreshold - this.experienceLevels[i].xpThreshold;
				float xpInBetweenThoseLevels = currentXP - this.experienceLevels[i].xpThreshold;
				return Mathf.Clamp01(xpInBetweenThoseLevels / xpDifferenceBetweenCurrentAndNextLevel);
			}
		}
		return 0;
	}
	
	public bool getIsWaveLocked(int waveNumber, string levelName)
	{
		// Wave 1 is never locked, and no wave is locked while the statistics facade is not
		// registered.
		if(waveNumber == 1 || Facades<StatisticsFacade>.Instance == null)
		{
			return false;
		}
		
		float thisLevelProgress = getLevelProgress(levelName);
		WaveSettings wave = Facades<LevelSettingsFacade>.Instance.getWaveSettings(levelName, waveNumber - 1);
		// A wave is locked when its unlock progress exceeds the level's capped progress. Settings
		// are looked up with waveNumber - 1, and missing settings mean the wave is unlocked.
		return (wave == null) ? false : wave.unlockedAtProgress > thisLevelProgress;

	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		// Base handling runs first; of the subjects handled here, only the initialise subject
		// triggers setup.
		base.onMessage(messageItem, resultItem);
		String subject = messageItem.getName();
		switch(subject)
		{
		case INITIALISE_STRING:
			intialise();
			break;
		default:
				break;
			}
		}

	/// <summary>
	/// The stronger weapon is scaled by (1 + corePower/100) and by (armourPower + coreArmour*0.1 +
	/// coreSpeed)/10, then the ally's power is added. For example, weapon 200, corePower 10, armour
	/// 50, coreArmour 20 and coreSpeed 8 give 220*6 = 1320 plus the ally. The armour, both weapons
	/// and the ally must all resolve.
	/// </summary>
	public float powerLevel
	{
		get
		{
			ArmourDefinition arm = Facades<ArmourFacade>.Instance.GetArmour(currentArmour);
			WeaponDefinition w1 = Facades<WeaponFacade>.Instance.GetWeapon(currentWeaponOne);
			WeaponDefinition w2 = Facades<WeaponFacade>.Instance.GetWeapon(currentWeaponTwo);

			float armorPowerLevel = arm.armourPowerLevel;
			float maxWeaponLevel = Mathf.Max(w1.powerLevel, w2.powerLevel);

			float coreModifier = ((armorPowerLevel + coreArmour*.1f + coreSpeed)/10);
			float modifiedPowerLevel = (maxWeaponLevel + maxWeaponLevel * (Facades<PlayerDataFacade>.Instance.corePower*.01f))*(coreModifier);

			AllyDefinition ally = AllyManager.Instance.GetAlly(currentAllyName);
			modifiedPowerLevel += ally.powerLevel();
			return modifiedPowerLevel;
		}
	}

	/// <summary>
	/// The baseline is playerPower*0.1+500. Ratios are checked from largest down, returning index+1
	/// for the first one the enemy power reaches, or 0. For example, with player 1320 the baseline
	/// is 632: an enemy of 1300 reaches 2*632 = 1264 and gets 3 (Difficult), while 300 is below 316
	/// and gets 0 (Trivial).
	/// </summary>
	public int difficultyLevel(float enemyWavePowerLevel)
	{
		float playerPowerLevel = powerLevel;
		for(int i=DIFFICULTY_LEVEL_RATIOS.Length -1; i>=0; i--)
		{
			if(enemyWavePowerLevel >= DIFFICULTY_LEVEL_RATIOS[i]*(playerPowerLevel*.1f + 500.0f))
			{
				return(i+1);
			}
		}
		return 0;
	}

	public string difficultyLevelKey(float enemyWavePowerLevel)
	{
		return DIFFICULTY_LEVEL_KEYS[this.difficultyLevel(enemyWavePowerLevel)];
	}

	/// <summary>
	/// Slots 0 and 1 map to weapons one and two; any other slot gives an empty string.
	/// </summary>
	public string getWeapon(int slot)
	{
		switch(slot)
		{
		case 0:
			return this.currentWeaponOne;
		case 1:
			return this.currentWeaponTwo;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Other slots are ignored; valid slots go through the setter's availability check.
	/// </summary>
	public void setWeapon(int slot, string weaponName)
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log("PlayerDataFacade: Setting weapon in slot [" + slot + "] to weapon [" + weaponName +"]");
		}
		switch(slot)
		{
		case 0:
			currentWeaponOne = weaponName;
			break;
		case 1:
			currentWeaponTwo = weaponName;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Cumulative sum of coreArmourIncrease for levels 0 up to level, capped at the last table
	/// entry. For example, with increases 0, 5, 5, level 1 gives 5 and level 10 gives 10. A
	/// negative level gives 0.
	/// </summary>
	public int getArmourAtLevel(int level)
	{
		int armourIncrease = 0;
		for(int i = 0; i <= Mathf.Min(this.experienceLevels.Count - 1, level); i++)
		{
			armourIncrease += this.experienceLevels[i].coreArmourIncrease;
		}
		return armourIncrease;
	}

	/// <summary>
	/// Same cumulative sum as getArmourAtLevel, taken over speed increases.
	/// </summary>
	public int getSpeedAtLevel(int level)
	{
		int speedIncrease = 0;
		for(int i = 0; i <= Mathf.Min(this.experienceLevels.Count - 1, level); i++)
		{
			speedIncrease += this.experienceLevels[i].coreSpeedIncrease;
		}
		return speedIncrease;
	}

	/// <summary>
	/// Same cumulative sum as getArmourAtLevel, taken over power increases.
	/// </summary>
	public int getPowerAtLevel(int level)
	{
		int powerIncrease = 0;
		for(int i = 0; i <= Mathf.Min(this.experienceLevels.Count - 1, level); i++)
		{
			powerIncrease += this.experienceLevels[i].corePowerIncrease;
		}
		return powerIncrease;
	}
	


	/// <summary>
	/// The getter returns the cached name. The setter writes the saved neuron only when the armour
	/// exists and is owned, yet always updates the cache, so the getter can report armour that was
	/// not saved.
	/// </summary>
	public string currentArmour
	{
		get
		{
			return lastArmour;
		}
		set
		{
			ArmourDefinition newArmourDef = Facades<ArmourFacade>.Instance.GetArmour(value);
			
			if(newArmourDef != null && newArmourDef.IsOwned)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New armour [" + value + "] *IS* valid. Saved armour has been updated.");
				}
				currentArmourEquipped.Text = value;
			}
			else
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New armour [" + value + "] *IS NOT* valid. Saved armour has not been updated.");
				}
			}
			lastArmour = value;
		}
	}


	/// <summary>
	/// Same cache-and-save rule as currentArmour, using weapon availability instead of ownership.
	/// </summary>
	public string currentWeaponOne
	{
		get
		{
			return lastWeaponOne;
		}
		set
		{
			WeaponDefinition newWeaponDef = Facades<WeaponFacade>.Instance.GetWeapon(value);
			
			if(newWeaponDef != null && newWeaponDef.IsAvailible)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New weapon one [" + value + "] *IS* valid. Saved weapon has been updated.");
				}
				currentWeaponOneEquipped.Text = value;
			}
			else
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New weapon one [" + value + "] *IS NOT* valid. Saved weapon has not been updated.");
				}
			}
			lastWeaponOne = value;
		}
	}

	/// <summary>
	/// Same rule as currentWeaponOne, applied to the second slot's saved neuron.
	/// </summary>
	public string currentWeaponTwo
	{
		get
		{
			return lastWeaponTwo;
		}
		set
		{
			WeaponDefinition newWeaponDef = Facades<WeaponFacade>.Instance.GetWeapon(value);
			
			if(newWeaponDef != null && newWeaponDef.IsAvailible)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New weapon two [" + value + "] *IS* valid. Saved weapon has been updated.");
				}
				currentWeaponTwoEquipped.Text = value;
			}
			else
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("PlayerDataFacade: New weapon two [" + value + "] *IS NOT* valid. Saved weapon has not been updated.");
				}
			}
			lastWeaponTwo = value;
		}
	}

	/// <summary>
	/// Reads and writes the saved neuron directly, with no check and no cache.
	/// </summary>
	public string currentAllyName
	{
		get
		{
			return currentAlly.Text;
		}
		set
		{
			currentAlly.Text = value;
		}
	}
	
	/// <summary>
	/// Recomputed on each read from the current coreLevel.
	/// </summary>
	public int coreArmour { get { return getArmourAtLevel(this.coreLevel); } }
	public int coreSpeed { get { return getSpeedAtLevel(this.coreLevel); } }
	public int corePower { get { return getPowerAtLevel(this.coreLevel); } }
	
	/// <summary>
	/// Searches downward for the highest index whose threshold is at or below current XP, and
	/// returns 0 when XP is below every threshold. For example, with thresholds 0, 100 and 300, 150
	/// XP gives 1, and 500 XP gives 2 through the early check.
	/// </summary>
	public int coreLevel 
	{ 
		get 
		{
			int coreXPValue = coreXP;
			if(coreXP > this.experienceLevels[this.experienceLevels.Count - 1].xpThreshold)
			{
				return this.experienceLevels.Count - 1;
			}
			for(int i = this.experienceLevels.Count - 1; i >= 0; i--)
			{
				if(this.experienceLevels[i].xpThreshold <= coreXPValue)
				{
					return i;
				}
			}
			return 0;
		} 
	}
	
	public int coreXP { get { return coreStatXP.GetSafeInt(); } }
}
