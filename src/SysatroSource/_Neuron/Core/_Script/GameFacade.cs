/*
 * Game-wide state neuron. It registers itself on initialise and keeps the current level name and
 * wave number. To start a level it reads the saved progress and follows the flow's StartLevel
 * link. Static feature flags sit alongside.
 */
using DeepThought;
using UnityEngine;

public class GameFacade : Neuron
{
	#region Public Statics
	public static bool IS_LOW_MEMORY_MODE = false;
	public static bool IS_DEMO_MODE = false;
	public static bool DO_ENABLE_UPGRADES = true;
	public static bool DO_ENABLE_INVITES = true;
	public static bool DO_ENABLE_SEASON_TWO_ALLIES = true;
	public static bool DO_ENABLE_SEASON_TWO_ARMOURS = true;
	public static bool DO_ENABLE_PACK_ONE_ARMOURS = true;
	public static bool DO_ENABLE_PACK_TWO_ARMOURS = true;
	public static bool DO_ENABLE_SEASON_TWO_WEAPONS = true;
	public static bool DO_ENABLE_PACK_ONE_WEAPONS = true;
	public static bool DO_ENABLE_PACK_TWO_WEAPONS = true;
	public static bool DO_ENABLE_SPORTS_PACK_WEAPONS = true;
	#endregion

	private string currentLevelName = string.Empty;

	public GameFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public string getCurrentLevelName()
	{
		return currentLevelName;
	}

	public void setLevelName(string levelName)
	{
		currentLevelName = levelName;
	}

	public bool isLevelPreview;
	public float lastProgress;
	public int currentWaveNumber = 1;

	public bool IsFinalWave
	{
		// Waves count from 1, so in a level whose settings give 5 waves, wave 5 and any later wave
		// count as final.
		get { return currentWaveNumber >= Facades<LevelSettingsFacade>.Instance.getLevelSettings(currentLevelName).numberOfWaves; }
	}

	public void setWaveNumber(int waveNumber)
	{
		currentWaveNumber = waveNumber;
	}

	public void startLevel()
	{
		// Progress is read before the flow link fires, so it holds the saved value from before
		// this run.
		lastProgress = Facades<PlayerDataFacade>.Instance.getLevelProgress(currentLevelName);
		Facades<FlowFacade>.Instance.FollowLink("StartLevel");
	}

	public void clearReferences()
	{
	}

	public void displayItemNotification(string itemName)
	{
		// Logs only in development builds; release builds do nothing here.
		if (Debug.isDebugBuild)
			Debug.Log("GameFacade: Item [" + itemName + "] collected");
	}

	public void pickupCollected()
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			Facades<GameFacade>.Register(this);
			break;
		default:
			break;
		}
	}
}
