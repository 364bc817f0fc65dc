/*
 * Moves a Unity camera each frame toward a goal pose set by the active follow style. It then keeps
 * the camera's ground-plane position inside designer-set circle or rectangle areas and caps its
 * height. Start creates two child helpers that every later call depends on: a "desired" transform
 * holding the goal pose, and a "gyroscope" whose axes give the offset direction and are handed to
 * other code. Camera zones switch to zone control through enterZone and exitZone, which keep a
 * list of occupied zones and fall back to the default style once the list empties.
 * CameraObstruction fades a material while a scenery raycast from the camera still hits it, then
 * restores it and removes itself from the shared list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Styles handled by the switch in Update. cycleFollowStyle never selects ZONE_CONTROLLED or
/// TAG_CONTEXTUAL_CLOSEST, and it does nothing while either of them is current.
/// </summary>
public enum EFollowStyle {
	STATIC = 0,
	ZONE_CONTROLLED,
	SMOOTH_BEHIND,
	SMOOTH_BEHIND_MOTION_THROTTLED,
	CENTER_MAP_PIVOT,
	INVERTED_CENTER_MAP_PIVOT,
	TAG_CONTEXTUAL_CLOSEST,
	TAG_CONTEXTUAL_AVERAGE,
}

public enum EAvoidType {
	BLINK = 0,
	TRANSPARENT,
}

public class CameraFollowScript : MonoBehaviour {
	/**
	 * 
	 * CONSTANTS
	 * 
	 */
	private static Vector2 WEB_CAMERA = new Vector2(-4.4f, 12.36f);
	/// <summary>
	/// x is the offset along the gyroscope's forward axis (negative puts the camera behind the
	/// focus) and y is the height above the focus.
	/// </summary>
	private static Vector2 IPHONE_CAMERA = new Vector2(-4.4f, 12.36f);

	/// <summary>
	/// Static handles are set in Start and Awake and cleared by ClearInstance. Zones may swap
	/// CurrentCamera for their own camera.
	/// </summary>
	public static Camera CurrentCamera;
	public static CameraFollowScript Instance;
	
	/**
	 * 
	 * INSPECTOR SETTINGS
	 * 
	 */
	public Transform centerOfMap;
	
	public Transform target;
	public Vector3 initHeightAndLateralDistance;
	public bool doInvertX;
	/// <summary>
	/// A Vector2 widened to Vector3, so z is 0. Start overwrites this with the platform constant,
	/// so an inspector value does not survive.
	/// </summary>
	public Vector3 heightAndLateralDistance = WEB_CAMERA;
	/// <summary>
	/// Zero means no height cap.
	/// </summary>
	public float maximumYPosition;
	/// <summary>
	/// An empty array turns clamping off. Otherwise the camera's x/z is kept inside the union of
	/// these areas.
	/// </summary>
	public CameraContainemntArea[] cameraLimits;
	
	public EFollowStyle defaultStyle = EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED;
	public EFollowStyle currentStyle = EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED;
	/// <summary>
	/// How far ahead of the target the camera aims. Zones also read it.
	/// </summary>
	public float distanceInFrontOfPlayerToFocus = 1f;
	
	internal List<CameraObstruction> cameraObstructions = new List<CameraObstruction>();
	public EAvoidType avoidType = EAvoidType.TRANSPARENT;

	/**
	 * 
	 * PRIVATE
	 * 
	 */
	private Quaternion lastRotation;
	private Quaternion initialRotaion;
	private Vector3 targetLastPosition;
	private Transform desiredCameraTransform;
	private Transform gyroscope;
	public CameraZone currentCameraZone;
	private List<CameraZone> occupiedZones;
	private float initHeightAngle;
	private float heightAngle;
	private bool showKeys;

	void OnDestroy() {
		ClearInstance();
	}
	
	/// <summary>
	/// Destroys the component and nulls both statics. OnDestroy calls it as well.
	/// </summary>
	public static void ClearInstance() {
		if (Instance != null) {
			Destroy(Instance);
		}
		
		Instance = null;
		CurrentCamera = null;
	}
	
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start() {
		// Editor, web player and Windows builds use WEB_CAMERA and every other platform uses
		// IPHONE_CAMERA. Both constants hold the same numbers.
		heightAndLateralDistance = Application.isEditor || Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer ? WEB_CAMERA : IPHONE_CAMERA;
		
		if (doInvertX) {
			heightAndLateralDistance.x = -heightAndLateralDistance.x;
		}
		
		initHeightAndLateralDistance = heightAndLateralDistance;
		
		// Elevation of the offset. With x = -4.4 and y = 12.36 this is atan2(12.36, 4.4) ≈ 70.4°.
		// With doInvertX the sign of x flips, giving ≈ 109.6°.
		heightAngle = initHeightAngle = Mathf.Atan2 (heightAndLateralDistance.y, -heightAndLateralDistance.x);
		
		currentStyle = defaultStyle;
		CurrentCamera = gameObject.camera;
		initialRotaion = transform.rotation;
		lastRotation = transform.rotation;
		// Both helpers are parented to the camera, but their world positions are set explicitly
		// every frame.
		gyroscope = new GameObject().transform;
		gyroscope.parent = transform;
		gyroscope.position = transform.position;
		gyroscope.gameObject.name = "Gyroscope";
		desiredCameraTransform = new GameObject().transform;
		desiredCameraTransform.parent = transform;
		desiredCameraTransform.position = transform.position;
		desiredCameraTransform.rotation = transform.rotation;
		desiredCameraTransform.gameObject.name = "Desired Camera Position";
		occupiedZones = new List<CameraZone>();
		
		// Sets each area's isCameraInArea flag for the starting position.
		updateCameraLimitAreaDetection();
	}
	
	/// <summary>
	/// The look-at point: the target plus the player's desired facing times
	/// distanceInFrontOfPlayerToFocus. With no player or target, it falls back to a point ahead of
	/// the camera.
	/// </summary>
	private Vector3 focusPosition {
		get {
			if (PlayerController.Instance == null || target == null) {
				return transform.position + transform.forward * distanceInFrontOfPlayerToFocus;
			}

			return target.position + PlayerController.Instance.desiredFacingDirection * distanceInFrontOfPlayerToFocus;
		}
	}
		
	void Update () {
		// Finds the target lazily by the "Player" tag, and skips the frame until one exists.
		if (!target) {
			GameObject pc = GameObject.FindGameObjectWithTag("Player");
			if (pc) {
				target = pc.transform;
			} else {
				return;
			}
		}
		
		// Share of the remaining gap closed this frame. At 60 fps it is 0.0167 / 0.25 ≈ 0.067, and
		// frames of 0.25 s or longer snap the whole way.
		float delta = Mathf.Clamp01(Time.deltaTime / 0.25f);

		switch (currentStyle) {
		case EFollowStyle.STATIC:
			desiredCameraTransform.position = focusPosition + heightAndLateralDistance;
			desiredCameraTransform.LookAt(focusPosition);
			break;
		case EFollowStyle.ZONE_CONTROLLED:
			// The zone's moveTime sets the easing rate. currentCameraZone must be non-null here,
			// which enterZone and exitZone ensure whenever they select this style.
			delta = Mathf.Clamp01(Time.deltaTime / currentCameraZone.moveTime);

			Transform cameraTransform = currentCameraZone.getCameraTransform();
			desiredCameraTransform.position = cameraTransform.position;
			desiredCameraTransform.rotation = cameraTransform.rotation;
			break;
		case EFollowStyle.SMOOTH_BEHIND:
		case EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED:
			Vector3 targetPosition = focusPosition;
			// Target speed as a share of 4 units per second, clamped to 0..1. Moving 0.05 units in
			// 0.0167 s is 3 u/s, giving 0.75. It is 0 when time is paused.
			float factor = Time.deltaTime > 0f ? Mathf.Clamp01(Vector3.Distance(targetLastPosition, targetPosition) / (4f * Time.deltaTime)) : 0f;
			
			// The throttled variant scales the swing toward the target's rotation by speed, so a
			// standing target keeps the current heading. At 60 fps and full speed the blend is
			// 0.067 × 0.25 ≈ 0.017 per frame.
			Quaternion newRotation = Quaternion.Lerp(lastRotation, target.rotation, currentStyle == EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED ? delta * factor * 0.25f : delta * 0.25f);	
			gyroscope.rotation = newRotation;
			
			Vector3 newPosition = targetPosition;
			newPosition.y += heightAndLateralDistance.y;
			// With a negative x the camera sits behind the focus, opposite the gyroscope's
			// forward.
			newPosition += gyroscope.forward * heightAndLateralDistance.x;
			
			desiredCameraTransform.position = newPosition;
			desiredCameraTransform.LookAt(targetPosition);
			
			lastRotation = newRotation;
			targetLastPosition = targetPosition;
			break;
		case EFollowStyle.CENTER_MAP_PIVOT:
		case EFollowStyle.INVERTED_CENTER_MAP_PIVOT:
			Vector3 pivotTargetPosition = focusPosition;
			// Normal mode puts the pivot at the map centre, at focus height, facing the target.
			// Inverted mode puts it at the focus, at the centre's height, facing the centre.
			// Either way, forward decides which side of the player the camera lands on.
			Vector3 pivotPoint = currentStyle == EFollowStyle.INVERTED_CENTER_MAP_PIVOT ? pivotTargetPosition : centerOfMap.position;
			pivotPoint.y = currentStyle == EFollowStyle.INVERTED_CENTER_MAP_PIVOT ? centerOfMap.position.y : pivotTargetPosition.y;
			
			gyroscope.position = pivotPoint;
			gyroscope.LookAt(currentStyle == EFollowStyle.INVERTED_CENTER_MAP_PIVOT ? centerOfMap.transform : target);
			
			Vector3 pivotNewPosition = pivotTargetPosition;
			pivotNewPosition.y += heightAndLateralDistance.y;
			pivotNewPosition += gyroscope.forward * heightAndLateralDistance.x;
			
			desiredCameraTransform.position = pivotNewPosition;
			desiredCameraTransform.LookAt(pivotTargetPosition);
			break;
		case EFollowStyle.TAG_CONTEXTUAL_CLOSEST:
		case EFollowStyle.TAG_CONTEXTUAL_AVERAGE:
			// Dead actors are dropped, but tagged objects without an Actor component are kept.
			List<GameObject> potentialFocii = new List<GameObject>(PrefabSpawner.FindGameObjectsWithTag("Enemy"));
			for (int i = 0; i < potentialFocii.Count; i++) {
				Actor actor = potentialFocii[i].GetComponent<Actor>();
				if (actor != null && actor.IsDead) {
					// Decrementing i re-checks the element that shifted into this slot.
					potentialFocii.RemoveAt(i);
					i--;
				}
			}
			
			Vector3 contextualTargetPosition = Vector3.zero;
			
			// With no live enemies, this only eases the gyroscope's rotation, like the throttled
			// smooth-behind style.
			if (potentialFocii == null || potentialFocii.Count == 0) { //if none, just track black goo normally
				contextualTargetPosition = focusPosition;
				float contextualFactor = Time.deltaTime > 0f ? Mathf.Clamp01(Vector3.Distance(targetLastPosition, contextualTargetPosition) / (4f * Time.deltaTime)) : 0f;

				Quaternion contextualNewRotation = Quaternion.Lerp(lastRotation, target.rotation, delta * contextualFactor * 0.25f);	
				gyroscope.rotation = contextualNewRotation;
			} else {
				//if 1 focii or CLOSEST, pivot toward nearest, otherwise toward the distance-weighted average
				Vector3 averageFacing = Vector3.zero;
				
				// The code treats index 0 as the nearest entry and the last as the farthest.
				List<GameObjectAndDistance> focii = SortList.SortListByDistance(potentialFocii, target.gameObject, true);
				
				if (currentStyle == EFollowStyle.TAG_CONTEXTUAL_CLOSEST || focii.Count == 1) {
					averageFacing = focii[0].objectInQuestion.transform.position - target.position;
				} else {
					float leastSquaredDistance = focii[0].squareDistanceToObject;
					float mostSquaredDistance = focii[focii.Count - 1].squareDistanceToObject;
					float difference = mostSquaredDistance - leastSquaredDistance;
					foreach (GameObjectAndDistance gameObjectAndDistance in focii) {
						// Weights fall linearly with squared distance, from 1 at the nearest to 0
						// at the farthest. For squared distances 4, 9 and 16 the difference is 12,
						// so the weights are 1, 0.583 and 0.
						averageFacing += (gameObjectAndDistance.objectInQuestion.transform.position - target.position) * (1f - ((gameObjectAndDistance.squareDistanceToObject - leastSquaredDistance) / difference));
					}
				}
				
				// Flattened to the ground plane so the heading has no pitch.
				averageFacing.y = 0;
				averageFacing = averageFacing.normalized;
				
				contextualTargetPosition = target.position;
				// The gyroscope is still where the last frame left it, one unit behind the camera
				// at camera height, so this turns it roughly along averageFacing.
				gyroscope.LookAt(transform.position + averageFacing * distanceInFrontOfPlayerToFocus);
			}
			
			Vector3 contextualNewPosition = contextualTargetPosition;
			contextualNewPosition.y += heightAndLateralDistance.y;
			contextualNewPosition += gyroscope.forward * heightAndLateralDistance.x;
			
			desiredCameraTransform.position = contextualNewPosition;
			desiredCameraTransform.LookAt(contextualTargetPosition);
			
			lastRotation = gyroscope.rotation;
			targetLastPosition = contextualTargetPosition;
			// The contextual styles ease at a third of the normal rate.
			delta /= 3;
			break;
		}
		
		// Easing by a fixed share each frame gives an exponential approach to the goal.
		transform.rotation = Quaternion.Lerp (transform.rotation, desiredCameraTransform.rotation, delta);
		transform.position = Vector3.Lerp(transform.position, desiredCameraTransform.position, delta);
		
		Vector3 position = transform.position;
		// Clamping works in the x/z plane, so the Vector2's y holds world z.
		Vector2 clampedPosition = clampNewPosition(new Vector2(position.x, position.z));
		
		position.x = clampedPosition.x;
		position.z = clampedPosition.y;
		
		if (maximumYPosition != 0) {
			position.y = Mathf.Min(maximumYPosition, position.y);
		}
		
		transform.position = position;
		
		// Runs after clamping so the flags match the final position.
		updateCameraLimitAreaDetection();
		
		// One unit behind the camera at the same height, so the gyroscope's forward becomes the
		// camera's horizontal heading, which the axis getters return.
		Vector3 gyroscopePosition = transform.position - transform.forward;
		gyroscopePosition.y = transform.position.y;
		
		gyroscope.position = gyroscopePosition;
		gyroscope.LookAt(transform.position);
	}
	
	/// <summary>
	/// heightDecimal scales each offset component, so (1, 0.5, 1) halves the height. Both poses are
	/// set at once with no easing.
	/// </summary>
	public void teleportCameraToFocusOnPosition(Vector3 targetPosition, Vector3 heightDecimal) {
		Vector3 heightAndLateralDistance = new Vector3(this.heightAndLateralDistance.x * heightDecimal.x, this.heightAndLateralDistance.y * heightDecimal.y, this.heightAndLateralDistance.z * heightDecimal.z);
		desiredCameraTransform.position = targetPosition + heightAndLateralDistance;
		desiredCameraTransform.LookAt(targetPosition);
		
		transform.position = desiredCameraTransform.position;
		transform.rotation = desiredCameraTransform.rotation;
	}

	/// <summary>
	/// Only STATIC snaps; every other style is left unchanged.
	/// </summary>
	public void clampToPosition() {
		switch (currentStyle) {
		case EFollowStyle.STATIC:
			desiredCameraTransform.position = focusPosition + heightAndLateralDistance;
			desiredCameraTransform.LookAt(focusPosition);
			
			transform.position = desiredCameraTransform.position;
			transform.rotation = desiredCameraTransform.rotation;
			break;
		}
	}
	
	/// <summary>
	/// A position inside any area is returned unchanged. Otherwise it is projected into each area,
	/// and the projection nearest the proposal wins.
	/// </summary>
	private Vector2 clampNewPosition(Vector2 proposedNewPosition) {
		if (cameraLimits.Length == 0) {
			return proposedNewPosition;
		}
		
		for (int i = cameraLimits.Length - 1; i >= 0; i--) {
			if (isPositionInArea(cameraLimits[i], proposedNewPosition)) {
				return proposedNewPosition;
			}
		}
		
		//else fast forward from its position to see where it should be
		List<Vector2> newLimitPositions = new List<Vector2>();
		
		foreach (CameraContainemntArea area in cameraLimits) {
			Vector2 newPosition = new Vector2();
			if (area.isCircle) {
				Vector2 direction = proposedNewPosition - area.circleCenter;
				// If center is closer than the radius then direction is (0;0) => need the taking of limits to Epsilone that is cutting of some space
				newPosition = area.circleCenter + direction.normalized * area.circleRadius * 0.9999f;
			} else {
				// The 0.9999 factor keeps the clamped point strictly inside, since Rect.Contains
				// excludes the max edges.
				newPosition.x = Mathf.Clamp(proposedNewPosition.x, area.squareArea.x, area.squareArea.x + area.squareArea.width * 0.9999f);
				newPosition.y = Mathf.Clamp(proposedNewPosition.y, area.squareArea.y, area.squareArea.y + area.squareArea.height * 0.9999f);
			}
			newLimitPositions.Add(newPosition);
		}
		
		Vector2 closestPosition = Vector2.zero;
		for (int i = 0; i < newLimitPositions.Count; i++) {
			// A closestPosition of zero is taken as "none chosen yet".
			if (closestPosition == Vector2.zero || Vector2.Distance(proposedNewPosition, closestPosition) > Vector2.Distance(proposedNewPosition, newLimitPositions[i])) {
				closestPosition = newLimitPositions[i];
			}
		}
		
		return closestPosition;
	}

	private void updateCameraLimitAreaDetection() {
		Vector2 cameraPosition = new Vector2(transform.position.x, transform.position.z);
		foreach (CameraContainemntArea area in cameraLimits) {
			area.isCameraInArea = isPositionInArea(area, cameraPosition);
		}
	}
	
	/// <summary>
	/// Circles include their border. Rect.Contains includes the min edges and excludes the max
	/// edges.
	/// </summary>
	private bool isPositionInArea(CameraContainemntArea area, Vector2 position) {
		if (area.isCircle) {
			return Vector2.Distance(position, area.circleCenter) <= area.circleRadius;
		} else {
			return area.squareArea.Contains(position);
		}
	}
	
	/// <summary>
	/// These axes come from the end of the last Update, so they are the camera's horizontal
	/// heading.
	/// </summary>
	public Vector3 getForwardVector() {
		return gyroscope.forward;
	}
	
	public Vector3 getRightVector() {
		return gyroscope.right;
	}
	
	/// <summary>
	/// The newest zone becomes current. Entering a zone twice adds it twice, and each exitZone call
	/// removes only one entry.
	/// </summary>
	public void enterZone(CameraZone camZoneEntered) {
		currentCameraZone = camZoneEntered;
		if (currentCameraZone.zoneCamera != null) {
			CurrentCamera = currentCameraZone.zoneCamera;
		}
		currentStyle = EFollowStyle.ZONE_CONTROLLED;
		
		occupiedZones.Add(camZoneEntered);
	}
	
	public void exitAllZones() {
		if (occupiedZones == null || occupiedZones.Count == 0) {
			return;
		}

		// Goes backwards because exitZone removes entries from this list.
		for (int i = occupiedZones.Count - 1; i >= 0; i--) {
			exitZone(occupiedZones[i]);
		}
	}
	
	public void exitZone(CameraZone camZoneExited) {
		occupiedZones.Remove(camZoneExited);
		
		// Leaving a zone that is not current only drops it from the list.
		if (camZoneExited != currentCameraZone) {
			return;
		}
		
		//if there are other zones which were already entered, enter one of them
		//otherwise return to the default style
		if (occupiedZones.Count != 0) {
			
			// The earliest-entered zone still occupied takes over.
			currentCameraZone = occupiedZones[0];
			if (occupiedZones[0].zoneCamera != null) {
				CurrentCamera = occupiedZones[0].zoneCamera;
			}
			currentStyle = EFollowStyle.ZONE_CONTROLLED;
		} else {
			currentCameraZone = null;
			CurrentCamera = Camera.main;
			currentStyle = defaultStyle;
			// Resets lastRotation to the target's rotation, so smooth-behind does not swing in
			// from a stale rotation.
			lastRotation = target.rotation;
		}
	}
	
	/// <summary>
	/// Sets the default style too, so leaving zones later returns to the style chosen here.
	/// </summary>
	public void cycleFollowStyle() {
		switch (currentStyle) {
		case EFollowStyle.STATIC:
			currentStyle = EFollowStyle.SMOOTH_BEHIND;
			defaultStyle = EFollowStyle.SMOOTH_BEHIND;
			lastRotation = transform.rotation;
			break;
		case EFollowStyle.SMOOTH_BEHIND:
			currentStyle = EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED;
			defaultStyle = EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED;
			break;
		case EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED:
			currentStyle = EFollowStyle.CENTER_MAP_PIVOT;
			defaultStyle = EFollowStyle.CENTER_MAP_PIVOT;
			break;
		case EFollowStyle.CENTER_MAP_PIVOT:
			currentStyle = EFollowStyle.INVERTED_CENTER_MAP_PIVOT;
			defaultStyle = EFollowStyle.INVERTED_CENTER_MAP_PIVOT;
			break;
		case EFollowStyle.INVERTED_CENTER_MAP_PIVOT:
			currentStyle = EFollowStyle.TAG_CONTEXTUAL_AVERAGE;
			defaultStyle = EFollowStyle.TAG_CONTEXTUAL_AVERAGE;
			break;
		case EFollowStyle.TAG_CONTEXTUAL_AVERAGE:
			currentStyle = EFollowStyle.STATIC;
			defaultStyle = EFollowStyle.STATIC;
			transform.rotation = initialRotaion;
			break;
		}
	}
	
	public RaycastHit[] getObstructionRaycastHits(Transform from) { 
		List<RaycastHit> rayCastList = new List<RaycastHit>();
		
		// Casts from the given transform toward the centre of the target's collider bounds, only
		// as far as the target's pivot, on the "Scenery" layer. Only hits with a renderer are
		// kept.
		RaycastHit[] hits = Physics.RaycastAll(from.position, target.collider.bounds.center - from.position, 
			Vector3.Distance(from.position, target.position), 1 << LayerMask.NameToLayer("Scenery"));
			
		foreach (RaycastHit hit in hits) {
			if (hit.collider.renderer) {
				rayCastList.Add (hit);
			}
		}
		
		return rayCastList.ToArray();
	}
	
	void OnDrawGizmosSelected() {
		if (cameraLimits == null || cameraLimits.Length == 0) {
			return;
		}
		
		// Refreshes the flags so the gizmos show green for areas holding the camera and red for
		// the rest.
		updateCameraLimitAreaDetection();
		
		// A temporary transform gives the arc drawer an anchor, and it is destroyed after drawing.
		Transform transitionPoint = new GameObject().transform;
		foreach (CameraContainemntArea area in cameraLimits) {
			Gizmos.color = area.isCameraInArea ? Color.green : Color.red;
			
			if (area.isCircle) {
				transitionPoint.position = new Vector3(area.circleCenter.x, transform.position.y + 15, area.circleCenter.y);
				Actor.drawArc(transitionPoint, transitionPoint.position + transitionPoint.forward, area.circleRadius, transitionPoint, 180, 36, Gizmos.color);
			} else {
				float xMax = area.squareArea.x + area.squareArea.width;
				float zMax = area.squareArea.y + area.squareArea.height;
				
				float xMin = area.squareArea.x;
				float zMin = area.squareArea.y;
				
				Gizmos.DrawLine(new Vector3(xMax, transform.position.y + 15, zMax), new Vector3(xMin, transform.position.y + 15, zMax));
				Gizmos.DrawLine(new Vector3(xMin, transform.position.y + 15, zMax), new Vector3(xMin, transform.position.y + 15, zMin));
				Gizmos.DrawLine(new Vector3(xMin, transform.position.y + 15, zMin), new Vector3(xMax, transform.position.y + 15, zMin));
				Gizmos.DrawLine(new Vector3(xMax, transform.position.y + 15, zMin), new Vector3(xMax, transform.position.y + 15, zMax));
			}
		}
		
		DestroyImmediate(transitionPoint.gameObject);
	}
}

/// <summary>
/// Swaps a material to a fade shader, lowers its "_Alpha" while the follow camera's obstruction ray
/// still hits a renderer using it, and raises it otherwise. At the initial alpha it restores the
/// shader and removes itself from cameraObstructions. It must be constructed while CurrentCamera
/// carries a CameraFollowScript.
/// </summary>
class CameraObstruction {
	private const float MIN_ALPHA = 0;
	private const float FADE_TIME = .35F;
	
	
	public Material material;
	
	private Shader originalShader;
	private CameraFollowScript cam;
	private float currentAlpha = 1;

	private float initialAlpha = 1;

	public CameraObstruction(Material material) {
		this.material = material;
		if (material.HasProperty("_Color")) {
			// Materials without "_Color" fade up to an alpha of 1.
			initialAlpha = material.color.a;
		}
		currentAlpha = initialAlpha;
		originalShader = material.shader;
		cam = CameraFollowScript.CurrentCamera.GetComponent<CameraFollowScript>();
		
		Shader shader = Shader.Find ("Custom/FadeOut");
		// Texture-atlas materials get the matching atlas fade shader, and all others get the
		// generic one.
		if (material.shader.name == "Custom/TextureAtlas/Diffuse") {
			shader = Shader.Find ("Custom/TextureAtlas/Fadeout");
		}
		
		material.shader = shader;
	}
		
	public void update() {
		if (isColliding) {
			if (currentAlpha > MIN_ALPHA) {
				// The final step can overshoot below MIN_ALPHA by up to one fadeAmount.
				currentAlpha -= fadeAmount;
			} 
		} else {
			currentAlpha += fadeAmount;
		}
	
		// The obstruction leaves the list on the same call that reaches full alpha. "_Alpha" is
		// still written once more.
		if (currentAlpha >= initialAlpha) {
			material.shader = originalShader;
			cam.cameraObstructions.Remove(this);
		}
		
		material.SetFloat("_Alpha", currentAlpha);
	}
	
	float fadeAmount {
		// Fades the full initial alpha over FADE_TIME. With alpha 1 at 60 fps that is about 0.048
		// per frame, roughly 21 frames.
		get { return Time.deltaTime * (initialAlpha) / FADE_TIME; }
	}
		
	bool isColliding {
		get {
			RaycastHit[] hits = cam.getObstructionRaycastHits(cam.transform);
			foreach (RaycastHit hit in hits) {
				// Compares material references, so only the exact material held here counts.
				foreach (Material checkMaterial in hit.collider.renderer.materials) {
					if (checkMaterial == material) {
						return true;
					}
				}
			}

			return false;
		}
	}
}
