/*
 * Runs a test-fire range seen through its own camera. Setting IsBeingViewed to true loads the
 * current armour as a stationary, auto-firing shooter and then equips the current weapon. Setting
 * it to false stops the coroutines and despawns the shooter and the target. While the range is
 * viewed, Update moves a claw in, spawns a random destructible target, and moves the claw back
 * out, repeating whenever the target is gone or inactive. refreshWeapon replaces the shooter's
 * weapon when the selection changes.
 */
using UnityEngine;
using System.Collections;

public class TestFireManager : MonoBehaviour
{
	private const float CLAW_MOVE_TIME = 1.5f;

	private static TestFireManager _instance;
	
	public static TestFireManager Instance
	{
		get 
		{
			if( _instance != null )
			{
				return _instance;
			}
			
			// Before Start has run, the instance is found by searching the scene.
			_instance = FindObjectOfType( typeof( TestFireManager ) ) as TestFireManager;
			
			return _instance;
		}
	}
		
	public GameObject claw;
	public Camera testFireCamera;
	public Transform clawInPosition;
	public Transform clawOutPosition;
	public Transform shooterPosition;
	public Transform targetPosition;
	public GameObject[] destructableItemPrefabs;
	
	private GameObject shooterInstance;
	private GameObject destructableItemInstance;
	private float currentClawMoveTime;
	private bool doMoveClawIn;
	private bool doMoveClawOut;
	private float heightRatio = Screen.height / 480f;
	private float widthRatio = Screen.width / 640f;
	
	private int currentArmour = 1;
	private int currentWeapon = 1;
	
	private bool isBeingViewed;
	
	private bool isInitialised;
	
	void Start()
	{
		// The camera and child lights start off, so the range stays hidden until IsBeingViewed is
		// set.
		_instance = this;
		isInitialised = true;
		
		testFireCamera.enabled = false;
		Light[] lights = gameObject.GetComponentsInChildren<Light>();
		foreach( Light light in lights )
		{
			light.enabled = false;
		}
	}
	
	public bool IsBeingViewed
	{
		get
		{
			return isBeingViewed;
		}
		set
		{
			// The camera follows every assignment, but the range loads or unloads only when the
			// value changes, so setting the same value again does not reload.
			testFireCamera.enabled = value;
			if( value != isBeingViewed )
			{
				isBeingViewed = value;
				if( !isBeingViewed )
				{
					disableFiringRange();
				}
				else
				{
					enableFiringRange();
				}
			}
		}
	}
	
	private void enableFiringRange()
	{
		testFireCamera.enabled = true;
		// refreshWeapon is passed as the completion callback, so the weapon is attached only after
		// the shooter exists and has been set up.
		StartCoroutine(loadFiringRange(new DeepThoughtBehaviour.ReturnFunction(refreshWeapon)));
	}
	
	private void disableFiringRange()
	{
		// This halts any loading still in progress before the shooter is despawned.
		StopAllCoroutines();
		testFireCamera.enabled = false;
		if( shooterInstance != null )
		{
			PrefabSpawner.Destroy(shooterInstance);
		}
		
		if( destructableItemInstance )
		{
			PrefabSpawner.Destroy(destructableItemInstance);
		}
	}
	
	private void spawnDestrucableItem()
	{
		destructableItemInstance = 
			PrefabSpawner.Spawn(
				destructableItemPrefabs[Random.Range( 0, destructableItemPrefabs.Length)], 
				targetPosition.position, 
				targetPosition.rotation);
		Actor destructableItemActor = destructableItemInstance.GetComponent<Actor>();
		destructableItemActor.init();
		// The target gets ten times its base health so it lasts longer under fire.
		destructableItemActor.currentHealth = destructableItemActor.baseHealth * 10;
	}

	private Transform rightHand;
	private PlayerController actorScript;
	public void refreshWeapon()
	{
		// This does nothing until loadFiringRange has created the shooter.
		if( shooterInstance == null )
		{
			return;
		}
		
		// The cached hand and controller are looked up again when they are missing or inactive.
		if( rightHand == null || !rightHand.gameObject.activeInHierarchy )
		{
			rightHand = shooterInstance.transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
		}
		
		if( actorScript == null || !actorScript.gameObject.activeInHierarchy )
		{
			actorScript = shooterInstance.GetComponent<PlayerController>();
		}
		
		WeaponDefinition wepDef = Facades<WeaponFacade>.Instance.GetWeapon(ArmourViewManager.Instance.CurrentWeaponName);
		
		for( int i = 0; i < rightHand.childCount; ++i )
		{
			Transform weaponChild = rightHand.GetChild(i);
			// Only the first child whose name starts with either weapon prefix is handled. It is
			// detached, the shooter stops firing, and then the child is destroyed. When no weapon
			// child exists, the new weapon is still loaded.
			if( weaponChild.gameObject.name.StartsWith("Weapon_") || weaponChild.gameObject.name.StartsWith("HDWeapon_") )
			{
				//Only destroy the weapon if it is a different weapon; keeping the same one avoids flicker.
				if(weaponChild.gameObject.name.StartsWith(wepDef.weaponName))
				{
					return;
				}
				
				weaponChild.parent = null;
				actorScript.ceaseFire();
				PrefabSpawner.Destroy(weaponChild.gameObject);
				break;
			}
		}
		
		StartCoroutine( loadNewWeapon(wepDef, actorScript) );
	}
	
	void Update()
	{
		if( !isInitialised || !IsBeingViewed )
		{
			return;
		}
		
		// A new claw cycle starts only when neither the in phase nor the out phase is running.
		if( destructableItemInstance == null || !destructableItemInstance.active )
		{
			if( !doMoveClawIn && !doMoveClawOut )
			{
				doMoveClawIn = true;
				currentClawMoveTime = CLAW_MOVE_TIME;
			}
		}
		
		if( doMoveClawIn )
		{
			currentClawMoveTime -= Time.deltaTime;
			// t goes from 0 to 1 over CLAW_MOVE_TIME. After 0.75 s, t is 0.5 and the eased value
			// is 0.875.
			float t = 1.0f - Mathf.Clamp01( currentClawMoveTime / CLAW_MOVE_TIME );
			claw.transform.position = Vector3.Lerp( clawOutPosition.position, clawInPosition.position, EaseFunc_FAST_IN_SLOW_OUT(t) );
			if( t >= 1 )
			{
				doMoveClawIn = false;
				doMoveClawOut = true;
				currentClawMoveTime = CLAW_MOVE_TIME;
				
				// The target appears when the claw reaches the in position, then the out phase
				// begins.
				spawnDestrucableItem();
			}
		}
		if( doMoveClawOut )
		{
			currentClawMoveTime -= Time.deltaTime;
			float t = 1.0f - Mathf.Clamp01( currentClawMoveTime / CLAW_MOVE_TIME );
			claw.transform.position = Vector3.Lerp( clawInPosition.position, clawOutPosition.position, EaseFunc_FAST_IN_SLOW_OUT(t) );
			if( t >= 1 )
			{
				doMoveClawOut = false;
			}
		}
	}
	
	private float EaseFunc_FAST_IN_SLOW_OUT(float t)
	{
		// The curve returns 0 at t=0, 0.875 at t=0.5 and 1 at t=1, so movement is fast at first
		// and slows near the end.
		return 1 - Mathf.Pow( ( 1 - Mathf.Cos(((1 - t) * Mathf.PI) )) / 2.0f, 3.0f );
	}
	
	private IEnumerator loadFiringRange( DeepThoughtBehaviour.ReturnFunction onComplete )
	{
		// Each loading step is separated by WaitForEndOfFrame, which spreads the work over several
		// frames.
		ArmourDefinition armourDefinition = Facades<ArmourFacade>.Instance.GetArmour(ArmourViewManager.Instance.CurrentArmourName);
		
		armourDefinition.getPrefab();
		yield return new WaitForEndOfFrame();
		
		shooterInstance = armourDefinition.getInstance(shooterPosition.position, shooterPosition.rotation);
		
		yield return new WaitForEndOfFrame();
		
		// Any hero indicator child is removed from the shooter.
		Transform heroIndicatorTransform = shooterInstance.transform.Find("HeroIndicator(Clone)");
		if( heroIndicatorTransform != null )
		{
			PrefabSpawner.Destroy(heroIndicatorTransform.gameObject);
		}
		
		PlayerController shooterActorScript = shooterInstance.GetComponent<PlayerController>();
		// The shooter targets only objects tagged DestructableItem. This is set before init.
		shooterActorScript.firingTargetTags = new string[] { "DestructableItem" };
		shooterActorScript.init();
		shooterActorScript.setCanMove(false);
		shooterActorScript.setCanFire(true);
		shooterActorScript.AutoFire = true;
		
		yield return new WaitForEndOfFrame();
		
		if( onComplete != null )
		{
			onComplete();
		}
	}
	
	private IEnumerator loadNewWeapon(WeaponDefinition wepDef, PlayerController actorScript)
	{
		wepDef.getPrefab();
		yield return new WaitForEndOfFrame();
		
		// The new weapon is set as the primary projectile and auto-fire is reapplied. The maximum
		// weapon range is then recalculated for the new weapon.
		GameObject prefabInstance = wepDef.getInstance();
		actorScript.SetPrimaryProjectile(prefabInstance);
		actorScript.setCanMove(false);
		actorScript.setCanFire(true);
		actorScript.AutoFire = true;
		actorScript.refreshMaxWeaponRange();
	}
}
