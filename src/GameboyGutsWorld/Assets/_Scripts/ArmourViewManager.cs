/*
 * Builds and scrolls a shop display: a row of HD armour models and two rows of weapon models, each
 * placed at a designer-set anchor transform and held by an ObjectPositionManager. refreshArmours
 * reads the armour and weapon name lists and the player's saved picks, then the ShowShop coroutine
 * fills the slots one per frame and releases prefabs for weapons shown nowhere. The move methods
 * and Update do nothing until that pass has finished. Selections are 1-based indices into the
 * display lists; the middle slot shows the selection and the other slots show its neighbours,
 * wrapping around the list. A move slides the existing models along one slot, clears the model
 * that drops off the end and spawns only the newly exposed end slot.
 */
using UnityEngine;
using System.Collections;

public class ArmourViewManager : MonoBehaviour {

	//Smallest unit making up the Shop View
	private const float ROW_HEIGHT_GAP = 5f;
	
	private const float TRANSITION_TIME = .3F;
	private static ArmourViewManager _instance;
	/// <summary>
	/// Finds the scene's instance on first access and calls init on it; if none exists it returns
	/// null and logs only in debug builds.
	/// </summary>
	public static ArmourViewManager Instance {
		get{
			if(_instance == null){   
				_instance = FindObjectOfType(typeof (ArmourViewManager)) as ArmourViewManager;
				if(_instance != null){
					_instance.init();
				} else {
					if (Debug.isDebugBuild) {
						Debug.Log("Unable to find ArmourViewManager.");
					}
				}
			}
			return _instance;      
		}
	}
	public GameObject cameraTetherObject;
	public GameObject shadowPrefab;
	/// <summary>
	/// Anchor transforms, one per carousel slot; the manager arrays built in init and
	/// initialiseArmours take their lengths from these.
	/// </summary>
	public Transform[] armourPositions;
	public Transform[] weaponOnePositions;
	public Transform[] weaponTwoPositions;
	private ObjectPositionManager[] armours;
	private ObjectPositionManager[] weaponOnes;
	private ObjectPositionManager[] weaponTwos;
	
	/// <summary>
	/// One 1-based index into displayWeaponList per weapon slot; slot 0 drives the weaponOnes row
	/// and slot 1 drives the weaponTwos row, while slot 2 is tracked with no row of its own.
	/// </summary>
	private int[] currentWeaponSlotsWeaponIdxs;
	/// <summary>
	/// Row from 0 to 3 last applied by setDisplayRow; it turns a requested row into a height
	/// difference.
	/// </summary>
	private int currentDisplayRow;
	private int currentArmourIndex; //Current Index Of Armour The Player Wishes To Display In-Apps Are Avalible (Observer)
	private int currentWeaponSlotIndex; //Current Index of Weapon Slot The Curent Player Is Editing (Observer)
	private float currentTranstionTime; //how far into the transition we are
	
	/// <summary>
	/// False while a ShowShop pass runs; the move methods and Update return early until it is set.
	/// </summary>
	private bool hasInitialisedShop;
	private bool hasDoneInit;

	/// <summary>
	/// Keeps initialiseArmours from starting a second ShowShop coroutine while one is still
	/// running.
	/// </summary>
	private bool isShopBeingGenerated;
	private bool doTransitionLeft;
	private bool doTransitionRight;
	
	//names of the armour that is being used in this build (With and without the nonAvalible "nonAvalibleArmour" tag)
	private string[] allArmours;
	private string[] allWeaponNames;
	private string[] displayArmourList;
	/// <summary>
	/// Filled from getArmourNames(true); the availability properties search these subsets for the
	/// current selection.
	/// </summary>
	private string[] validArmours;
	private string[] validWeaponNames;
	private string[] displayWeaponList;

	// Use this for initialization
	void Start () {
		// Takes over the singleton even if Instance already found this object; hasDoneInit keeps
		// init from running twice.
		_instance = this;
		if(!hasDoneInit){
			init();
		}
		Light[] childLights = gameObject.GetComponentsInChildren<Light>();
		foreach(Light childLight in childLights){
			childLight.enabled = false;
		}
	}
	
	public void init(){
		armours = new ObjectPositionManager[armourPositions.Length];
		weaponOnes = new ObjectPositionManager[weaponOnePositions.Length];
		weaponTwos = new ObjectPositionManager[weaponTwoPositions.Length];
		hasDoneInit = true;
	}
	
	public void refreshArmours(){
		initialiseArmours();
	}
	
	private void initialiseArmours(){
		//Set Up Displayables Arrays
		allArmours = Facades<ArmourFacade>.Instance.getArmourNames(false);
		validArmours = Facades<ArmourFacade>.Instance.getArmourNames(true);
		displayArmourList = allArmours;
		
		allWeaponNames = Facades<WeaponFacade>.Instance.getWeaponNames(false);
		validWeaponNames = Facades<WeaponFacade>.Instance.getWeaponNames(true);
		displayWeaponList = allWeaponNames;
		
		//Set Armour Index Based On current Definition
		string curArmour = Facades<PlayerDataFacade>.Instance.currentArmour;
		// The index stays at 1 when the equipped armour is not listed, and with duplicate names
		// the last match wins. Example: a match at array index 4 gives currentArmourIndex 5.
		currentArmourIndex = 1;
		for(int i = 0; i < displayArmourList.Length; i++){
			if(curArmour == displayArmourList[i]){
				currentArmourIndex = i+1;
			}
		}
		
		//Weapon Wheels
		currentWeaponSlotsWeaponIdxs = new int[]{1, 1, 1};
		currentWeaponSlotIndex = 0;
		for(int i = 0; i < 3; i++){
			string curWeapon = Facades<PlayerDataFacade>.Instance.getWeapon(i);
			for(int j = 0; j < displayWeaponList.Length; j++){
				if(curWeapon == displayWeaponList[j]){
					currentWeaponSlotsWeaponIdxs[i] = j+1;
				}
			}
		}
		
		// These arrays are created here only when init has not run yet.
		if(armours == null){
			armours = new ObjectPositionManager[armourPositions.Length];
		}
		if(weaponOnes == null){
			weaponOnes = new ObjectPositionManager[weaponOnePositions.Length];
		}
		if(weaponTwos == null){
			weaponTwos = new ObjectPositionManager[weaponTwoPositions.Length];
		}
		//Initialise Armour Models
		int maxLength = Mathf.Max(armourPositions.Length, Mathf.Max(weaponOnePositions.Length, weaponTwoPositions.Length));
		for(int i = 0; i < maxLength; i++){
			if(i < armourPositions.Length){
				// A new manager starts empty and ShowShop fills it; an existing one keeps its
				// model and has the player's current primary weapon attached to it again.
				if(armours[i] == null){
					armours[i] = new ObjectPositionManager(armourPositions[i], 0.5f);
				} else {
					armours[i].setWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponOne);
				}
			}
			if(i < weaponOnePositions.Length){
				if(weaponOnes[i] == null){
					weaponOnes[i] = new ObjectPositionManager(weaponOnePositions[i], 0.5f);
				}
			}
			if(i < weaponTwoPositions.Length){
				if(weaponTwos[i] == null){
					weaponTwos[i] = new ObjectPositionManager(weaponTwoPositions[i], 0.5f);
				}
			}
		}
		// Input stays blocked until a ShowShop pass completes. If a pass is already running, no
		// second one starts; that pass sets the flag when it ends, and the slots it has not
		// reached yet read the new indices.
		hasInitialisedShop = false;
		if(!isShopBeingGenerated){
			isShopBeingGenerated = true;
			StartCoroutine(ShowShop());
		}
	}
	
	/// <summary>
	/// Spreads spawning across frames, with one end-of-frame wait before the first slot and one
	/// after each armour, weapon-one and weapon-two slot, so five slots per row take 16 waits.
	/// After every slot is placed, prefabs for weapons no slot shows are cleared and input is
	/// enabled.
	/// </summary>
	private IEnumerator ShowShop(){
		//Wait a frame
		yield return new WaitForEndOfFrame();
		//Show Objects
		int maxLength = Mathf.Max(armourPositions.Length, Mathf.Max(weaponOnePositions.Length, weaponTwoPositions.Length));
		for(int i = 0; i < maxLength; i++){
			if(i < armourPositions.Length){
				setArmourAtPosition(i);
			}
			yield return new WaitForEndOfFrame();
			if(i < weaponOnePositions.Length){
				setWeaponOneAtPosition(i);
			}
			yield return new WaitForEndOfFrame();
			if(i < weaponTwoPositions.Length){
				setWeaponTwoAtPosition(i);
			}
			yield return new WaitForEndOfFrame();
		}
		clearAllUnusedWeapons();
		hasInitialisedShop = true;
		isShopBeingGenerated = false;
		yield return null;
	}
	
	/// <summary>
	/// Moves the armour selection one entry back and stops at index 1 instead of wrapping. The last
	/// slot's model is dropped, every other model slides one slot toward the end and slot 0 gets
	/// the newly exposed entry. In low-memory mode the dropped armour's prefabs are cleared, unused
	/// assets are unloaded and the shifted managers get doDelayFrame.
	/// </summary>
	public void moveArmourLeft(){
		if(!hasInitialisedShop){
			return;
		}
		if(currentArmourIndex <= 1){
			return;
		}
		if(doTransitionLeft || doTransitionRight){
			return;
		}
		currentArmourIndex--;
		ArmourDefinition cachedDef = null;
        if (armours[armours.Length-1].gameObjectHandled != null)
        {
            // Gets the definition back from the instance name by removing Unity's (Clone) suffix
            // and the _HD marker.
            cachedDef = Facades<ArmourFacade>.Instance.GetArmour(armours[armours.Length - 1].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("_HD", string.Empty));
        }
        armours[armours.Length-1].clear();
		bool doDelayFrame = GameFacade.IS_LOW_MEMORY_MODE && cachedDef != null;
        if (doDelayFrame)
        {
            cachedDef.clearPrefabs(true);
            ExternalMessageHandler.ShowSpinner();
            Resources.UnloadUnusedAssets();
            ExternalMessageHandler.HideSpinner();
			armours[armours.Length-1].doDelayFrame = true;
        }
		for(int i = armours.Length-1; i >= 1; i--){
			armours[i].manageNewGameObject(armours[i-1].removeObject());
			armours[i].doDelayFrame = doDelayFrame;
		}
		setArmourAtPosition(0);
	}
	
	private void setArmourAtPosition(int position){
		// Each slot shows the entry offset from the selection by its distance from the middle
		// slot, wrapping around the list. Example: with 5 slots, 8 armours and currentArmourIndex
		// 1, slot 0 gets offset -2, and (1-2)%8 = -1, plus 8 gives 7, so the 7th name. Slot 2
		// shows name 1, and slot 4 gives 3%8 = 3.
		int offset = position - Mathf.FloorToInt(armours.Length / 2f);
		int idx = (currentArmourIndex + offset) % displayArmourList.Length;
		// C# % keeps the sign of the left operand, so negative or zero results are shifted back
		// into the range 1..Length.
		if(idx <= 0){
			idx += displayArmourList.Length;
		}
		string armourName = displayArmourList[idx - 1];
		ArmourDefinition armDef = Facades<ArmourFacade>.Instance.GetArmour(armourName);
		
		// No respawn happens when the slot already holds an active instance whose name starts with
		// this armour's HD name.
		if(armours[position].gameObjectHandled != null){
			if(armours[position].gameObjectHandled.activeInHierarchy){
				if(armours[position].gameObjectHandled.name.StartsWith(armDef.hdArmourName)){
					return;
				}
			}
		}
		GameObject armObject = armDef.getHDInstance(armourPositions[position].position, armourPositions[position].rotation, true);
		// An optional ObjectPositionOffset component moves the spawned model by its offset.
		ObjectPositionOffset armOffset = armObject.GetComponent<ObjectPositionOffset>();
		if(armOffset != null){
			armObject.transform.position += armOffset.offset;
		}
		ObjectPositionManager.removeShadow(armObject);
		Transform shadowTransform = armObject.transform.Find("Shadow");
		GameObject spawedShadow = null;
		// An existing child named Shadow is reused; otherwise one is spawned from shadowPrefab and
		// given that name, so later lookups find it.
		if(shadowTransform == null){
			spawedShadow = PrefabSpawner.Spawn(shadowPrefab, armObject.transform.position, armObject.transform.rotation);
			spawedShadow.name = "Shadow";
		} else {
			spawedShadow = shadowTransform.gameObject;
		}
		spawedShadow.transform.parent = armObject.transform;
		ShadowFollow shadowFollow = spawedShadow.GetComponent<ShadowFollow>();
		// The shadow follows the model's root/waist bone and takes its height from this slot's
		// anchor.
		shadowFollow.transformToFollow = armObject.transform.Find("root/waist");
		shadowFollow.heightMarkTransform = armours[position].position;
		// The old object is cleared before the new one is handed over, and the player's current
		// primary weapon is then attached to the armour.
		armours[position].clear();
		armours[position].manageNewGameObject(armObject);
		armours[position].setWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponOne);
	}
	
	/// <summary>
	/// Uses the same wrap-around slot arithmetic as the armour row, driven by weapon slot 0's
	/// index. The model is scaled to 0.01 and tilted -90 degrees on X, then parented under a new
	/// holder named WeaponHolder- plus the instance name. Both the match check below and the name
	/// stripping in the move methods depend on that holder name.
	/// </summary>
	private void setWeaponOneAtPosition(int position){
		int offset = position - Mathf.FloorToInt(weaponOnes.Length / 2f);
		int idx = (currentWeaponSlotsWeaponIdxs[0] + offset) % displayWeaponList.Length;
		if(idx <= 0){
			idx += displayWeaponList.Length;
		}
		string weaponName = displayWeaponList[idx - 1];
		WeaponDefinition wepDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);

		if(weaponOnes[position].gameObjectHandled != null){
			if(weaponOnes[position].gameObjectHandled.activeInHierarchy){
				// This match assumes the instance name begins with HD followed by the weapon name.
				if(weaponOnes[position].gameObjectHandled.name.StartsWith("WeaponHolder-HD" + wepDef.weaponName)){
					return;
				}
			}
		}
		GameObject wepObject = wepDef.getHDInstance(weaponOnePositions[position].position, Quaternion.identity, true);
		wepObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		wepObject.transform.eulerAngles = new Vector3(-90,0,0);
		GameObject weaponGO = new GameObject();
		weaponGO.transform.position = weaponOnePositions[position].position;
		weaponGO.name = "WeaponHolder-" + wepObject.name;
		wepObject.transform.parent = weaponGO.transform;
		
		WeaponBoundingCube bC = wepObject.GetComponent<WeaponBoundingCube>();
		// With a bounding cube, local x takes the negated x of the cube's centre and local y takes
		// its negated z; without one, a fixed offset is used.
		if(bC != null){
			Bounds b = bC.relativeBoundingCube;
			float zPos = -b.center.z;
			float xPos = -b.center.x;
			wepObject.transform.localPosition = new Vector3(xPos , zPos, 0);
		} else {
			wepObject.transform.localPosition = new Vector3(-.2f, 1f, 0);
		}
		// SlowRotate is added to the holder, so the model turns around the holder's position.
		weaponGO.AddComponent<SlowRotate>();
		weaponOnes[position].clear();
		weaponOnes[position].manageNewGameObject(weaponGO);
	}
	
	/// <summary>
	/// Works like setWeaponOneAtPosition, but uses weapon slot 1's index and the second row; the
	/// only other difference is that the fallback offset's x is 0 instead of -0.2.
	/// </summary>
	private void setWeaponTwoAtPosition(int position){
		int offset = position - Mathf.FloorToInt(weaponTwos.Length / 2f);
		int idx = (currentWeaponSlotsWeaponIdxs[1] + offset) % displayWeaponList.Length;
		if(idx <= 0){
			idx += displayWeaponList.Length;
		}
		string weaponName = displayWeaponList[idx - 1];
		WeaponDefinition wepDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);
		if(weaponTwos[position].gameObjectHandled != null){
			if(weaponTwos[position].gameObjectHandled.activeInHierarchy){
				if(weaponTwos[position].gameObjectHandled.name.StartsWith("WeaponHolder-HD" + wepDef.weaponName)){
					return;
				}
			}
		}
		GameObject wepObject = wepDef.getHDInstance(weaponTwoPositions[position].position, Quaternion.identity, true);
		wepObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		wepObject.transform.eulerAngles = new Vector3(-90,0,0);
		GameObject weaponGO = new GameObject();
		weaponGO.transform.position = weaponTwoPositions[position].position;
		weaponGO.name = "WeaponHolder-" + wepObject.name;
		wepObject.transform.parent = weaponGO.transform;
		
		WeaponBoundingCube bC = wepObject.GetComponent<WeaponBoundingCube>();
		if(bC != null){
			Bounds b = bC.relativeBoundingCube;
			float zPos = -b.center.z;
			float xPos = -b.center.x;
			wepObject.transform.localPosition = new Vector3(xPos , zPos, 0);
		} else {
			wepObject.transform.localPosition = new Vector3(0f, 1f, 0);
		}
		
		weaponGO.AddComponent<SlowRotate>();
		weaponTwos[position].clear();
		weaponTwos[position].manageNewGameObject(weaponGO);
	}
	
	/// <summary>
	/// Moves every anchor in all three rows by the change in row times ROW_HEIGHT_GAP, then sets
	/// each shown object's world y to its anchor's new height. Example: going from row 0 to row 2
	/// raises the anchors by 10 local units; requests outside 0 to 3 are clamped first. This method
	/// does not wait for hasInitialisedShop.
	/// </summary>
	public void setDisplayRow(int rowToDisplay){
		//find the difference in displayTorws
		int diff = Mathf.Clamp(rowToDisplay, 0, 3) - currentDisplayRow;
		currentDisplayRow = Mathf.Clamp(rowToDisplay, 0, 3);
		foreach(ObjectPositionManager armour in armours){
			Vector3 newPos = armour.position.localPosition;
			newPos.y += ROW_HEIGHT_GAP * diff;
			armour.position.localPosition = newPos;
			if(armour.gameObjectHandled != null){
				newPos = armour.gameObjectHandled.transform.position;
				newPos.y = armour.position.position.y;
				armour.gameObjectHandled.transform.position = newPos;
			}
		}
		foreach(ObjectPositionManager weapon in weaponOnes){
			Vector3 newPos = weapon.position.localPosition;
			newPos.y += ROW_HEIGHT_GAP * diff;
			weapon.position.localPosition = newPos;
			if(weapon.gameObjectHandled != null){
				newPos = weapon.gameObjectHandled.transform.position;
				newPos.y = weapon.position.position.y;
				weapon.gameObjectHandled.transform.position = newPos;
			}
		}
		foreach(ObjectPositionManager weapon in weaponTwos){
			Vector3 newPos = weapon.position.localPosition;
			newPos.y += ROW_HEIGHT_GAP * diff;
			weapon.position.localPosition = newPos;
			if(weapon.gameObjectHandled != null){
				newPos = weapon.gameObjectHandled.transform.position;
				newPos.y = weapon.position.position.y;
				weapon.gameObjectHandled.transform.position = newPos;
			}
		}
	}
	
	/// <summary>
	/// Mirrors moveArmourLeft: it stops at the last entry, drops slot 0, slides the models toward
	/// the start and fills the last slot.
	/// </summary>
	public void moveArmourRight(){
		if(!hasInitialisedShop){
			return;
		}
		if(currentArmourIndex >= displayArmourList.Length){
			return;
		}
		if(doTransitionLeft || doTransitionRight){
			return;
		}
		currentArmourIndex++;
		ArmourDefinition cachedDef = null;
        if (armours[0].gameObjectHandled != null)
		{
            cachedDef = Facades<ArmourFacade>.Instance.GetArmour(armours[0].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("_HD", string.Empty));
		}
	    armours[0].clear();
		bool doDelayFrame = GameFacade.IS_LOW_MEMORY_MODE && cachedDef != null;
        if (doDelayFrame)
        {
            cachedDef.clearPrefabs(true);
            ExternalMessageHandler.ShowSpinner();
            Resources.UnloadUnusedAssets();
            ExternalMessageHandler.HideSpinner();
			armours[0].doDelayFrame = true;
        }
		for(int i = 0; i < armours.Length-1; i++){
			armours[i].manageNewGameObject(armours[i+1].removeObject());
			armours[i].doDelayFrame = doDelayFrame;
		}
		setArmourAtPosition(armours.Length-1);
	}
	
	/// <summary>
	/// Moves the active slot's index one entry back, stopping at 1, and attaches the player's saved
	/// primary weapon to every armour again. For slot 0 or 1 the matching row drops its last model,
	/// shifts the rest toward the end and fills slot 0; for slot 2 only the index changes.
	/// </summary>
	public void moveWeaponLeft(){
		if(!hasInitialisedShop){
			return;
		}
        if (currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex] <= 1)
        {
			return;
		}
		currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex]--;
		refreshWeapons();
		WeaponDefinition cachedDef = null;
		if(currentWeaponSlotIndex == 0){
			if(GameFacade.IS_LOW_MEMORY_MODE)
            {
                if (weaponOnes[weaponOnes.Length - 1].gameObjectHandled != null)
                {
                    // Gets the weapon name back by removing (Clone), every HD and the
                    // WeaponHolder- prefix from the holder name.
                    cachedDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponOnes[weaponOnes.Length - 1].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("HD", string.Empty).Replace("WeaponHolder-", string.Empty));
                }
            }
			weaponOnes[weaponOnes.Length-1].clear();
			// doDelayFrame is set only in low-memory mode, and only when a model was actually
			// dropped.
			weaponOnes[weaponOnes.Length-1].doDelayFrame = cachedDef != null;
			for(int i = weaponOnes.Length-1; i >= 1; i--){
				weaponOnes[i].manageNewGameObject(weaponOnes[i-1].removeObject());
				weaponOnes[i].doDelayFrame = cachedDef != null;
			}
			setWeaponOneAtPosition(0);
		}
		if(currentWeaponSlotIndex == 1){
			if(GameFacade.IS_LOW_MEMORY_MODE)
            {
                if (weaponTwos[weaponTwos.Length - 1].gameObjectHandled != null)
                {
                    cachedDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponTwos[weaponTwos.Length - 1].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("HD", string.Empty).Replace("WeaponHolder-", string.Empty));
                }
            }
			weaponTwos[weaponTwos.Length-1].clear();
			weaponTwos[weaponTwos.Length-1].doDelayFrame = cachedDef != null;
			for(int i = weaponTwos.Length-1; i >= 1; i--){
				weaponTwos[i].manageNewGameObject(weaponTwos[i-1].removeObject());
				weaponTwos[i].doDelayFrame = cachedDef != null;
			}
			setWeaponTwoAtPosition(0);
		}
        // The dropped weapon is unloaded only after the row has been refilled, so
        // checkAndClearWeapon sees the new contents.
        if (GameFacade.IS_LOW_MEMORY_MODE && cachedDef != null)
        {
            checkAndClearWeapon(cachedDef);
        }
	}
	
	/// <summary>
	/// Mirrors moveWeaponLeft: it stops at the last entry, drops slot 0 of the active row, shifts
	/// the rest toward the start and fills the last slot.
	/// </summary>
	public void moveWeaponRight(){
		if(!hasInitialisedShop){
			return;
		}
		if(currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex] >= displayWeaponList.Length){
			return;
		}
		currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex]++;
		refreshWeapons();
		WeaponDefinition cachedDef = null;
		if(currentWeaponSlotIndex == 0){
			if(GameFacade.IS_LOW_MEMORY_MODE)
			{
                if (weaponOnes[0].gameObjectHandled != null)
				{
                    cachedDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponOnes[0].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("HD", string.Empty).Replace("WeaponHolder-", string.Empty));
				}
			}
			weaponOnes[0].clear();
			weaponOnes[0].doDelayFrame = cachedDef != null;
			for(int i = 0; i < weaponOnes.Length-1; i++){
				weaponOnes[i].manageNewGameObject(weaponOnes[i+1].removeObject());
				weaponOnes[i].doDelayFrame = cachedDef != null;
			}
			setWeaponOneAtPosition(weaponOnes.Length - 1);
		}
		if(currentWeaponSlotIndex == 1){
			if(GameFacade.IS_LOW_MEMORY_MODE)
			{
                if (weaponTwos[0].gameObjectHandled != null)
                {
                    cachedDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponTwos[0].gameObjectHandled.name.Replace("(Clone)", string.Empty).Replace("HD", string.Empty).Replace("WeaponHolder-", string.Empty));
                }
			}
			weaponTwos[0].clear();
			weaponTwos[0].doDelayFrame = cachedDef != null;
			for(int i = 0; i < weaponTwos.Length-1; i++){
				weaponTwos[i].manageNewGameObject(weaponTwos[i+1].removeObject());
				weaponTwos[i].doDelayFrame = cachedDef != null;
			}
			setWeaponTwoAtPosition(weaponTwos.Length - 1);
		}
        if (GameFacade.IS_LOW_MEMORY_MODE && cachedDef != null)
        {
            checkAndClearWeapon(cachedDef);
        }
	}
    /// <summary>
    /// Returns at the first slot in either row whose object name contains the weapon name;
    /// otherwise it clears the definition's prefabs and unloads unused assets. Because the match is
    /// by substring, a weapon whose name appears inside another shown name counts as in use.
    /// </summary>
    private void checkAndClearWeapon(WeaponDefinition wepDef)
    {
        for (int i = 0; i < weaponOnes.Length; i++)
        {
            if (weaponOnes[i].gameObjectHandled != null && weaponOnes[i].gameObjectHandled.name.Contains(wepDef.weaponName))
            {
                return;
            }
        }
        for (int i = 0; i < weaponTwos.Length; i++)
        {
            if (weaponTwos[i].gameObjectHandled != null && weaponTwos[i].gameObjectHandled.name.Contains(wepDef.weaponName))
            {
                return;
            }
        }
        wepDef.clearPrefabs(true);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Checks every known weapon, available or not, and clears its prefabs when no slot in either
    /// row shows it and it has a prefab loaded. UnloadUnusedAssets runs once at the end, and only
    /// if something was cleared.
    /// </summary>
    private void clearAllUnusedWeapons()
    {
        bool doneUnload = false;
        WeaponDefinition wepCheck = null;
        for (int j = 0; j < allWeaponNames.Length; j++)
        {
            bool foundElsewhere = false;
            for (int i = 0; i < weaponOnes.Length; i++)
            {
                if (weaponOnes[i].gameObjectHandled != null && weaponOnes[i].gameObjectHandled.name.Contains(allWeaponNames[j]))
                {
                    foundElsewhere = true;
                    break;
                }
            }
            if (foundElsewhere)
            {
                continue;
            }
            for (int i = 0; i < weaponTwos.Length; i++)
            {
                if (weaponTwos[i].gameObjectHandled != null && weaponTwos[i].gameObjectHandled.name.Contains(allWeaponNames[j]))
                {
                    foundElsewhere = true;
                    break;
                }
            }
            if (foundElsewhere)
            {
                continue;
            }
            wepCheck = Facades<WeaponFacade>.Instance.GetWeapon(allWeaponNames[j]);
            if (wepCheck.HasAPrefab)
            {
                wepCheck.clearPrefabs(true);
                doneUnload = true;
            }
        }
        if (doneUnload)
        {
            Resources.UnloadUnusedAssets();
        }
    }
	
	/// <summary>
	/// Clamps the slot to 0 to 2 and resets every slot index whose saved weapon is in the list back
	/// to that saved weapon. Indices of saved weapons that are not listed keep their current value.
	/// The rows are not respawned here.
	/// </summary>
	public void changeSlot(int newSlot){
		currentWeaponSlotIndex = Mathf.Clamp(newSlot, 0, 2);
		for(int i = 0; i < 3; i++){
			string curWeapon = Facades<PlayerDataFacade>.Instance.getWeapon(i);
			for(int j = 0; j < displayWeaponList.Length; j++){
				if(curWeapon == displayWeaponList[j]){
					currentWeaponSlotsWeaponIdxs[i] = j+1;
				}
			}
		}
		refreshWeapons();
	}
	
	private void refreshWeapons(){
		for(int i = 0; i < armours.Length; i++){
			armours[i].setWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponOne);
		}
	}
	
	//Returns whether the currently selected in-app is free to use
	public bool IsCurrentArmourAvalible{
		get{
			// Linear search of validArmours for the selected name; the -1 turns the 1-based index
			// into an array index.
			foreach(string name in validArmours)
			{
				if(displayArmourList[currentArmourIndex-1] == name){
					return true;
				}
			}
			return false;
		}
	}
	
	//Returns whether the currently selected in-app is free to use
	public bool IsCurrentWeaponAvalible{
		get{
			// Same search for the active weapon slot's selection, using validWeaponNames.
			foreach(string name in validWeaponNames)
			{
				if(displayWeaponList[currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex]-1] == name){
					return true;
				}
			}
			return false;
		}
	}
	
	public int NumDisplayArmours{
		get{
			return displayArmourList.Length;
		}
	}
	
	public int NumDisplayWeapons{
		get{
			return displayWeaponList.Length;
		}
	}
	
	public int CurrentArmourIndex{
		get{
			return currentArmourIndex;
		}
	}
	
	public string CurrentArmourName{
		get{
			// The selection is 1-based, so index 1 reads element 0.
			return displayArmourList[currentArmourIndex-1];
		}
	}
	
	public int CurrentWeaponIndex{
		get{
			return currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex];
		}
	}
	
	public string CurrentWeaponName{
		get{
			return displayWeaponList[currentWeaponSlotsWeaponIdxs[currentWeaponSlotIndex]-1];
		}
	}
	
	public int CurrentWeaponSlot{
		get{
			return currentWeaponSlotIndex;
		}
	}
	
	private void OnDestroy(){
		// Clears every shown model and weapon when the component is destroyed.
		clearAllArmours();
	}
	
	/// <summary>
	/// Skips null arrays and null entries, so it can run before init or ShowShop has filled the
	/// slots.
	/// </summary>
	public void clearAllArmours(){
		if(armours != null){
			if(armours.Length > 0){
				for(int j = 0; j < armours.Length; j++){
					if(armours[j] != null){
						armours[j].clear();
					}
				}
			}			
		}
		if(weaponOnes != null){
			if(weaponOnes.Length > 0){
				for(int j = 0; j < weaponOnes.Length; j++){
					if(weaponOnes[j] != null){
						weaponOnes[j].clear();
					}
				}
			}			
		}
		if(weaponTwos != null){
			if(weaponTwos.Length > 0){
				for(int j = 0; j < weaponTwos.Length; j++){
					if(weaponTwos[j] != null){
						weaponTwos[j].clear();
					}
				}
			}			
		}
	}

	// Update is called once per frame
	void Update () {
		// Managers are updated only after init and a complete ShowShop pass.
		if(!hasDoneInit || !hasInitialisedShop){
			return;
		}
		for(int i = 0; i < armours.Length; i++){
			if(armours[i] != null){
				armours[i].update();
			}
		}	
		for(int i = 0; i < weaponOnes.Length; i++){
			if(weaponOnes[i] != null){
				weaponOnes[i].update();
			}
		}	
		for(int i = 0; i < weaponTwos.Length; i++){
			if(weaponTwos[i] != null){
				weaponTwos[i].update();
			}
		}	
	}
	
	public void updateCameraPosition(Vector2 direction){
		
	}
	
	/// <summary>
	/// Editor gizmos draw each anchor row as spheres joined by lines: armour in yellow, weapon one
	/// in orange (red and yellow mixed half and half) and weapon two in red.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		drawGizmoLine(armourPositions);
		Gizmos.color = Color.Lerp(Color.red, Color.yellow, .5f);
		drawGizmoLine(weaponOnePositions);
		Gizmos.color = Color.red;
		drawGizmoLine(weaponTwoPositions);
	}
	
	private void drawGizmoLine(Transform[] lineTransforms){
		//Draws A Line Through A Transform For Visualisation
		for(int i = 0; i < lineTransforms.Length -1; i++){
			Gizmos.DrawSphere(lineTransforms[i].position, .15f);
			Gizmos.DrawLine(lineTransforms[i].position, lineTransforms[i+1].position);
		}
		// The loop stops one short so that each point can pair with the next, so the last sphere
		// is drawn here; the length check stops an empty array from being indexed at -1.
		if(lineTransforms.Length > 0)
			Gizmos.DrawSphere(lineTransforms[lineTransforms.Length -1].position, .15f);
	}
}
