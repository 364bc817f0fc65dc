/*
 * Drives the screen shown after a game ends: it chooses one message (taunt, hint, upgrade offer,
 * level preview or victory) and stages a 3D character shot beside the text. The static gameEnded
 * runs first, updating win and loss streaks, pack ownership and wave progress, then fills
 * validMessages through a fixed order of checks and reports whether anything is to be shown. When
 * the screen appears, onShow picks one entry at random, sets the localized labels, spawns a camera
 * rig and actors at a distant point, aligns the actor's head to the rig, and renders heroCam into
 * the image panel's screen rectangle. The accept and refuse handlers route onward by message type,
 * and onHide destroys every spawned actor and the rig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each value selects the dialog and button labels in onShow, the actor and camera setup in the
/// second switch there, and the destination chosen by the accept and refuse handlers.
/// </summary>
public enum LeadAwayMessage
{
    HELP_1,
    HELP_2,
    HELP_3,
    HELP_4,
    TAUNT_1,
    TAUNT_2,
    TAUNT_3_Scrapyard,
    TAUNT_3_ShoppingMall,
    TAUNT_3_Staduim,
    HINT_6,
    HINT_7,
    GOOD_1,
    GOOD_2,
    GOOD_3,
    GOOD_4,
    LEVEL_PREVIEW,
    HELP_5,
    LEVEL_PREVIEW_FINISHED,
    YOU_WIN
}

/// <summary>
/// Static fields keep their values across games and across screen instances, so gameEnded can run
/// before any instance exists. Instance fields hold only the GUI handles and the objects spawned
/// for the current showing.
/// </summary>
public class ScreenManagerLeadAwayScreen : ScreenManagerBase
{
	/// <summary>
	/// The three background names are passed to changeGUIObjectTexture: the first for enemy shots,
	/// the second for hero, ally, armour and victory shots, and the third for the shot loaded from
	/// the "Zib" prefab.
	/// </summary>
	private const string ENEMY_BG_RESOURCE_LOCATION = "leadAwayImage";
	private const string HERO_BG_RESOURCE_LOCATION = "heroBG";
    private const string ZIB_BG_RESOURCE_LOCATION = "zibBG";
    /// <summary>
    /// Compared against numPacksOwned, which sums seven separate ownership flags, so progress
    /// messages stop once any three of those flags are set.
    /// </summary>
    private const int TOTAL_NUM_PACKS = 3; 
    /// <summary>
    /// Number of losses in a row that triggers the hint messages; loseStreak is reset to zero once
    /// the hint fires.
    /// </summary>
    private const int NUM_LOSES_FOR_MESSAGE = 3;
	/// <summary>
	/// A progress message fires when currentWave + 1 is a multiple of this value, for example when
	/// currentWave moves up to 4 or to 9.
	/// </summary>
	private const int NUM_WAVES_UNLOCKED_FOR_MESSAGE = 5;
	/// <summary>
	/// The level preview fires only when currentWave + 1 equals this value, that is when
	/// currentWave has just moved up to 6.
	/// </summary>
	private const int NUM_WAVES_UNLOCKED_FOR_LEVEL_PREVIEW = 7;
	/// <summary>
	/// Games to wait between general messages when no packs are owned; one owned pack raises it to
	/// 6 and two owned packs raise it to 9, while three or more owned packs suppress the message
	/// entirely.
	/// </summary>
	private const int NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGE = 3;
	private const int NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGES_ONE_SMALL_UPGRADE = 6;
	private const int NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGES_TWO_SMALL_UPGRADES = 9;
	private static List<string> ANIMS_FOR_HERO_MESSAGE = new List<string>(new string[]{"shop_idle",
                                                                                       "shop_idle_fist_pump",
                                                                                       "shop_idle_look_around",
                                                                                       "shop_idle_shrug"});
	/// <summary>
	/// Clips each victory actor keeps. A single clip from this list is chosen at random and shared
	/// by the whole group, so every actor plays the same one.
	/// </summary>
	private static List<string> ANIMS_FOR_VICTORY_SCENE = new List<string>(new string[]{"gangnam",
                                                                                        "shop_idle_fist_pump",
                                                                                        "shop_idle_starjump",
                                                                                        "shop_idle_flex",
                                                                                        "shop_idle_pistol",
                                                                                        "shop_idle_warm_up"});
    /// <summary>
    /// Set in initialise and cleared in OnDestroy, so Instance is null whenever no screen object is
    /// alive.
    /// </summary>
    private static ScreenManagerLeadAwayScreen _instance = null;
	/// <summary>
	/// Spawned as a child of each victory actor, with a ShadowFollow component set to track that
	/// actor's waist.
	/// </summary>
	public GameObject shadowPrefab;
	
	private TopBarManager topBarManager;
	/// <summary>
	/// Set once per showing in onShow; it is read afterwards by both button handlers and by
	/// updateScreen.
	/// </summary>
	private LeadAwayMessage currentMessageType;

	private GUIEd_Object pageTitle;
	private GUIEd_Object pageSubTitle;
	private GUIEd_Object staticBackgroundImageObj;
	private GUIEd_Object staticBackgroundImageObjWOBorder;
	private GUIEd_Object dialogTextObj;
	private GUIEd_Object acceptButtonTextObj;
    private GUIEd_Object refuseButtonTextObj;
	private GUIEd_Object acceptButton;
	private GUIEd_Object refuseButton;	
	
	/// <summary>
	/// lastWave and currentWave are whole wave numbers worked out in gameEnded. lastWave &lt;
	/// currentWave means this game unlocked at least one new wave.
	/// </summary>
	private static int lastWave = 0;
	private static int currentWave = 0;
	private static int winStreak = 0;
	private static int loseStreak = 0;
    /// <summary>
    /// Counts games since the screen was last shown. It is incremented in gameEnded and zeroed only
    /// at the end of onShow.
    /// </summary>
    private static int numGamesSinceLastMessage = 0;
    private static int numPacksOwned = 0;
	
	/// <summary>
	/// Candidate messages for the next showing. gameEnded clears and refills it, and onShow picks
	/// one entry with equal weight for each.
	/// </summary>
	private static List<LeadAwayMessage> validMessages = new List<LeadAwayMessage>();
		
	/// <summary>
	/// Ownership flags, recomputed from the active category lists on every gameEnded call. Apart
	/// from the early returns they decide which upsell messages are offered and where the accept
	/// button leads.
	/// </summary>
	private static bool hasLevelPackOne = false;
    private static bool hasSportsLevelPack = false;
    private static bool hasWeaponPackOne = false;
	private static bool hasArmourPackOne = false;

    private static bool hasLevelPackTwo = false;
    private static bool hasWeaponPackTwo = false;
    private static bool hasArmourPackTwo = false;
		
	private Camera heroCam;
    private Light underlight;
	private GameObject camAndPosition; 	
	/// <summary>
	/// Every actor spawned for this showing is added here so that onHide can remove its shadow and
	/// destroy it. hdActor holds the single actor that the head alignment in onShow acts on.
	/// </summary>
	private List<GameObject> hdActors = new List<GameObject>();
	private GameObject hdActor;

	private static string levelName;
	private static float currentProgress;

    public static ScreenManagerLeadAwayScreen Instance
    {
        get { return _instance; }
    }

    void OnDestroy()
    {
        _instance = null;
    }
	
	/// <summary>
	/// Returns true when the screen should be shown. A level-preview game and a final-wave win
	/// return straight away with one fixed message, which skips the streak, counter and ownership
	/// updates. All other games update that state and then try the four checks in priority order,
	/// stopping at the first one that adds messages.
	/// </summary>
	static public bool gameEnded(bool didWin)
	{
		// Cleared first so candidates left over from an earlier game never carry into this one.
		validMessages.Clear();
		 
		if (Facades<GameFacade>.Instance.isLevelPreview)
		{
            validMessages.Add(LeadAwayMessage.LEVEL_PREVIEW_FINISHED);

			return true;
		}
		if(didWin)
		{
			if(Facades<GameFacade>.Instance.IsFinalWave)
			{
				validMessages.Add(LeadAwayMessage.YOU_WIN);
				return true;
			}
			else
			{
				// A win that is not the final wave breaks the losing streak; a loss breaks the
				// winning streak.
				loseStreak = 0;
				winStreak ++;
			}
		}
		else
		{
			loseStreak ++;
			winStreak = 0;
		}
		
		// Counts every game that reaches this point, win or loss, toward the general-message
		// interval.
		numGamesSinceLastMessage++;
		
		// Check if packs unowned
		hasLevelPackOne = false;
        hasLevelPackTwo = false;
        hasSportsLevelPack = false;
		
		foreach (string s in Facades<PlayerDataFacade>.Instance.getLevelCategories(true)) // <- Packs you dont't own are inactive
		{ if (s == "levelPackOne") hasLevelPackOne = true;
            if (s == "levelPackTwo") hasLevelPackTwo = true;
            if (s == "levelPackThree") hasSportsLevelPack = true;
        }
		
		// Check if packs unowned
		hasWeaponPackOne = false;
		hasWeaponPackTwo = false;
		
		foreach (string s in Facades<PlayerDataFacade>.Instance.getWeaponCategories(true)) // <- Packs you dont than own are inactive
		{ if (s == Weapon.WEAPON_CATEGORY_STRINGS[2]) hasWeaponPackOne = true;
          if (s == Weapon.WEAPON_CATEGORY_STRINGS[3]) hasWeaponPackTwo = true; }
		
		// Check if packs unowned
		hasArmourPackOne = false;
		hasArmourPackTwo = false;
		
		foreach (string s in Facades<PlayerDataFacade>.Instance.getArmourCategories(true)) // <- Packs you dont than own are inactive
		{ if (s == Armour.ARMOUR_CATEGORY_STRINGS[2]) hasArmourPackOne = true;
		  if (s == Armour.ARMOUR_CATEGORY_STRINGS[3]) hasArmourPackTwo = true; }
		
		// Ranges from 0 to 7. For example, owning level pack one and weapon pack one gives 2,
		// which means checkForGeneralMessage waits 9 games.
		numPacksOwned = (hasLevelPackOne ? 1 : 0) + (hasWeaponPackOne ? 1 : 0) + (hasArmourPackOne ? 1 : 0) + (hasSportsLevelPack ? 1 : 0) + (hasLevelPackTwo ? 1 : 0) + (hasWeaponPackTwo ? 1 : 0) + (hasArmourPackTwo ? 1 : 0);
		
		levelName = Facades<GameFacade>.Instance.getCurrentLevelName();
		// currentProgress is the stored progress statistic for this level, while lastProgress
		// comes from GameFacade. Both go through getWaveByProgress and are floored, so partial
		// progress inside a wave does not count as a new wave.
		currentProgress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress").StatValue;
		
		lastWave = Mathf.FloorToInt(Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, Facades<GameFacade>.Instance.lastProgress));
		currentWave = Mathf.FloorToInt(Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, currentProgress));
		
		// The order sets the priority. For example, on a loss that also unlocks wave 6, the level
		// preview is chosen and the repeat-death hint is deferred, because loseStreak is left
		// unchanged here.
		if(checkForLevelPreview()) return true;
		if(checkForRepeatDeathMessage()) return true;
		if(checkForProgressMessage()) return true;
		if(checkForGeneralMessage()) return true;
		
		return false;
	}
	
	// message 1
	/*
	 *  Trigger Level Preview message if next wave is locked, and x number of waves completed 
	 */
	
	static bool checkForLevelPreview()
	{
		// Never offered on the web player, in demo mode, or once level pack one is owned.
		if (Application.isWebPlayer || GameFacade.IS_DEMO_MODE || hasLevelPackOne) return false;
		
		// Example: lastWave 5 and currentWave 6 gives 6 + 1 == 7, so LEVEL_PREVIEW is added.
		// lastWave 6 and currentWave 6 adds nothing, so the preview fires only on the game that
		// reaches that wave.
		if (lastWave < currentWave) 
        {      
            if (currentWave + 1 == NUM_WAVES_UNLOCKED_FOR_LEVEL_PREVIEW)
			{
				validMessages.Add(LeadAwayMessage.LEVEL_PREVIEW);
				return true;
			}
		}
		return false;
	}
	
	
	// message 2
	private static bool checkForProgressMessage()
	{
        // Suppressed on the web player, in demo mode, or when at least TOTAL_NUM_PACKS ownership
        // flags are set.
        if (Application.isWebPlayer || GameFacade.IS_DEMO_MODE || numPacksOwned >= TOTAL_NUM_PACKS) return false;
		// check against waveUnlocked
        if (lastWave < currentWave)
        {
            // Example: lastWave 3 and currentWave 4 gives (4 + 1) % 5 == 0, so the message is
            // added. If the game jumps from wave 3 to wave 5, 6 % 5 is not 0 and nothing is added,
            // even though wave 4 was passed.
            if ((currentWave + 1) % NUM_WAVES_UNLOCKED_FOR_MESSAGE == 0)
            {
                if (!hasLevelPackOne) validMessages.AddRange(new LeadAwayMessage[] { LeadAwayMessage.HELP_3, LeadAwayMessage.HELP_4 });

                switch (Facades<GameFacade>.Instance.getCurrentLevelName())
                {
                    case "Scrapyard":
                        validMessages.Add(LeadAwayMessage.TAUNT_3_Scrapyard);
                        break;

                    case "ShoppingMall":
                        validMessages.Add(LeadAwayMessage.TAUNT_3_ShoppingMall);
                        break;

                    case "Stadium":
                        validMessages.Add(LeadAwayMessage.TAUNT_3_Staduim);
                        break;                    
                }

				// With level pack one owned on a level that matches no case, the list stays empty.
				// The check then returns false and gameEnded goes on to checkForGeneralMessage.
				return validMessages.Count > 0;
            }
        }

		return false;
	}
	
	// message 3
	private static bool checkForRepeatDeathMessage()
	{
        // Show when player loses NUM_LOSES_FOR_MESSAGE times in a row
		if (loseStreak >= NUM_LOSES_FOR_MESSAGE)
		{
            // Unlike the other checks, this one has no web player or demo mode exclusion.
            validMessages.AddRange(new LeadAwayMessage[] { LeadAwayMessage.HINT_6, LeadAwayMessage.HINT_7 });

			// Reset here so the next hint needs another NUM_LOSES_FOR_MESSAGE losses in a row. A
			// win also resets the streak in gameEnded.
			loseStreak = 0;
			return true;
		}
		
		return false;
	}
	
	// message 4 - general message everyonce in a while		
	 private static bool checkForGeneralMessage()
	{
        if (Application.isWebPlayer || GameFacade.IS_DEMO_MODE) return false;

		// Test against how many packs are owned
		int numGamesToWait = NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGE;
		// Example: one owned pack sets numGamesToWait to 6, so the message fires on the sixth
		// counted game after the last showing. More than two owned packs return before the counter
		// is checked.
		if(numPacksOwned > 2) { return false; }
		else if (numPacksOwned == 2) numGamesToWait = NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGES_TWO_SMALL_UPGRADES;
		else if (numPacksOwned == 1) numGamesToWait = NUM_GAMES_BETWEEN_COMMERCIAL_UPGRADE_MESSAGES_ONE_SMALL_UPGRADE;
		
		if (numGamesSinceLastMessage >= numGamesToWait)
		{
			// General taunts
			validMessages.AddRange(new LeadAwayMessage[] { LeadAwayMessage.TAUNT_1, LeadAwayMessage.TAUNT_2});
			
			// Help messages
			if(!hasLevelPackOne) validMessages.AddRange(new LeadAwayMessage[] { LeadAwayMessage.HELP_1, LeadAwayMessage.HELP_2 });

			// Each missing pack adds its own pair of upsell messages, which raises the chance that
			// one of them is drawn.
			if(!hasArmourPackOne) validMessages.AddRange(new LeadAwayMessage[] {LeadAwayMessage.GOOD_3, LeadAwayMessage.GOOD_4 });
            if(!hasWeaponPackOne) validMessages.AddRange(new LeadAwayMessage[] {LeadAwayMessage.GOOD_1, LeadAwayMessage.GOOD_2});

			return true;
		}
		
		return false;
	}
	
	

	/// <summary>
	/// Looks up the GUI objects by their paths under _screen. The base class setup runs last, after
	/// every handle and the TopBarManager exist.
	/// </summary>
	protected override void initialise()
	{
        _instance = this;

		staticBackgroundImageObj = _screen.GetGUIObject("contentPanel/leadawayImg");
		staticBackgroundImageObjWOBorder = _screen.GetGUIObject("contentPanel/leadawayImg/leadawayImgWOBorder");

		dialogTextObj = _screen.GetGUIObject("contentPanel/textPanelBG/instructText");
		acceptButtonTextObj = _screen.GetGUIObject("AcceptButton/Label");
		refuseButtonTextObj = _screen.GetGUIObject("RefuseButton/Label");
		acceptButton = _screen.GetGUIObject("AcceptButton");
		refuseButton = _screen.GetGUIObject("RefuseButton");

        pageTitle = _screen.GetGUIObject("titleBar/TitleLabel");
        pageSubTitle = _screen.GetGUIObject("contentPanel/innerImagePanel/innerPanelTitleBar/TitleLabel");
	
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		
		base.initialise();
	}
	
	protected override void onShow()
	{		 
		// Pick random message
		currentMessageType = validMessages[Random.Range(0, validMessages.Count)];

        Facades<TrackingFacade>.Instance.setMetricData("message", currentMessageType.ToString());
		
		// Logging
		if (Debug.isDebugBuild) Debug.Log("ScreenManagerLeadAwayScreen: Next message type [" + currentMessageType + "]");
		
		// Set up GUI
		acceptButton.isActive = true;
		refuseButton.isActive = true;

        pageTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Title");
        // The subtitle stays blank unless the YOU_WIN case below replaces it.
        pageSubTitle.textid = " ";

		switch(currentMessageType)
		{
            case LeadAwayMessage.HELP_3:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/GreatWork");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/YesSir");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoSir");
                break;
            case LeadAwayMessage.HELP_4:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/KeepItUpHero");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/YesSir");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoSir");
                break;
            case LeadAwayMessage.TAUNT_3_Scrapyard:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/ScrapMetal");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BringIt");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoWay");
                break;
            case LeadAwayMessage.TAUNT_3_ShoppingMall:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/TodaysSpecial");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BringIt");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoWay");
                break;
            case LeadAwayMessage.TAUNT_3_Staduim:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Stadium");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BringIt");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoWay");
                break;
            case LeadAwayMessage.HINT_6:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint6");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Upgrade");
				refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
            case LeadAwayMessage.HINT_7:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint7");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Upgrade");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
			case LeadAwayMessage.TAUNT_1:
				dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Description");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BringIt");
				refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoWay");
				break;	
			case LeadAwayMessage.TAUNT_2:
				dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/UpgradeNowSmash");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BringIt");
				refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoWay");
                break;
            case LeadAwayMessage.HELP_1:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Zib");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/AcceptMissions");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/DeclineMissions");
                break;
            case LeadAwayMessage.HELP_2:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Zib2");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/AcceptMissions");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/DeclineMissions");
                break;
            case LeadAwayMessage.GOOD_1:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/TheGoodStuff");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/YeahBaby");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
            case LeadAwayMessage.GOOD_2:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BigGuns");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/YeahBaby");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
            case LeadAwayMessage.GOOD_3:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/DoubleHard");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/BuyNow");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
            case LeadAwayMessage.GOOD_4:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/ImpressFriends");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Yes");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/No");
                break;
            case LeadAwayMessage.LEVEL_PREVIEW:
                dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/LevelPreview");
				acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Yes");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/No");
                break;
            case LeadAwayMessage.LEVEL_PREVIEW_FINISHED:		
				dialogTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/LevelPreviewEnded");
                acceptButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/Upgrade");
                refuseButtonTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Lure/NoThanks");
                break;
            case LeadAwayMessage.YOU_WIN:
				// The localized victory text carries a "[levelName]" placeholder, which is
				// replaced by the localized name looked up under "Level/" plus the current level
				// name.
				string rawString = Facades<LocalisationFacade>.Instance.GetString("Victory/BodyText");
				string levelString = Facades<LocalisationFacade>.Instance.GetString(string.Format("Level/{0}", Facades<GameFacade>.Instance.getCurrentLevelName()));
                dialogTextObj.textid = rawString.Replace("[levelName]", levelString);
				acceptButton.isActive = false;
				refuseButton.isActive = false;
                pageTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Victory/TitleText");
                pageSubTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Victory/SubTitleText");
                break;
		}
        		
		// Update localization
		dialogTextObj.PollTextProperties();
		acceptButtonTextObj.PollTextProperties();
		refuseButtonTextObj.PollTextProperties();
        pageTitle.PollTextProperties();
        pageSubTitle.PollTextProperties();

		// Get position and rotation of hero
		Vector3 spawnPointOutOfTheWay = new Vector3(1000, 1000, 1000);
		Vector3 offsetTransform = Vector3.zero;
		Transform headTip = null;
		Vector3 eulerAngle = Vector3.zero;	
		
		// All four listed levels use the same yaw. Any other level keeps a zero rotation for the
		// rig and its actors.
		switch(Facades<GameFacade>.Instance.getCurrentLevelName ())
		{
			case "City": 		eulerAngle = new Vector3(0, 176.9176f, 0);    	break;
			case "Spaceport": 	eulerAngle = new Vector3(0, 176.9176f, 0);  	break;  
			case "Scrapyard": 	eulerAngle = new Vector3(0, 176.9176f, 0);  	break;  
			case "ShoppingMall": eulerAngle = new Vector3(0, 176.9176f, 0);  break;
        }

        camAndPosition = PrefabSpawner.Spawn(ResourceLoader.Instance.camAndPosition, spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle));
        heroCam = camAndPosition.GetComponentInChildren<Camera>();
        underlight = camAndPosition.GetComponentInChildren<Light>();

        // The bounds are flipped vertically to match the bottom-left origin of Camera.pixelRect.
        // Example: with a screen height of 768 and bounds y 100, height 300, the camera rectangle
        // starts at y 768 - 400 = 368.
        Rect r = staticBackgroundImageObjWOBorder._object.screenBounds;
        r.y = Screen.height - (r.y + r.height);

        heroCam.pixelRect = r;
		
		// Sort models and actions MUST HAVE THIS LIST SETUP
		NamedEnemyDefinition enemyDef = null; // <- Set coz we need it in switch
		AllyDefinition allyDef = null; // <- Set coz we need it in switch
        string animName = string.Empty;

        // Each case sets the camera pose, underlight, background texture and actor, and reports
        // the actor's head tip and an extra offset through the ref arguments.
        switch (currentMessageType)
        {
            // No instantiated prefabs - stand forward as original 
            case LeadAwayMessage.HINT_6:
            case LeadAwayMessage.HINT_7:
            case LeadAwayMessage.HELP_1:
            case LeadAwayMessage.HELP_2:
            case LeadAwayMessage.HELP_5:
            case LeadAwayMessage.LEVEL_PREVIEW:
            case LeadAwayMessage.LEVEL_PREVIEW_FINISHED:
                // This actor's head path has no waist node, unlike the paths used by the helper
                // methods, and it is lowered by a further 0.5 units after head alignment.
                heroCam.transform.localPosition = new Vector3(0.0f, -0.6522827f, 1.521331f);
                heroCam.transform.localEulerAngles = new Vector3(351.0f, 180.0f, 0.0f);
                underlight.enabled = false;

                changeGUIObjectTexture(staticBackgroundImageObj._object, ZIB_BG_RESOURCE_LOCATION);

                GameObject zibPrefab = (GameObject)Resources.Load("Zib");

                hdActor = PrefabSpawner.Spawn(zibPrefab, spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle));
                headTip = hdActor.transform.Find("root/middleSpine/head/headTip");
                offsetTransform += new Vector3(0f, -0.5f, 0f);

                hdActors.Add(hdActor);
                break;

                // Enemy Messages

			case LeadAwayMessage.TAUNT_1:
				// Each taunt uses a named enemy together with a level-specific or generic clip.
				// The helper spawns the enemy, trims its clips and starts the given one.
				enemyDef = EnemyManager.Instance.getNamedEnemy("Scarox");
				setEnemyActorAndAnim(enemyDef, "scarox_hero_more_like_zero", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
				break;

			case LeadAwayMessage.TAUNT_2:
				enemyDef = EnemyManager.Instance.getNamedEnemy("Pyrox");
				setEnemyActorAndAnim(enemyDef, "pyrox_need_to_smash_heroes", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
				break;

			case LeadAwayMessage.TAUNT_3_Scrapyard:
				enemyDef = EnemyManager.Instance.getNamedEnemy("Bruizer");
				setEnemyActorAndAnim(enemyDef, "bruizer_rip_arms_off", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
				break;

			case LeadAwayMessage.TAUNT_3_ShoppingMall:
				enemyDef = EnemyManager.Instance.getNamedEnemy("Scarox");
				setEnemyActorAndAnim(enemyDef, "scarox_crushed_hero_burgers", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
				break;

			case LeadAwayMessage.TAUNT_3_Staduim:
				enemyDef = EnemyManager.Instance.getNamedEnemy("Pyrox");
				setEnemyActorAndAnim(enemyDef, "pyrox_eat_hotdogs_stomp_heroes", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
				break;

                // Ally Messages

            case LeadAwayMessage.HELP_3:
                // The ally is looked up by name and passed to the helper with the clip it should
                // play.
                allyDef = AllyManager.Instance.GetAlly("Breeze");
                setAllyActorAndAnim(allyDef, "flex", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
                break;

            case LeadAwayMessage.HELP_4:
                // Moves this actor one unit against the rig's forward direction, on top of the
                // head alignment applied below.
                offsetTransform -= camAndPosition.transform.forward;
                allyDef = AllyManager.Instance.GetAlly("Furno");
                setAllyActorAndAnim(allyDef, "furno_keep_it_up_hero", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform);
                break;

            case LeadAwayMessage.GOOD_1:
                // An empty armour name makes setArmourAndAnim pick an armour the player does not
                // own; an empty weapon name does the same for weapons. GOOD_1 and GOOD_2 fix the
                // weapon, while GOOD_3 and GOOD_4 fix the armour.
                setArmourAndAnim("warm_up", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform, string.Empty, "Weapon_27");
                break;

            case LeadAwayMessage.GOOD_2:
                setArmourAndAnim("flex_big", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform, string.Empty, "Weapon_39");
                break;

            case LeadAwayMessage.GOOD_3:
                setArmourAndAnim( "bulk_pack_a_bigger_punch", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform, "Armour_22", string.Empty);
				break;

			case LeadAwayMessage.GOOD_4:
				setArmourAndAnim("breez_unlock_our_latest_lines", spawnPointOutOfTheWay, eulerAngle, ref headTip, ref offsetTransform, "Armour_19", string.Empty);
                break;

            case LeadAwayMessage.YOU_WIN:
                heroCam.transform.localPosition = new Vector3(0.0f, -0.3342285f, 1.465221f);
                heroCam.transform.localEulerAngles = new Vector3(10.0f, 180.0f, 0.0f);
                underlight.enabled = false;

                changeGUIObjectTexture(staticBackgroundImageObj._object, HERO_BG_RESOURCE_LOCATION);

                // The victory group is built over later frames by the coroutine, which places its
                // own actors. headTip is cleared so the single-actor alignment below adds no head
                // offset.
                StartCoroutine(populateVictoryScreen(camAndPosition, offsetTransform, headTip, eulerAngle, spawnPointOutOfTheWay));
				headTip = null;
                break;
        }

        // Aligns the actor's head tip to the rig origin. Example: rig at (1000, 1000, 1000) and
        // head tip at (1000, 1001.8, 1000) add (0, -1.8, 0), which combines with the earlier -0.5
        // for a total of (0, -2.3, 0).
        if (headTip == null)
        {
            if (Debug.isDebugBuild) Debug.LogWarning("LeadAwayScreen: Unable to find head tip of [" + ((hdActor == null) ? "null" : hdActor.name) + "]");
        }
        else
        {
            offsetTransform += (camAndPosition.transform.position - headTip.position);
        }
		
		if(hdActor != null) 
		{
            hdActor.transform.position += offsetTransform;
            // The actor is parented after it is moved, so it follows the rig from then on. onHide
            // still destroys it separately through hdActors.
            hdActor.transform.parent = camAndPosition.transform;
        }

        // Reset when the screen is actually shown, so the general-message interval counts games
        // since the last showing.
        numGamesSinceLastMessage = 0;
        topBarManager.updateCurrency();

        Time.timeScale = 1f;
	}

	/// <summary>
	/// Shows a hero wearing armourName and holding weaponName, each replaced by a random unowned
	/// item when empty. It shares the close-up camera pose and hero background with the ally
	/// helper.
	/// </summary>
	private void setArmourAndAnim(string animName, Vector3 spawnPointOutOfTheWay, Vector3 eulerAngle, ref Transform headTip, ref Vector3 offset, string armourName = "", string weaponName = "")
	{
		// Setup shot
        heroCam.transform.localPosition = new Vector3(0.0f, -0.3342285f, 1.465221f);
        heroCam.transform.localEulerAngles = new Vector3(10.0f, 180.0f, 0.0f);
        underlight.enabled = false;
		
        changeGUIObjectTexture(staticBackgroundImageObj._object, HERO_BG_RESOURCE_LOCATION);

        if(armourName == string.Empty) armourName = Facades<ArmourFacade>.Instance.getNameOfArmourNotOwned(true);
        if(weaponName == string.Empty) weaponName = Facades<WeaponFacade>.Instance.getNameOfWeaponNotOwned(true);
		
		// Only the shop idle clips are kept before animName is added, so any other clip on the
		// prefab is removed.
		ArmourDefinition armourDef = Facades<ArmourFacade>.Instance.GetArmour(armourName);
		WeaponDefinition weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);
		
		hdActor = armourDef.getHDInstance(spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle), false);
        ObjectPositionManager.removeCurrentWeapon(hdActor);
        ObjectPositionManager.setNewWeapon(weaponDef, hdActor, false);
		
		// Load default plus anim given
		removeUnnecesaryAllyAnims(hdActor, new List<string>(new string[] {"shop_idle", "shop_idle_big"}));
		addAnim(hdActor, animName);
		
		// Restart
		RandomAnimForShop randomAnim = hdActor.GetComponent<RandomAnimForShop>();
		// The Animation indexer needs animName to be present. addAnim returns without adding
		// anything when the clip is neither on the actor nor loadable, and in that case this line
		// has no state to read.
		randomAnim.animationClips.Add(randomAnim.animation[animName].clip);
		randomAnim.startSpecificAnim(animName);
		
		// Add offset
		ObjectPositionOffset objectPositionOffset = hdActor.GetComponent<ObjectPositionOffset>();
		if (objectPositionOffset != null)
        {
            offset += objectPositionOffset.offset;
        }
		
		// Set dark layers
		setLayerRecursive(hdActor.transform, 8);
		
		// Head tip
		headTip = hdActor.transform.Find("root/waist/middleSpine/head/headTip");
		
		// Send back for deletion and pausing	
		hdActors.Add(hdActor);
	}
	
	
	/// <summary>
	/// Same flow as setArmourAndAnim, except the actor comes from the ally prefab, animName is on
	/// the keep list so a clip the prefab already has survives, and the layer is left unchanged.
	/// </summary>
	private void setAllyActorAndAnim(AllyDefinition allyDef, string animName, Vector3 spawnPointOutOfTheWay, Vector3 eulerAngle, ref Transform headTip, ref Vector3 offset)
	{
		// Setup shot
        heroCam.transform.localPosition = new Vector3(0.0f, -0.3342285f, 1.465221f);
        heroCam.transform.localEulerAngles = new Vector3(10.0f, 180.0f, 0.0f);
        underlight.enabled = false;
		
        changeGUIObjectTexture(staticBackgroundImageObj._object, HERO_BG_RESOURCE_LOCATION);
		
		hdActor = allyDef.InstantiateHDPrefab(spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle), false);
		
		// Load default plus anim given
		removeUnnecesaryAllyAnims(hdActor, new List<string>(new string[] {"shop_idle", "shop_idle_big", animName}));
		
		addAnim(hdActor, animName);
		
		// Restart
		RandomAnimForShop randomAnim = hdActor.GetComponent<RandomAnimForShop>();
		randomAnim.animationClips.Add(randomAnim.animation[animName].clip);
		randomAnim.startSpecificAnim(animName);
		
		// Add offset
		ObjectPositionOffset objectPositionOffset = hdActor.GetComponent<ObjectPositionOffset>();
		if (objectPositionOffset != null)
        {
            offset += objectPositionOffset.offset;
        }
		
		// Head tip
		headTip = hdActor.transform.Find("root/waist/middleSpine/head/headTip");
		
		// Send back for deletion and pausing	
		hdActors.Add(hdActor);
	}
	
	/// <summary>
	/// Enemy shots use the wider camera pose, turn the underlight on and use the enemy background.
	/// Only shop_idle is kept before animName is added.
	/// </summary>
	private void setEnemyActorAndAnim(NamedEnemyDefinition enemyDef, string animName, Vector3 spawnPointOutOfTheWay, Vector3 eulerAngle, ref Transform headTip, ref Vector3 offset)
	{
		// Setup shot
        heroCam.transform.localPosition = new Vector3(0.0f, -0.6522827f, 1.521331f);
        heroCam.transform.localEulerAngles = new Vector3(351.0f, 180.0f, 0.0f);
        underlight.enabled = true;

        changeGUIObjectTexture(staticBackgroundImageObj._object, ENEMY_BG_RESOURCE_LOCATION);
		
		hdActor = enemyDef.getNamedEnemyHD(spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle));
		
		// Only base anim we need for this one
		removeUnnecesaryAllyAnims(hdActor, new List<string>(new string[]{"shop_idle"}));
		
		// Need different anims for enemies, added if not already loaded
		addAnim(hdActor, animName);
		
		// Restart
		RandomAnimForShop randomAnim = hdActor.GetComponent<RandomAnimForShop>();
		randomAnim.animationClips.Add(randomAnim.animation[animName].clip);
		randomAnim.startSpecificAnim(animName);
		
		// Add offset
		ObjectPositionOffset objectPositionOffset = hdActor.GetComponent<ObjectPositionOffset>();
		if (objectPositionOffset != null)
        {
            offset += objectPositionOffset.offset;
        }
		
		// Head tip
		headTip = hdActor.transform.Find("root/waist/middleSpine/head/headTip");
		
		// Send back for deletion and pausing	
		hdActors.Add(hdActor);
	}
	
	/// <summary>
	/// Places the player's hero at slot 0 and every ally in slots 1 to n around it, each parented
	/// to the rig. Waiting until the end of the frame delays spawning until after onShow has
	/// finished.
	/// </summary>
	private IEnumerator populateVictoryScreen(GameObject camAndPosition, Vector3 offset, Transform headTip, Vector3 eulerAngle, Vector3 spawnPointOutOfTheWay)
    {
        List<AllyDefinition> allies = AllyManager.Instance.getAllAllies();

        bool isOddNumberOfAllies = (allies.Count % 2 == 0) ? false : true;
        string groupStartAnim = string.Empty;
		float gap = 0.9f;
		
		if(Debug.isDebugBuild) Debug.Log("Num allies [" + allies.Count + "], gap [" + gap + "], odd number of allies? [" + isOddNumberOfAllies + "]");
		
		yield return new WaitForEndOfFrame();
		
		// Sort equpped armour
		string armourOverride = Facades<PlayerDataFacade>.Instance.getArmourOverride();
		// "NoOverride" means the player's current armour is used; any other value names the armour
		// to show. Weapons follow the same rule below.
		string armour = armourOverride == "NoOverride" ? Facades<PlayerDataFacade>.Instance.currentArmour : armourOverride;
        ArmourDefinition armourDefinition = Facades<ArmourFacade>.Instance.GetArmour(armour);
		GameObject playerHDInstance = armourDefinition.getHDInstance(spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle), true);
		
		// Sort equipped weapon
		string weaponOverride = Facades<PlayerDataFacade>.Instance.getWeaponOverride();
		string weapon = weaponOverride == "NoOverride" ? Facades<PlayerDataFacade>.Instance.currentWeaponOne : weaponOverride;
		WeaponDefinition wepDef = Facades<WeaponFacade>.Instance.GetWeapon(weapon);
        ObjectPositionManager.setNewWeapon(wepDef, playerHDInstance, true);
		
		setLayerRecursive(playerHDInstance.transform, 8);
		
		// Add hero to the centre

        headTip = playerHDInstance.transform.Find("root/waist/middleSpine/head/headTip");

        // Shifts the whole group half a gap to the right when there is an odd number of allies.
        // Example: with 3 allies the slots sit at 0, -0.9, 0.9 and -1.8, whose centre is -0.45, so
        // adding +0.45 centres the group.
        if (isOddNumberOfAllies)
        {
            offset = camAndPosition.transform.position - headTip.position + (playerHDInstance.transform.right * gap * 0.5f);
        }

		// offset is passed by ref and set once, either above or on this first call, and is then
		// reused unchanged for every ally. All actors spawn at the same point, so they share one
		// base alignment.
		setVictoryHeroAtPosition(playerHDInstance, camAndPosition, gap, 1f, 0, ref groupStartAnim, ref offset, ref headTip, isOddNumberOfAllies);
		
		// Team round the hero
		for (int i = 0; i < allies.Count; i++)
		{
			// Allies are spawned and laid out one at a time in list order, which fixes the slot
			// each one gets.
			GameObject hdAlly = allies[i].InstantiateHDPrefab(spawnPointOutOfTheWay, Quaternion.Euler(eulerAngle), false);
			
			setLayerRecursive(hdAlly.transform, 8);

            headTip = hdAlly.transform.Find("root/waist/middleSpine/head/headTip");

			setVictoryHeroAtPosition(hdAlly, camAndPosition, gap, 1f, i + 1, ref  groupStartAnim, ref offset, ref headTip, isOddNumberOfAllies);
		}
    }
	
	/// <summary>
	/// Walks the hierarchy depth-first so every descendant of parent ends up on the given layer.
	/// </summary>
	private void setLayerRecursive(Transform parent, int layer)
	{
		parent.gameObject.layer = layer;
		for(int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			
			setLayerRecursive(child, layer);
		}
	}
	
	/// <summary>
	/// Places one actor in slot x. Even slots go right and odd slots go left, each at gap times
	/// ceil(x / 2). Example with gap 0.9: x=1 is at -0.9, x=2 at +0.9, x=3 at -1.8, x=4 at +1.8.
	/// </summary>
	private void setVictoryHeroAtPosition(GameObject hdActor, GameObject camAndPosition, float gap, float startDepth, 
		 									int x, ref string groupStartAnim, ref Vector3 offset, ref Transform headTip, bool isOddNumberAllies)
	{
		removeUnnecesaryAllyAnims(hdActor, ANIMS_FOR_VICTORY_SCENE); // Only load victory anims
		// Get head tip
		headTip = hdActor.transform.Find("root/waist/middleSpine/head/headTip");

        // The offset is computed from this actor's head only while it is still zero, which happens
        // on the hero's call when the ally count is even.
        if (headTip != null && offset == Vector3.zero)
        {
            offset = camAndPosition.transform.position - headTip.position; // <- Not set elsewhere, see above
        }

        // Move to within camera frame 
        var playerPosition = hdActor.transform.position + offset;

		// Move forwards a little bit
		playerPosition += hdActor.transform.forward * -0.8f * startDepth;
		
		// Stagger each character behind the lie
		if(x != 0) playerPosition += ((Mathf.Ceil((isOddNumberAllies ? x - 1 : x) * 0.5f) % 2 == 0) ? Vector3.zero : hdActor.transform.forward) * (gap * -0.5f); 
				
		// Up to your side
        playerPosition += hdActor.transform.right * (x % 2 == 0 ? gap : -gap) * Mathf.Ceil(x * 0.5f);
		
		// Set offset
		ObjectPositionOffset objectPositionOffset = hdActor.GetComponent<ObjectPositionOffset>();
		if (objectPositionOffset != null)
        {
            playerPosition += objectPositionOffset.offset;
        }
						
		// Ajust the actor to fit the screen
		hdActor.transform.position = playerPosition;
		hdActor.transform.parent = camAndPosition.transform;
		
		// Add rnd anim
		RandomAnimForShop randomAnim = hdActor.GetComponent<RandomAnimForShop>();
		// The first actor to arrive here chooses the clip. Because groupStartAnim is passed by
		// ref, every later actor reuses it and is trimmed down to that single clip.
		if(groupStartAnim == string.Empty) groupStartAnim = ANIMS_FOR_VICTORY_SCENE[Random.Range(0, ANIMS_FOR_VICTORY_SCENE.Count)];
		removeUnnecesaryAllyAnims(hdActor, new List<string>() { groupStartAnim });
		
		randomAnim.startSpecificAnim(groupStartAnim);
		

		// Add shadow
		GameObject shadow = PrefabSpawner.Spawn(shadowPrefab, hdActor.transform.position, hdActor.transform.rotation);
		shadow.transform.parent = hdActor.transform;
		
		ShadowFollow shadowFollow = shadow.GetComponent<ShadowFollow>();
		shadowFollow.transformToFollow = hdActor.transform.Find("root/waist");
		shadowFollow.heightMarkTransform = hdActor.transform;
		
		// The shadow takes the negated position offset, which cancels the shift applied to the
		// actor above.
		if (objectPositionOffset != null) shadowFollow.offset = -objectPositionOffset.offset;
        else shadowFollow.offset = Vector3.zero;
		
		// Send back for deletion and pausing	
		hdActors.Add(hdActor);
	}

	/// <summary>
	/// Adds an Animation component when the actor has none. It returns early if the clip is already
	/// present, and returns silently if the clip cannot be loaded from "CharacterAnimations/".
	/// </summary>
	private void addAnim(GameObject hdActor, string animToAdd)
    {
        if (hdActor.animation == null) hdActor.AddComponent<Animation>();

        AnimationClip clip = hdActor.animation.GetClip(animToAdd);

        if (clip != null) return;// <- Already loaded ...
		
        clip = Resources.Load("CharacterAnimations/" + animToAdd) as AnimationClip;

        if (clip == null) return;// <- Problems loading ...
		
        hdActor.animation.AddClip(clip, animToAdd);
		
		// Also add to existing RandomAnim clips if exist
		RandomAnimForShop randomAnim = hdActor.GetComponent<RandomAnimForShop>();
		// The clip is appended only when RandomAnimForShop already holds a non-empty clip list.
		if (randomAnim != null && randomAnim.animationClips != null && randomAnim.animationClips.Count > 0) randomAnim.animationClips.Add(clip);
	}
	
	/// <summary>
	/// Clip names are gathered in a first pass and removed in a second, so the Animation is not
	/// changed while its states are being enumerated.
	/// </summary>
	private void removeUnnecesaryAllyAnims(GameObject hdActor, List<string> animsToKeep)
	{
		List<string> clipsToRemove = new List<string>();
		
		foreach(AnimationState clip in hdActor.animation)
		{
			if(!animsToKeep.Contains(clip.name)) clipsToRemove.Add(clip.name);
		}
		
		foreach(string clip in clipsToRemove)
		{
			AnimationClip clipToRemove = hdActor.animation.GetClip(clip);
			if(clipToRemove != null) hdActor.animation.RemoveClip(clipToRemove);
		}
	}

    void OnRefresh()
    {
        // Runs the whole setup again, including a fresh random pick from validMessages and a new
        // rig spawn.
        this.onShow();
    }

	protected override void onHide()
	{
		// Iterating backward keeps RemoveAt from shifting entries that have not been visited yet.
		// Null entries are left in the list.
		for(int i = hdActors.Count - 1; i >= 0; i--)
		{
            if (hdActors[i] != null)
            {
				ObjectPositionManager.removeShadow(hdActors[i]);	
                PrefabSpawner.Destroy(hdActors[i]);
				hdActors.RemoveAt(i);
            }
        }

        PrefabSpawner.Destroy(camAndPosition);
        Time.timeScale = 1f;
	}
	
	public void onRefuseButtonPressed()
	{
        Facades<TrackingFacade>.Instance.LogCustomMetric("LeadAwayDecline");

        // Any message without its own case continues to the end-of-wave flow. Only
        // LEVEL_PREVIEW_FINISHED fades the music and returns to the building screen with hints on.
        LeadAwayMessage currentMessage = currentMessageType;
		
		// Choose options based on speciic message rather than message type
		switch(currentMessage)
		{
			// Default go on to end of wave
			default:
                Facades<FlowFacade>.Instance.FollowLink("EndOfWave");
				break;
            // Preview over, go back to menu
            case LeadAwayMessage.LEVEL_PREVIEW_FINISHED:
				Facades<AudioFacade>.Instance.fadeOutMusic(0.5f, null);
				ScreenManagerBuildingScreen.setForMenuLoad("Exit");
				ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
				Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");		
                break;
		}
	}

    void OnLocationChange(string[] param)
    {
        // Coming back from the question pop-up reactivates the rig and camera that
        // onAcceptButtonPressed hid before opening it.
        switch (param[0])
        {
            case "QuestionPopUp":

                if (camAndPosition != null)
                {
                    camAndPosition.SetActive(true);
                    heroCam.enabled = true;
                }

                break;
        }
    }
	
	public void onAcceptButtonPressed()
	{
        Facades<TrackingFacade>.Instance.LogCustomMetric("LeadAwayAccept");

        // If the store's product data is not available, every message except LEVEL_PREVIEW, HELP_1
        // and HINT_7 opens the unable-to-connect pop-up, with the 3D shot hidden so it does not
        // draw over it.
        if (!Facades<PurchaseFacade>.Instance.HasGotProductData && currentMessageType != LeadAwayMessage.LEVEL_PREVIEW
            && currentMessageType != LeadAwayMessage.HELP_1 && currentMessageType != LeadAwayMessage.HINT_7)
        {
            camAndPosition.SetActive(false);
            heroCam.enabled = false;

            ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP);

            Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
            return;
        }

		Facades<AudioFacade>.Instance.fadeOutMusic(0.5f, null);
		

		switch(currentMessageType)
		{
            case LeadAwayMessage.LEVEL_PREVIEW:

                string levelToLoad = "Spaceport";

                // The preview plays the next wave, clamped to valid indexes. Example: currentWave
                // 6 gives wave 7 when the wave array has more than 8 entries, and otherwise the
                // last index.
                int preveiwWave = Mathf.Clamp(currentWave + 1, 0, EnemyWaveManager.Instance.waves.Length - 1);

                Facades<GameFacade>.Instance.isLevelPreview = true;
                Facades<GameFacade>.Instance.setLevelName(levelToLoad);
                Facades<GameFacade>.Instance.setWaveNumber(preveiwWave);
                ScreenManagerBuildingScreen.setForLevelLoad("Level_" + levelToLoad);
				
                break;

            case LeadAwayMessage.GOOD_1:
            case LeadAwayMessage.GOOD_2:
				
				ScreenManagerUpgradeScreen.SetCurrentPage("WeaponPackOne");
				ScreenManagerBuildingScreen.setForMenuLoad("Upgrade");
				
                break;

            case LeadAwayMessage.GOOD_3:
            case LeadAwayMessage.GOOD_4:
				
				ScreenManagerUpgradeScreen.SetCurrentPage("ArmourPackOne");
				ScreenManagerBuildingScreen.setForMenuLoad("Upgrade");
				
                break;

            case LeadAwayMessage.HELP_1:
            case LeadAwayMessage.HELP_2:
            case LeadAwayMessage.HELP_3:
            case LeadAwayMessage.HELP_4:
			case LeadAwayMessage.LEVEL_PREVIEW_FINISHED:
				
				ScreenManagerUpgradeScreen.SetCurrentPage("LevelPackOne");
				ScreenManagerBuildingScreen.setForMenuLoad("Upgrade");
				
                break;

            case LeadAwayMessage.HINT_6:
            case LeadAwayMessage.HINT_7:

                ScreenManagerBuildingScreen.setForMenuLoad("Shop");

                break;

            default:
                // Offers the combo pack when none of the three first packs is owned. Otherwise it
                // picks the first missing pack in the order level, armour, weapon, and leaves the
                // page unchanged if all three are owned.
                if (!hasArmourPackOne && !hasWeaponPackOne && !hasLevelPackOne)
                {
                    ScreenManagerUpgradeScreen.SetCurrentPage("ComboPackOne");
                }
                else
                {
                    if(!hasLevelPackOne) ScreenManagerUpgradeScreen.SetCurrentPage("LevelPackOne");
                    else if (!hasArmourPackOne) ScreenManagerUpgradeScreen.SetCurrentPage("ArmourPackOne");
                    else if (!hasWeaponPackOne) ScreenManagerUpgradeScreen.SetCurrentPage("WeaponPackOne");
                }

                ScreenManagerBuildingScreen.setForMenuLoad("Upgrade");
                break;
        }

        // Every accept path that passes the store check ends here, on the building screen with
        // hints enabled.
        ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
        Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
	
	protected override void updateScreen()
	{
		// YOU_WIN has no active buttons, so any key press moves on to the end-of-wave flow.
		if (currentMessageType == LeadAwayMessage.YOU_WIN && Input.anyKey)
		{
            Facades<FlowFacade>.Instance.FollowLink("EndOfWave");
		}
	}
}
