/*
 * Runs a loading screen that moves play between the menus and a level. On show, it either signs
 * the user in or shows a random localised hint, then clears the previous scene's resource groups,
 * caches and static instances. It then unloads unused assets and signals the scene loader to load
 * the target scene. When OnLevelLoaded runs, the menu path loads the menu resource groups, and the
 * level path first preloads player, ally, weapon and GUI prefabs plus the enemy wave cache, then
 * loads the game screen groups. The static sceneToLoad, set by setForLevelLoad or setForMenuLoad,
 * picks the branch at every step: "Loading" and "LoadingIPod" mean a return to a menu, and any
 * other name is a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenManagerBuildingScreen : ScreenManagerBase {
	
	/// <summary>
	/// Gets levelName and the "OnSignal" signal in OnEmptyLoadedFour, and its loadingSpinner is
	/// animated by updateScreen.
	/// </summary>
	public SceneLoader sceneLoader;
	

	/// <summary>
	/// Hint numbers eligible for the current showing, rebuilt on each show that has hints enabled.
	/// </summary>
	private List<int> validHints = new List<int>();

	
	/// <summary>
	/// Static, so setForLevelLoad and setForMenuLoad can set these without an instance; they keep
	/// their values across showings until set again.
	/// </summary>
	private static string sceneToLoad;
	private static string menuToNavigateTo;
	
	private GUIEd_Object continueButton;
	private GUIEd_Object continueButtonDisabled;
	private GUIEd_Object continueButtonLabel;
	private GUIEd_Object continueButtonDisabledLabel;
	
	private GUIEd_Object hintBoxGreen;
	private GUIEd_Object hintBoxBlack;
	private GUIEd_Object hintLabel;
	

	private int frameIndex;
	/// <summary>
	/// Frame count of the spinner's texture pack, used as the modulus when updateScreen advances
	/// the frame.
	/// </summary>
	private int numFrames;
	private float delta = 0.04f;
	private float spinnerTimestep = 0.15f;
	private float timeStep = 0.25f;
	
	/// <summary>
	/// True from OnLevelLoaded until OnLevelLoadedFour, the span in which updateScreen drives the
	/// spinner itself.
	/// </summary>
	private bool doTakeOverSpinner = false;
	
	/// <summary>
	/// Read on show and on completion, and reset to false in OnLevelLoadedFour, so hints appear for
	/// one load each time it is set.
	/// </summary>
	public static bool DO_SHOW_HINTS = false;
	
	
	private GUIEd_Object _loaderAnim;

	/// <summary>
	/// Stored by delayUnloadAssets and invoked after its two end-of-frame waits.
	/// </summary>
	private DeepThoughtBehaviour.ReturnFunction onDelayComplete;

	//-------------------------------------------------------------------------
	protected override void initialise()
	{
		if( sceneLoader != null && sceneLoader.loadingSpinner != null && sceneLoader.loadingSpinner.texturePack != null ) {
			timeStep = spinnerTimestep;
			// The number of names in the texture pack sets the cycle length; for example, 8 names
			// make the frame index run 0 to 7.
			numFrames = sceneLoader.loadingSpinner.texturePack.GetNames().Length;
			frameIndex = 0;
		}
		
		// The GUI objects are looked up once here and reused on every show; names with a slash
		// address the Label child of each button.
		hintLabel = _screen.GetGUIObject( "NumberLabel" );
		hintBoxBlack = _screen.GetGUIObject( "panelBlack" );
		hintBoxGreen = _screen.GetGUIObject( "panelGreen" );
		continueButton = _screen.GetGUIObject( "ContinueButton" );
		continueButtonDisabled = _screen.GetGUIObject( "ContinueButtonDisabled" );
		continueButtonLabel = _screen.GetGUIObject( "ContinueButton/Label" );
		continueButtonDisabledLabel = _screen.GetGUIObject( "ContinueButtonDisabled/Label" );
		
		base.initialise();
	}

	//-------------------------------------------------------------------------
	protected override void onShow()
	{
		// Keeps updateScreen from stepping the spinner until the new level reports loaded.
		doTakeOverSpinner = false;
		
		string previousLocation = Facades<FlowFacade>.Instance.PreviousLocation;
		
		continueButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Pause/Continue");
		continueButtonDisabledLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Pause/Continue");
		// The live Continue button starts hidden, and the disabled one shows only when hints are
		// on; OnLevelLoadedFour swaps them.
		continueButton.isActive = false;
		continueButtonDisabled.isActive = DO_SHOW_HINTS;
		continueButton.PollImageProperties();
		hintBoxBlack.isActive = DO_SHOW_HINTS;
		hintBoxGreen.isActive = DO_SHOW_HINTS;
		
		if( DO_SHOW_HINTS == false)
		{
			hintLabel.textid = " ";
			// With hints off, the label is blanked and a user sign-in starts instead.
			Facades<BrainUserAccountFacade>.Instance.SignIn( NotifySignInSuccess, NotifySignInFail );
		}
		else
		{				
			validHints.Clear();
			// These ten hints are always eligible; 13 to 16 are added only in the web player or
			// the editor.
			validHints.AddRange(new int[]{2,6,7,8,9,10,11,12,17,18});
			if(Application.isWebPlayer || Application.isEditor)
			{
				validHints.AddRange(new int[]{13,14,15,16});
			}
			
			// With upgrades enabled, hint 1 is added when none of the three categories is found,
			// hint 3 when "levelPackOne" is missing, and hints 4 and 5 when weapon category 2 is
			// missing.
			if(GameFacade.DO_ENABLE_UPGRADES)
			{
				bool levelPackOne = false;
				foreach(string category in Facades<PlayerDataFacade>.Instance.getLevelCategories(true))
				{
					if(category == "levelPackOne")
					{
						levelPackOne = true;
						break;
					}
				}
				bool parafferlium = false;
				foreach(string category in Facades<PlayerDataFacade>.Instance.getWeaponCategories(true))
				{
					if(category == Weapon.WEAPON_CATEGORY_STRINGS[2])
					{
						parafferlium = true;
						break;
					}
				}
				bool meditizedFigno = false;
				foreach(string category in Facades<PlayerDataFacade>.Instance.getArmourCategories(true))
				{
					if(category == Armour.ARMOUR_CATEGORY_STRINGS[2])
					{
						meditizedFigno = true;
						break;
					}
				}
				
				if(!(levelPackOne || parafferlium || meditizedFigno ))
				{
					validHints.Add (1);
				}
				
				if(!levelPackOne)
				{
					validHints.Add (3);
				}
				
				if(!parafferlium)
				{
					validHints.AddRange(new int[]{4,5});
				}
			}
			
			string hintString = " ";
			// Random.Range with ints excludes its upper bound, so the index falls in 0 to Count-1;
			// the list always holds at least the ten base hints here.
			switch(validHints[Random.Range(0,validHints.Count)])
			{
				case 1:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint1");
					break;
				case 2:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint2");
					break;
				case 3:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint3");
						// Replaces the tokens [LEVEL2], [LEVEL3] and [LEVEL4] with the localised
						// names of level settings 2, 3 and 4.
						for(int levelInc = 2; levelInc < 5; ++levelInc )
						{
							LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelInc);
							hintString = hintString.Replace(string.Format("[LEVEL{0}]", levelInc.ToString() ), Facades<LocalisationFacade>.Instance.GetString( string.Format("Level/{0}", levelSetting.levelName) ));
						}
					break;
				case 4:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint4");
						hintString = hintString.Replace("[X]", Facades<WeaponFacade>.Instance.getNumWeaponsInCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]).ToString() );
					break;
				case 5:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint5");
						int parafferliumWeaponNum = Facades<WeaponFacade>.Instance.getNumWeaponsInCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
						// Hint5 carries two [X] tokens: the first becomes the weapon count through
						// IndexOf and Substring, and the rest become 300; for example, "Own [X] of
						// [X]" with 6 weapons gives "Own 6 of 300".
						int idx = hintString.IndexOf("[X]");
						hintString = hintString.Substring(0, idx) + parafferliumWeaponNum.ToString() + hintString.Substring(idx+3, (hintString.Length)-(idx+3));
						hintString = hintString.Replace("[X]", 300.ToString() );
					break;
				
				
				case 6:		hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint6");
					break;
				case 7:		hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint7");
					break;
				case 8:		hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint8");
					break;
				case 9:		hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint9");
					break;
				case 10:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint10");
					break;
				case 11:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint11");
					break;
				case 12:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint12");
					break;
				case 13:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint13");
					break;
				case 14:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint14");
					break;
				case 15:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint15");
					break;
				case 16:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint16");
					break;
				case 17:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint17");
					break;
				case 18:	hintString = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint18");
					break;
					
			}
			hintLabel.textid = hintString;
		}
				
		// Refreshes the label on both branches so the new text or the blank is drawn.
		hintLabel.PollTextProperties();
		
		// The unload and load chain starts only when a target scene was set; a null or empty name
		// leaves the screen idle.
		if(sceneToLoad != null && sceneToLoad.Length > 0)
		{
			OnEmptyLoaded();
		}
	}

	//-------------------------------------------------------------------------
	protected override void onHide() {}

	//-------------------------------------------------------------------------
	private void OnEmptyLoaded()
	{	
		// A return to a menu drops the game groups, and a level load drops the menu groups;
		// PrefabSpawner then empties its cache and calls OnEmptyLoadedThree.
		if( sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod" ) {
			DeepThoughtBehaviour.Instance.clearResourceGroup( "GameScreens" );
			DeepThoughtBehaviour.Instance.clearResourceGroup( "TutorialScreen" );
		} else {
			DeepThoughtBehaviour.Instance.clearResourceGroup( "MenuScreens" );
			DeepThoughtBehaviour.Instance.clearResourceGroup( "WebScreens" );
		}
		
		PrefabSpawner.EmptyCache( OnEmptyLoadedThree );
	}

	//-------------------------------------------------------------------------
	private void OnEmptyLoadedThree()
	{	
		// Drops the prefab cache, static instances and prefab references held for the scene being
		// left.
		PrefabSpawner.DestroyCache();
		GUISounds.ClearInstance();
		
		CameraFollowScript.ClearInstance();
		
		Escallator.ClearInstances();
		IceRink.ResetAllIceRinks();
		IceRink.ClearInstances();
		Goal.ClearInstances();
		PickupManager.ClearInstance();
		ScreenManagerSideKickSelect.ClearInstance();
		
		Facades<ArmourFacade>.Instance.clearPrefabs();
		Facades<WeaponFacade>.Instance.clearPrefabs();
		
		AllyManager.Instance.clearPrefabs();
		Facades<GameFacade>.Instance.clearReferences();
		
		
		// On the menu path, the EnemyWaveManager and PlayerController components are destroyed and
		// the enemy prefab clear chains into startDelayUnloadAssets. On the level path, the menu
		// managers' game objects are destroyed and unloading starts at once.
		if( sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod" ) {
			
			if( EnemyWaveManager.Instance != null )
				Destroy (EnemyWaveManager.Instance);
			
			if( PlayerController.Instance != null )
				Destroy (PlayerController.Instance);
			
			StartCoroutine( EnemyManager.Instance.clearPrefabs(startDelayUnloadAssets) );
		} else {
			
			if( ArmourViewManager.Instance != null ) {
				Destroy (ArmourViewManager.Instance.gameObject);
			}
			
			if( TestFireManager.Instance != null ) {
				Destroy (TestFireManager.Instance.gameObject);
			}
			
			if( SidekickSelect.Instance != null ) {
				Destroy (SidekickSelect.Instance.gameObject);
			}
			
			if( GameMenu.Instance != null ) {
				Destroy (GameMenu.Instance.gameObject);
			}
			
			startDelayUnloadAssets();
		}
	}

	//-------------------------------------------------------------------------
	private void startDelayUnloadAssets()
	{
		StartCoroutine( delayUnloadAssets( OnEmptyLoadedFour ) );
	}

	//-------------------------------------------------------------------------
	private IEnumerator delayUnloadAssets( DeepThoughtBehaviour.ReturnFunction onComplete )
	{
		onDelayComplete = onComplete;
		// Unity defers Destroy to the end of the frame, so two end-of-frame waits let the
		// destroyed objects go before UnloadUnusedAssets runs.
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		Resources.UnloadUnusedAssets();
		
		if( onDelayComplete != null )
		{
			onDelayComplete();
		}
	}

	//-------------------------------------------------------------------------
	private void OnEmptyLoadedFour()
	{
		// Arriving from "IntroMenu", the chain stops here and no scene load is signalled.
		if(Facades<FlowFacade>.Instance.PreviousLocation == "IntroMenu" )
		{
			return;
		}
		
		// levelName is set before a one-receiver SignalSender calls "OnSignal" on the scene
		// loader's game object after a 0.1 second delay.
		sceneLoader.levelName = sceneToLoad;
		SignalSender signalObject = new SignalSender();
		signalObject.receivers = new ReceiverItem[1];
		signalObject.receivers[0] = new ReceiverItem();
		signalObject.receivers[0].action = "OnSignal";
		signalObject.receivers[0].receiver = sceneLoader.gameObject;
		signalObject.receivers[0].delay = 0.1f;	
		signalObject.SendSignals(this);	
	}

	//-------------------------------------------------------------------------
	private void OnLevelLoaded()
	{
		doTakeOverSpinner = true;
		
		// A return to a menu skips the player and ally preload and goes straight to loading
		// resource groups.
		if( sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod" ) {
			OnLevelLoadedThree();
		} else {
			StartCoroutine( loadPlayerAndAlly(OnLevelLoadedTwo) );
		}
	}

	//-------------------------------------------------------------------------
	private void OnLevelLoadedTwo()
	{		
		Facades<PlayerDataFacade>.Instance.getPlayer(EnemyWaveManager.Instance.playerStart);
		Facades<PlayerDataFacade>.Instance.spawnPlayerAlly();
		// Wave numbers count from 1 and the index from 0, so wave 1 becomes index 0. The wave
		// cache is then prepopulated before OnLevelLoadedThree runs.
		EnemyWaveManager.Instance.currentWaveIdx = Facades<GameFacade>.Instance.currentWaveNumber-1;
		EnemyWaveManager.Instance.initialise();
		StartCoroutine( EnemyWaveManager.Instance.prePopulateCache(OnLevelLoadedThree) );
	}

	//-------------------------------------------------------------------------
	private void OnLevelLoadedThree()
	{		
		// The menu path loads MenuScreens and then WebScreens through PartA. The level path loads
		// GameScreens and then, through PartB, TutorialScreen only for a player who has not done
		// the tutorial.
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
		if( sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod" ) {
			DeepThoughtBehaviour.Instance.loadResourceGroup( "MenuScreens", OnLevelLoadedThreePartA );
		} else {
			DeepThoughtBehaviour.Instance.loadResourceGroup( "GameScreens", OnLevelLoadedThreePartB );
		}
	}

	//-------------------------------------------------------------------------
	private void OnLevelLoadedThreePartA()
	{
		DeepThoughtBehaviour.Instance.loadResourceGroup( "WebScreens", OnLevelLoadedFour );
	}

	//-------------------------------------------------------------------------
	private void OnLevelLoadedThreePartB()
	{
		if( !Facades<PlayerDataFacade>.Instance.hasDoneTutorial ) {
			DeepThoughtBehaviour.Instance.loadResourceGroup( "TutorialScreen", OnLevelLoadedFour );
		} else {
			OnLevelLoadedFour();
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnLevelLoadedFour()
	{
		doTakeOverSpinner = false;
		
		// Hides the scene loader's spinner once updateScreen stops driving it.
		if( sceneLoader.loadingSpinner != null && sceneLoader.loadingSpinner._object.active == true ) {
			sceneLoader.loadingSpinner._object.active = false;
		}
		
		// Without hints, navigation happens at once; with hints, the live Continue button replaces
		// the disabled one and the player continues by hand.
		if( DO_SHOW_HINTS == false )
		{
			OnCompleteButtonPressed();
		}
		else
		{
			continueButton.isActive = true;
			continueButtonDisabled.isActive = false;
			
			ExternalMessageHandler.HideSpinner();
		}
		DO_SHOW_HINTS = false;
	}

	//-------------------------------------------------------------------------
	protected override void updateScreen()
	{
		// Return acts as Continue, but only once the live button is active.
		if( continueButton.isActive && Input.GetKeyUp(KeyCode.Return))
		{
			OnCompleteButtonPressed();
		}
		
		if( doTakeOverSpinner && sceneLoader.loadingSpinner != null && sceneLoader.loadingSpinner.texturePack != null ) {
			if( sceneLoader.loadingSpinner._object.active == false ) {
				sceneLoader.loadingSpinner._object.active = true;
			}
			// Advances one frame per updateScreen call, wrapping through the modulus; with 8
			// frames, index 7 becomes 0.
			int index = ((int) (sceneLoader.loadingSpinner.texturePackIndex + 1)) % numFrames;
			sceneLoader.loadingSpinner.texturePackIndex = index;
			sceneLoader.loadingSpinner.PollImageProperties();
			sceneLoader.loadingSpinner._object.Refresh(true);
		}
	}

	//-------------------------------------------------------------------------
	private void OnCompleteButtonPressed()
	{
		// The same scene-name test as the loading steps decides between menu navigation and level
		// start.
		if( sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod" ) {
			navigateToMenuScreen();
		} else {
			navigateToLevel();
		}
	}

	//-------------------------------------------------------------------------
	public static void setForLevelLoad( string levelToLoad )
	{
		sceneToLoad = levelToLoad;
	}

	//-------------------------------------------------------------------------
	public static void setForMenuLoad( string menuScreenToReturnTo )
	{
		// Low-memory mode uses "LoadingIPod"; the menu name is kept for navigateToMenuScreen.
		if( GameFacade.IS_LOW_MEMORY_MODE ) {
			sceneToLoad = "LoadingIPod";
		} else {
			sceneToLoad = "Loading";
		}
		
		menuToNavigateTo = menuScreenToReturnTo;
	}

	//-------------------------------------------------------------------------
	private void navigateToMenuScreen()
	{
		// Hide the splash screen.
		GUITexture[] textureArr = GameObject.FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		// Destroys the first GUITexture object whose name starts with "SplashScreen", then stops
		// searching.
		foreach(GUITexture guiTex in textureArr)
		{
			if(guiTex.gameObject.name.StartsWith("SplashScreen"))
			{
				GameObject.Destroy(guiTex.gameObject);
				break;
			}
		}
		
		Facades<FlowFacade>.Instance.FollowLink( menuToNavigateTo );
	}

	//-------------------------------------------------------------------------
	private void navigateToLevel()
	{
		// Flags the HUD to move in, activates the fade dock and fades out before the level starts.
		ScreenManagerHUD.DO_MOVE_HUD_IN = true;
		fadeInScreenDock.active = true;
		ScreenManagerFadeIn.Instance.fadeOut();
		Facades<GameFacade>.Instance.startLevel();
	}
	
	//-------------------------------------------------------------------------
	public IEnumerator loadPlayerAndAlly( DeepThoughtBehaviour.ReturnFunction onComplete )
	{
		// Load Player assets.
		IEnumerator e = null;
		// Each prepopulate enumerator is stepped by hand and its yields are passed on, so the
		// whole preload runs inside this one coroutine, with end-of-frame waits between asset
		// groups.
		ArmourDefinition armourDef = Facades<ArmourFacade>.Instance.GetArmour( Facades<PlayerDataFacade>.Instance.currentArmour );
		armourDef.getPrefab();
		e = armourDef.prepopulatePrefab();
		while( e.MoveNext() ) yield return e.Current;
		yield return new WaitForEndOfFrame();
		
		List<string> alliesToLoad = new List<string>();
		
		// Low-memory mode loads only the current ally; otherwise it loads the season one allies,
		// plus the season two allies when they are enabled.
		if( GameFacade.IS_LOW_MEMORY_MODE ) {
			alliesToLoad.Add( Facades<PlayerDataFacade>.Instance.currentAllyName );
		} else {
			alliesToLoad.AddRange(AllyManager.SEASON_ONE_ALLIES);
			
			if(GameFacade.DO_ENABLE_SEASON_TWO_ALLIES)
			{
				alliesToLoad.AddRange(AllyManager.SEASON_TWO_ALLIES);
			}
		}
		
		// Load Ally assets.
		foreach( string namedAlly in alliesToLoad ) {
			AllyDefinition allyDef = AllyManager.Instance.GetAlly(namedAlly);
			allyDef.getPrefab();
			e = allyDef.prepopulatePrefab();
			while( e.MoveNext() ) yield return e.Current;
			// Projectiles are prepared from each ally's weapon, just as they are for the two
			// player weapons below.
			e = RangedAttack.prepopulateProjectiles( allyDef.weapon, 1.0f, allyDef.weapon.rateOfFire );
			while( e.MoveNext() ) yield return e.Current;
		}
		
		// Load Weapon One assets.
		WeaponDefinition weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponOne);
		weaponDef.getPrefab();
		e = weaponDef.prepopulatePrefab();
		while( e.MoveNext() ) yield return e.Current;
		e = RangedAttack.prepopulateProjectiles( weaponDef.rangedAttack, 1.0f, weaponDef.rangedAttack.rateOfFire );
		while( e.MoveNext() ) yield return e.Current;
		yield return new WaitForEndOfFrame();
		
		// Load Weapon Two assets.	
		weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponTwo);
		weaponDef.getPrefab();
		e = weaponDef.prepopulatePrefab();
		while( e.MoveNext() ) yield return e.Current;
		e = RangedAttack.prepopulateProjectiles( weaponDef.rangedAttack, 1.0f, weaponDef.rangedAttack.rateOfFire);
		while( e.MoveNext() ) yield return e.Current;
		yield return new WaitForEndOfFrame();
		
		// Load GUI elements.
		e = PrefabSpawner.PrePopulateCache( ResourceLoader.Instance.heroIndicator, 5 );
		while( e.MoveNext() ) yield return e.Current;
		e = PrefabSpawner.PrePopulateCache( ResourceLoader.Instance.hitFxPrefab, 10 );
		while( e.MoveNext() ) yield return e.Current;
		e = PrefabSpawner.PrePopulateCache( "Shadow", 13 );
		while( e.MoveNext() ) yield return e.Current;
		e = PrefabSpawner.PrePopulateCache( "ShadowBrain", 13 );
		while( e.MoveNext() ) yield return e.Current;
		
		// The callback runs only after every preload above has finished.
		if( onComplete != null ) {
			onComplete();
		}
	}
}
