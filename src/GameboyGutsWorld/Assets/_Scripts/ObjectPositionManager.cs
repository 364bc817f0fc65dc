/*
 * Slides one handled object from where it was handed over to a target transform, plus an optional
 * per-object offset, over a fixed transition time. Static helpers swap weapons at an actor's right
 * wrist. A static table links actors to their shadow objects so those can be removed later.
 * Objects, weapons and shadows leave through PrefabSpawner.Destroy, which pools the ones it
 * created.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPositionManager {

	private const string WRIST_LOCATION = "root/waist/middleSpine/rightArm/rightElbow/rightWrist";
	private static Dictionary<GameObject, GameObject> shadows = new Dictionary<GameObject, GameObject>();

	public Transform position;
	public GameObject gameObjectHandled;
	/// <summary>
	/// When set, the next update only clears the flag, holding the object still for one frame.
	/// </summary>
	public bool doDelayFrame;
	
	private float transitionTime;
	private float currentTransitionTime;
	private Vector3 startPosition;
	private Vector3 offset;
	
	public ObjectPositionManager(Transform position, float transitionTime){
		this.position = position;
		this.transitionTime = transitionTime;
	}
	
	public void manageNewGameObject(GameObject newGameObject){
		gameObjectHandled = newGameObject;
		if(gameObjectHandled == null){
			return;
		}
		ObjectPositionOffset objectPositionOffset = gameObjectHandled.GetComponent<ObjectPositionOffset>();
		offset = objectPositionOffset == null ? Vector3.zero : objectPositionOffset.offset;
		// The start point is captured here, so the slide begins from where the object was when
		// handed over.
		startPosition = gameObjectHandled.transform.position;
		currentTransitionTime = 0;
	}
	
	public GameObject removeObject(){
		GameObject removedObject = gameObjectHandled;
		gameObjectHandled = null;
		return removedObject;
	}
	
	public void setWeapon(string weaponName){
		if(gameObjectHandled == null){
			return;
		}
		removeCurrentWeapon(gameObjectHandled);
		setNewWeapon(Facades<WeaponFacade>.Instance.GetWeapon(weaponName), gameObjectHandled, true);
	}
	
	public void clear(){
		if(gameObjectHandled != null){
			PrefabSpawner.Destroy(gameObjectHandled);
		}
		gameObjectHandled = null;
	}
	
	public void update(){
		if(doDelayFrame){
			doDelayFrame = false;
			return;
		}
		// Stops once elapsed time reaches transitionTime; because Lerp clamps t to 1, a final step
		// reaching 0.52 of 0.5 leaves the object exactly on target.
		if(gameObjectHandled == null || currentTransitionTime >= transitionTime){
			return;
		}
		currentTransitionTime += Time.deltaTime;
		// The target is re-read every frame, so a moving target is followed during the slide.
		gameObjectHandled.transform.position = Vector3.Lerp(startPosition, position.position + offset, currentTransitionTime / transitionTime);
	}
	
	public static void addShadow(GameObject actorObject){
		// Enemy-tagged actors get the ShadowBrain resource and all others get Shadow; a missing
		// resource means no shadow.
		GameObject shadowPrefab = Resources.Load(actorObject.tag == "Enemy" ? "ShadowBrain" : "Shadow") as GameObject;
		if(shadowPrefab == null){
			return;
		}
		GameObject shadow = PrefabSpawner.Spawn(shadowPrefab, actorObject.transform.position, actorObject.transform.rotation);
		ShadowFollow shadowFollow = shadow.GetComponent<ShadowFollow>();
		Transform waist = actorObject.transform.Find("root/waist");
		// The shadow follows the waist bone when there is one, else the actor root; the height
		// mark is always the root.
		shadowFollow.transformToFollow = waist == null ? actorObject.transform : waist;
		shadowFollow.heightMarkTransform = actorObject.transform;
		Actor actor = actorObject.GetComponent<Actor>();
		if(actor != null){
			actor.followerShadow = shadowFollow;
		}
		// A second shadow for the same actor replaces the entry, so removeShadow only reaches the
		// newer one.
		shadows[actorObject] = shadow;
	}
	
	public static void removeShadow(GameObject actorObject){
		GameObject shadow;
		if(shadows.TryGetValue(actorObject, out shadow)){
			shadows.Remove(actorObject);
			if(shadow != null){
				PrefabSpawner.Destroy(shadow);
			}
		}
	}
	
	public static void setNewWeapon(WeaponDefinition weaponDefinition, GameObject actorObject, bool doUsePrefabSpawner){
		Transform rightHand = actorObject.transform.Find(WRIST_LOCATION);
		GameObject weapon = weaponDefinition.getHDInstance(rightHand.position, rightHand.rotation, doUsePrefabSpawner);
		weapon.transform.parent = rightHand;
	}
	
	public static void removeCurrentWeapon(GameObject actorObject){
		Transform rightHand = actorObject.transform.Find(WRIST_LOCATION);
		// Walks children backwards because clearing a child's parent removes it from the list
		// being indexed.
		for(int i = rightHand.childCount - 1; i >= 0; i--){
			Transform weaponChild = rightHand.GetChild(i);
			if(weaponChild.gameObject.name.StartsWith("Weapon_") || weaponChild.gameObject.name.StartsWith("HDWeapon_")){
				weaponChild.parent = null;
				PrefabSpawner.Destroy(weaponChild.gameObject);
			}
		}
	}
}
