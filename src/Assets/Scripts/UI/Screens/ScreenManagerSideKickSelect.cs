/*
 * Runs a sidekick-selection screen that renders a 3D carousel of ally models to a texture shown in
 * a GUI panel, and lets the player step through allies by swipe or input. onShow turns on the
 * scene object, camera and lights, sizes the shared render texture, finds the current ally's
 * index, fills the labels and buttons, and starts the ShowAllies coroutine to fill the five slots
 * over several frames. The swipe handlers shift models one slot along, spawn a single new model at
 * the end left empty, and store the newly centred ally as the player's current ally. updateScreen
 * advances the slot managers, polls input and rotates the camera tether from drags. onHide clears
 * the slots and turns the scene off again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrainGameCenter.UI;

public class ScreenManagerSideKickSelect : ScreenManagerBase {
	/// <summary>
	/// Static, so one texture is shared across screen instances and reused by later onShow calls;
	/// ClearInstance nulls it so the next onShow builds a fresh one.
	/// </summary>
	private static RenderTexture renderTexture;
	
	public GameObject shadowPrefab;
	public GameObject sidekickSelectPrefab;
	
	private GameObject cameraTetherObject;
	private GameObject sidekickSelectInstance;
	private Transform cameraTetherTransform;
	private Camera sidekickCamera;
	private Light[] lightSources;
	private ObjectPositionManager[] sidekickPositions;
	/// <summary>
	/// Slot order is fixed: index 2 is the centre slot holding currentSideKickIndex, and a swipe
	/// moves models between neighbouring indices.
	/// </summary>
	private static string[] positionNames = new string[]{"PositionZero", "PositionOne", "PositionTwo", "PositionThree", "PositionFour"};
	
	private GUIEd_Object sidekickNumberTextObj;
	private GUIEd_Object rankLabelObj;
	private GUIEd_Object armourLabelTextObj;
	private GUIEd_Object powerLabelTextObj;
	private GUIEd_Object speedLabelTextObj;
	private GUIEd_Object nameLabelTextObj;
	private ButtonManager playButton;
	private ButtonManager deleteButton;
	private ButtonManager deleteLockedButton;
	private ButtonManager inviteButton;
	private ButtonManager inviteLockedButton;
	
	private static string CLICK_INCENTIVE_INVITE = "SidekickSelectInviteButton";
	private static string CLICK_INCENTIVE_DELETE = "SidekickSelectDeleteButton";
	
	private int currentSideKickIndex;
	/// <summary>
	/// Smoothed camera-tether euler angles, moved a fraction toward the drag target each frame.
	/// </summary>
	private Vector3 lastDragAngle;
	
	private SelectAreaPlanarInputTracker planarTracker;
	private TopBarManager topBarManager;
	private RankIconManager rankIcon;
	private GUIObject renderPanelObj;
	public AudioAndVolume swipeAudio;
	
	private string[] allAllyNames;
	/// <summary>
	/// Ally name current when the screen was shown, compared on leaving to decide whether a save is
	/// needed.
	/// </summary>
	private string _sideKickOnScreenEntry;
	
	/// <summary>
	/// False until ShowAllies has filled every slot; the swipe handlers return early while it is
	/// false so slots are not shifted mid-spawn.
	/// </summary>
	private bool hasInitialisedPositions = false;
	
	public static void ClearInstance() {
		renderTexture = null;
	}
	
	/// <summary>
	/// Looks up the GUI elements and wraps the buttons, registers the swipe callbacks, then finds
	/// the camera and lights in the sidekick scene and disables them until the screen is shown.
	/// </summary>
	protected override void initialise() {
		armourLabelTextObj = _screen.GetGUIObject("ArmourLabel");
		powerLabelTextObj = _screen.GetGUIObject("PowerLabel");
		speedLabelTextObj = _screen.GetGUIObject("SpeedLabel");
		nameLabelTextObj = _screen.GetGUIObject("NameLabel");
		sidekickNumberTextObj = _screen.GetGUIObject("wingmanCount");
		rankLabelObj = _screen.GetGUIObject("RankLabel");
		renderPanelObj = _screen.GetGUIObject("renderPanel")._object;
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		rankIcon = new RankIconManager(_screen.GetGUIObject("backgroundPanel/rankShield"));
		deleteButton = new ButtonManager(_screen.GetGUIObject("DeleteButton"));
		inviteButton = new ButtonManager(_screen.GetGUIObject("inviteButton"));
		deleteLockedButton = new ButtonManager(_screen.GetGUIObject("DeleteLockedButton"));
		inviteLockedButton = new ButtonManager(_screen.GetGUIObject("inviteLockedButton"));
		playButton = new ButtonManager(_screen.GetGUIObject("selectButton"));
		
		planarTracker = new SelectAreaPlanarInputTracker();
		planarTracker.setOnLeftSwipeFunction(new SelectAreaPlanarInputTracker.SwipeDirectionReturnFunction(onLeftPressed));
		planarTracker.setOnRightSwipeFunction(new SelectAreaPlanarInputTracker.SwipeDirectionReturnFunction(onRightPressed));
		
		
		// The sidekick scene comes from the SidekickSelect singleton when no instance is held yet.
		if (sidekickSelectInstance == null) {
			sidekickSelectInstance = SidekickSelect.Instance.gameObject;
		}
		
		Transform cameraTetherTransform = sidekickSelectInstance.transform.Find("CameraTether");
		if (cameraTetherTransform != null) {
			cameraTetherObject = cameraTetherTransform.gameObject;
			sidekickCamera = cameraTetherTransform.Find("Camera").gameObject.GetComponent<Camera>();
			sidekickCamera.enabled = false;
		} else if (Debug.isDebugBuild) {
			Debug.LogWarning("ScreenManagerSideKickSelect: Unable to find CameraTether in sidekick select prefab.");	
		}
		
		lightSources = sidekickSelectInstance.GetComponentsInChildren<Light>();
		foreach (Light light in lightSources) {
			light.enabled = false;
		}
		
		base.initialise();
	}
	
	private void OnRefresh() {
		onShow();
	}
	
	/// <summary>
	/// Steps run in order: scene and camera on, render texture sized to the panel, slots resolved,
	/// current index found, then text and buttons, and only then the coroutine that spawns models.
	/// </summary>
	protected override void onShow() {
		if (sidekickSelectInstance == null) {
			sidekickSelectInstance = SidekickSelect.Instance.gameObject;
		}
		sidekickSelectInstance.SetActiveRecursively(true);
		
		// The camera may still be unresolved if initialise could not find the tether, so the
		// lookup is repeated here.
		if (sidekickCamera == null) {
			Transform cameraTetherTransform = sidekickSelectInstance.transform.Find("CameraTether");
			if (cameraTetherTransform != null) {
				cameraTetherObject = cameraTetherTransform.gameObject;
				sidekickCamera = cameraTetherTransform.Find("Camera").gameObject.GetComponent<Camera>();
				sidekickCamera.enabled = false;
			}
		}
		sidekickCamera.enabled = true;
		
		lightSources = sidekickSelectInstance.GetComponentsInChildren<Light>();
		foreach (Light light in lightSources) {
			light.enabled = true;
		}
		
		Rect renderRect = renderPanelObj.screenBounds;
		// An existing texture is released and recreated at the panel's current size rather than
		// replaced, keeping the single shared instance.
		if (renderTexture == null) {
			renderTexture = new RenderTexture((int)renderRect.width, (int)renderRect.height, 1);
		}
		else {
			renderTexture.Release();
			renderTexture.height = (int)renderRect.height;
			renderTexture.width = (int)renderRect.width;
			renderTexture.Create();
		}
		
		sidekickCamera.targetTexture = renderTexture;
		sidekickCamera.ResetAspect();
		
		// Adds a random number up to six digits to the texture name.
		renderTexture.name = "SidekickSelectRenderTexture" + Mathf.FloorToInt(Random.value * 1000000);
		changeGUIObjectTexture(renderPanelObj, renderTexture);
		
		topBarManager.updateCurrency();
		
		if (sidekickPositions == null) {
			sidekickPositions = new ObjectPositionManager[positionNames.Length];
		}
		for (int p = 0; p < positionNames.Length; ++p) {
			// A slot is rebuilt when missing or when its position transform compares equal to
			// null, as a destroyed Unity transform does.
			if (sidekickPositions[p] == null || sidekickPositions[p].position == null) {
				Transform posTrans = sidekickSelectInstance.transform.Find(positionNames[p]);
				sidekickPositions[p] = new ObjectPositionManager(posTrans, 0.3f);
			}
		}
		
		string currentAlly = Facades<PlayerDataFacade>.Instance.currentAllyName;
		allAllyNames = AllyManager.Instance.getAllAllyNames();
		// Defaults to the first ally if the stored current name is not in the list.
		currentSideKickIndex = 0;
		for (int a = 0; a < allAllyNames.Length; ++a) {
			if (allAllyNames[a] == currentAlly) {
				currentSideKickIndex = a;
				break;
			}
		}
		
		_sideKickOnScreenEntry = currentAlly;
		
		setTextFields();
		
		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
		
		// Cleared before the coroutine starts so swipes are ignored until all five slots are
		// filled again.
		hasInitialisedPositions = false;
		
		StartCoroutine("ShowAllies");
	}
	
	/// <summary>
	/// Fills the five slots centred on currentSideKickIndex, waiting a frame first and after each
	/// spawn so instantiation is spread over frames.
	/// </summary>
	IEnumerator ShowAllies() {
		yield return new WaitForEndOfFrame();
		
		// With five positions this is 2, the centre slot.
		int midPoint = Mathf.FloorToInt(positionNames.Length / 2f);
		
		for (int i = 0; i < 5; ++i) {
			// C# % keeps the sign, so negative results are wrapped once. Example with 7 allies and
			// index 0: slots 0 to 4 get allies 5, 6, 0, 1, 2.
			int allyIndex = (i - midPoint + currentSideKickIndex) % allAllyNames.Length;
			if (allyIndex < 0) { allyIndex += allAllyNames.Length; }
			AllyDefinition allyDef = AllyManager.Instance.GetAlly(allAllyNames[allyIndex]);
			
			// Skips a slot already holding an active model whose name begins with the wanted
			// ally's HD name, so a reshow keeps existing models.
			if (sidekickPositions[i].gameObjectHandled != null && sidekickPositions[i].gameObjectHandled.activeInHierarchy && sidekickPositions[i].gameObjectHandled.name.StartsWith(allyDef.hdAllyName)) {
				continue;	//Already have correct model in position!
			}
			
			// Each new model has its own shadow removed and replaced by a spawned shadow prefab
			// parented to it, tracking the waist bone and using the model root as height mark.
			GameObject newAlly = allyDef.InstantiateHDPrefab(sidekickPositions[i].position.position, sidekickPositions[i].position.rotation, true);
			ObjectPositionManager.removeShadow(newAlly);
			GameObject shadow = PrefabSpawner.Spawn(shadowPrefab, newAlly.transform.position, newAlly.transform.rotation);
			shadow.transform.parent = newAlly.transform;
			ShadowFollow shadowFollow = shadow.GetComponent<ShadowFollow>();
			shadowFollow.transformToFollow = newAlly.transform.Find("root/waist");
			shadowFollow.heightMarkTransform = newAlly.transform;
			sidekickPositions[i].manageNewGameObject(newAlly);
			
			yield return new WaitForEndOfFrame();
		}
		
		hasInitialisedPositions = true;
		
		yield return null;
	}
	
	/// <summary>
	/// All four buttons need invites enabled and demo mode off. Signed-in players get the invite
	/// button, and the delete button only for indices at or past the season-one count; signed-out
	/// players, and season-one indices, get the locked variants.
	/// </summary>
	private void setButtons(bool isSignedIn) {
		inviteButton.enableDisable(GameFacade.DO_ENABLE_INVITES && isSignedIn && !GameFacade.IS_DEMO_MODE);
		deleteButton.enableDisable(GameFacade.DO_ENABLE_INVITES && isSignedIn && currentSideKickIndex >= AllyManager.SEASON_ONE_ALLIES.Count && !GameFacade.IS_DEMO_MODE);
		deleteLockedButton.enableDisable(GameFacade.DO_ENABLE_INVITES && (isSignedIn == false || currentSideKickIndex < AllyManager.SEASON_ONE_ALLIES.Count) && !GameFacade.IS_DEMO_MODE);
		inviteLockedButton.enableDisable(GameFacade.DO_ENABLE_INVITES && isSignedIn == false && !GameFacade.IS_DEMO_MODE);
		ScreenManagerIncentivePopUp.RefreshDisplay();
	}
	
	/// <summary>
	/// Drops the model in slot 0, moves each slot's model down one index, advances the index with
	/// wraparound, saves the new choice, and spawns the ally two ahead into the last slot. Example
	/// with 7 allies: index 6 becomes 0 and ally 2 is spawned.
	/// </summary>
	public void onLeftPressed() {
		if (hasInitialisedPositions == false) { return; }
		if (swipeAudio != null && swipeAudio.soundEffect != null) {
			if (Facades<AudioFacade>.Instance == null) {
				if (Debug.isDebugBuild) { Debug.LogWarning("ScreenManagerSidekickSelect: Audio Facade was null. Connot play swipe sfx."); }
			} else {
				Facades<AudioFacade>.Instance.playSFX(swipeAudio, null);
			}
		}
		sidekickPositions[0].clear();
		for (int i = 0; i < sidekickPositions.Length - 1; ++i) {
			sidekickPositions[i].manageNewGameObject(sidekickPositions[i+1].removeObject());
		}
		currentSideKickIndex = (currentSideKickIndex + 1) % allAllyNames.Length;
		setTextFields();
		Facades<PlayerDataFacade>.Instance.currentAllyName = allAllyNames[currentSideKickIndex];
		
		int midPoint = Mathf.FloorToInt(positionNames.Length / 2f);
		AllyDefinition allyDef = AllyManager.Instance.GetAlly(allAllyNames[(currentSideKickIndex + midPoint) % allAllyNames.Length]);
		
		GameObject newAlly = allyDef.InstantiateHDPrefab(sidekickPositions[sidekickPositions.Length - 1].position.position, sidekickPositions[sidekickPositions.Length - 1].position.rotation, true);
		ObjectPositionManager.removeShadow(newAlly);
		GameObject shadow = PrefabSpawner.Spawn(shadowPrefab, newAlly.transform.position, newAlly.transform.rotation);
		shadow.transform.parent = newAlly.transform;
		ShadowFollow shadowFollow = shadow.GetComponent<ShadowFollow>();
		shadowFollow.transformToFollow = newAlly.transform.Find("root/waist");
		shadowFollow.heightMarkTransform = newAlly.transform;
		sidekickPositions[sidekickPositions.Length - 1].manageNewGameObject(newAlly);
	}
	
	/// <summary>
	/// Fills stats, name, count and rank for the ally at currentSideKickIndex, then refreshes the
	/// buttons since delete depends on that index.
	/// </summary>
	private void setTextFields() {
		AllyDefinition ally = AllyManager.Instance.GetAlly(allAllyNames[currentSideKickIndex]);
		int coreLevel = Facades<PlayerDataFacade>.Instance.coreLevel;
		int speed = ally.speed();
		int armour = Mathf.FloorToInt(ally.health());
		int power = ally.power();
		
		armourLabelTextObj.textid = armour.ToString();
		armourLabelTextObj.PollTextProperties();
		powerLabelTextObj.textid = power.ToString();
		powerLabelTextObj.PollTextProperties();
		speedLabelTextObj.textid = speed.ToString();
		speedLabelTextObj.PollTextProperties();
		
		bool hasSetLabel = false;
		// Allies listed in the season one or season two lists get a localised armour name; any
		// other ally shows its raw name.
		for (int a = AllyManager.SEASON_ONE_ALLIES.Count - 1; a >= 0; --a) {
			if (ally.allyName == AllyManager.SEASON_ONE_ALLIES[a]) {
				nameLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Armours/" + ally.getAllyArmourName());
				hasSetLabel = true;
				break;
			}
		}
		if (!hasSetLabel) {
			for (int a = AllyManager.SEASON_TWO_ALLIES.Count - 1; a >= 0; --a) {
				if (ally.allyName == AllyManager.SEASON_TWO_ALLIES[a]) {
					nameLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Armours/" + ally.getAllyArmourName());
					hasSetLabel = true;
					break;
				}
			}
		}
		if (!hasSetLabel) {
			nameLabelTextObj.textid = ally.allyName;
		}
		nameLabelTextObj.PollTextProperties();
		// Counts down from the total: with 7 allies, index 0 shows "[7/7]" and index 2 shows
		// "[5/7]".
		sidekickNumberTextObj.textid = "[" + (allAllyNames.Length-currentSideKickIndex)+"/"+allAllyNames.Length + "]";
		sidekickNumberTextObj.PollTextProperties();
		rankLabelObj.textid = Facades<LocalisationFacade>.Instance.GetString("Rank/" + Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(ally.allyLevel));
		rankLabelObj.PollTextProperties();
		rankIcon.displayRankIconForLevel(ally.allyLevel);
		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
	}
	
	/// <summary>
	/// A changed ally increments the teammatesTried statistic and routes through the save screen,
	/// which then continues to Play; an unchanged ally goes straight to Play.
	/// </summary>
	public void OnNavigateButtonRelease() {
		if (_sideKickOnScreenEntry != Facades<PlayerDataFacade>.Instance.currentAllyName) {
			Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "teammatesTried").modifyStat(1);
			ScreenManagerSavingScreen.PostSaveLink = "Play";
			Facades<FlowFacade>.Instance.FollowLink("SaveGame");
		} else {
			Facades<FlowFacade>.Instance.FollowLink("Play");
		}
	}
	
	/// <summary>
	/// Mirror of onLeftPressed: drops the last slot, moves each model up one index, steps the index
	/// back with wraparound, and spawns the ally two behind into slot 0. Example with 7 allies:
	/// index 0 becomes 6 and ally 4 is spawned.
	/// </summary>
	public void onRightPressed() {
		if (hasInitialisedPositions == false || isVisible == false) { return; }
		if (swipeAudio != null && swipeAudio.soundEffect != null) {
			if (Facades<AudioFacade>.Instance == null) {
				if (Debug.isDebugBuild) { Debug.LogWarning("ScreenManagerSidekickSelect: Audio Facade was null. Connot play swipe sfx."); }
			} else {
				Facades<AudioFacade>.Instance.playSFX(swipeAudio, null);
			}
		}
		sidekickPositions[sidekickPositions.Length - 1].clear();
		for (int i = sidekickPositions.Length - 1; i >= 1; --i) {
			sidekickPositions[i].manageNewGameObject(sidekickPositions[i-1].removeObject());
		}
		
		currentSideKickIndex = currentSideKickIndex - 1;
		if (currentSideKickIndex < 0) {
			currentSideKickIndex += allAllyNames.Length;
		}
		Facades<PlayerDataFacade>.Instance.currentAllyName = allAllyNames[currentSideKickIndex];
		
		int midPoint = Mathf.FloorToInt(positionNames.Length / 2f);
		int switchIn = currentSideKickIndex - midPoint;
		if (switchIn < 0) { switchIn += allAllyNames.Length; }
		
		setTextFields();
		
		AllyDefinition allyDef = AllyManager.Instance.GetAlly(allAllyNames[switchIn]);
		GameObject newAlly = allyDef.InstantiateHDPrefab(sidekickPositions[0].position.position, sidekickPositions[0].position.rotation, true);
		ObjectPositionManager.removeShadow(newAlly);
		GameObject shadow = PrefabSpawner.Spawn(shadowPrefab, newAlly.transform.position, newAlly.transform.rotation);
		shadow.transform.parent = newAlly.transform;
		ShadowFollow shadowFollow = shadow.GetComponent<ShadowFollow>();
		shadowFollow.transformToFollow = newAlly.transform.Find("root/waist");
		shadowFollow.heightMarkTransform = newAlly.transform;
		sidekickPositions[0].manageNewGameObject(newAlly);
	}
	
	/// <summary>
	/// Demo mode shows a coming-soon popup and signed-out players get nothing. Otherwise the
	/// incentive click is recorded, the ally deleted, and onHide then onShow rebuild the carousel
	/// from the new list; the index search in onShow falls back to 0 if the current name no longer
	/// appears.
	/// </summary>
	private void OnDeletePressed() {
		if (GameFacade.IS_DEMO_MODE) {
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			return;
		}
		if (!Facades<BrainUserAccountFacade>.Instance.isSignedIn) { return; }
		Facades<PlayerDataFacade>.Instance.clickedIncentive( CLICK_INCENTIVE_DELETE );
		topBarManager.updateCurrency();
		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
		AllyManager.Instance.deleteAlly(allAllyNames[currentSideKickIndex]);
		
		onHide();
		onShow();
	}
	
	/// <summary>
	/// Same demo and sign-in gates as delete, then records the incentive click and opens the
	/// sidekick request popup.
	/// </summary>
	private void OnInvitePressed() {
		if (GameFacade.IS_DEMO_MODE) {
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			return;
		}
		if (!Facades<BrainUserAccountFacade>.Instance.isSignedIn) { return; }
		Facades<PlayerDataFacade>.Instance.clickedIncentive( CLICK_INCENTIVE_INVITE );
		topBarManager.updateCurrency();
		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.SIDEKICK_REQUEST);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
	}
	
	protected override void onHide() {
		// Returns without action unless the screen is initialised and visible.
		if (!isInitialised || !isVisible) { return; }
		
		// Stops a still-running spawn so it does not place models into slots about to be cleared.
		if (!hasInitialisedPositions) {
			StopCoroutine("ShowAllies");
		}
		
		if (sidekickSelectInstance != null) {
			for (int i = 0; i < sidekickPositions.Length; ++i) {
				sidekickPositions[i].clear();
			}
			
			sidekickSelectInstance.SetActiveRecursively(false);
			
			lightSources = sidekickSelectInstance.GetComponentsInChildren<Light>();
			foreach (Light light in lightSources) {
				light.enabled = false;
			}
		}
		
		if (planarTracker != null) {
			planarTracker.stopTracking();
		}
		
		// In low-memory mode the shared texture is destroyed, so the next onShow allocates a new
		// one.
		if (GameFacade.IS_LOW_MEMORY_MODE && renderTexture != null) {
			Destroy(renderTexture);
			renderTexture = null;
		}
		
		if (sidekickCamera != null) {
			sidekickCamera.enabled = false;
		}
	}
	
	/// <summary>
	/// Runs each frame: advances every slot manager, handles left and right input through the swipe
	/// handlers, then turns the camera tether from the drag tracker.
	/// </summary>
	protected override void updateScreen() {
		foreach (ObjectPositionManager posMan in sidekickPositions) {
			posMan.update();
		}
		
		if (Facades<UserInputFacade>.Instance != null) {
			if (Facades<UserInputFacade>.Instance.leftPressed) {
				onLeftPressed();
			}
			
			if (Facades<UserInputFacade>.Instance.rightPressed) {
				onRightPressed();
			}
		}
		
		// Releasing the 4 and 2 keys in the same frame shows the buttons as if the player were
		// signed in.
		if (Input.GetKeyUp(KeyCode.Alpha4) && Input.GetKeyUp(KeyCode.Alpha2)) {
			setButtons(true);
		}
		
		if (cameraTetherObject != null) {
			Vector2 camTetherRotation;
			// Tracks drags inside a central area starting 20% in from the left and top, 60% of
			// screen width and 70% of height; on 1920x1080 that is x 384, y 216, 1152 by 756.
			camTetherRotation = planarTracker.update( new Rect(Screen.width*0.2f, Screen.height*0.2f, Screen.width*0.6f, Screen.height*0.7f) );
			// Drag y becomes pitch and negated x becomes yaw, both scaled by 10, and the angle
			// moves 10% of the way there each frame to smooth the rotation.
			lastDragAngle = Vector3.Slerp(lastDragAngle, new Vector3(camTetherRotation.y*10, -camTetherRotation.x*10, 0), 0.1f);
			cameraTetherObject.transform.localEulerAngles = lastDragAngle;
		}
	}
}
