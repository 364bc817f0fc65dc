/*
 * Trigger volumes that take over the follow camera while the player is inside. Entering or leaving
 * calls the follow script's enterZone or exitZone, and while a zone is current the follow script
 * reads its getCameraTransform every frame. The base zone returns an inspector transform. The
 * magnet subclass blends toward an overhead view as the player nears a point, the pivot subclass
 * turns a fixed camera to aim ahead of the player, and the tunnel subclass slides the camera along
 * waypoints. Start finds the player, picks up the zone camera, runs the subclass init, and then
 * fires enter if the player already stands inside the collider.
 */
using System;
using UnityEngine;

public class CameraZone : MonoBehaviour {
	public Transform cameraTransform;

	protected Transform playerTransform;
	public Camera zoneCamera;

	/// <summary>
	/// Seconds-scale rate for the follow script's easing: per frame it closes deltaTime / moveTime
	/// of the gap.
	/// </summary>
	public float moveTime = .7f;
	public string displayName = "CAMERA ZONE";
	
	void Start() {
		findPlayer();

		if (cameraTransform != null) {
			zoneCamera = cameraTransform.gameObject.camera;
		}
		init();
		
		//if the player is somehow already in its zone
		if (playerTransform != null) {
			// Uses the collider's bounds box, which can be larger than a non-box trigger.
			if (collider.bounds.Contains(playerTransform.position)) {
				OnTriggerEnter();
			} 
		}
	}
	
	/// <summary>
	/// Hook run in Start after zoneCamera is set and before the enter check.
	/// </summary>
	protected virtual void init() {}
		
	//override this method in inherited classes
	public virtual Transform getCameraTransform() { 
		return cameraTransform;
	}
		
	/// <summary>
	/// Caches the player's transform and retries on each call until PlayerController.Instance
	/// exists. Returns whether a player is known.
	/// </summary>
	protected bool findPlayer() {
		if (playerTransform != null) {
			return true;
		}
		
		if (PlayerController.Instance != null) {
			playerTransform = PlayerController.Instance.transform;
		}
		
		return playerTransform != null;
	}
	
	protected virtual void OnTriggerEnter() {
		CameraFollowScript.Instance.enterZone(this);
	}
	
	protected virtual void OnTriggerExit() {
		CameraFollowScript.Instance.exitZone(this);
	}
}

/// <summary>
/// Gyroscope is the transform returned as the camera pose. magnetPoint defaults to the collider's
/// centre.
/// </summary>
public class CameraZoneMagnet : CameraZone {
	public Transform magnetPoint;
	public bool isNegative;
	
	private Transform gyroscope;
	private float distanceFromCenter;
	private Vector2 heightAndLateralDistancePoint;
	
	protected override void init() {
		base.init();
		displayName = "CAMERA ZONE MAGNET";
		
		gyroscope = new GameObject().transform; 
		gyroscope.parent = transform;
		gyroscope.position = transform.position;
		
		if (magnetPoint == null) {
			magnetPoint = new GameObject().transform;
			magnetPoint.position = collider.bounds.center;
			magnetPoint.parent = transform;
		}
		
		Vector3 colliderSize = collider.bounds.size;
		// Half the collider's larger horizontal extent. At that distance or beyond, the pull is 0.
		distanceFromCenter = Mathf.Max(colliderSize.x, colliderSize.z) / 2;
		
		// Lateral offset 0 and height x + y of the follow offset as it stands when init runs. With
		// -4.4 and 12.36 that is (0, 7.96).
		heightAndLateralDistancePoint = new Vector2(0, CameraFollowScript.Instance.heightAndLateralDistance.x + CameraFollowScript.Instance.heightAndLateralDistance.y);
	}
	
	public override Transform getCameraTransform() {
		if (!findPlayer()) {
			return gyroscope;
		}
		
		// Eases in on a quarter cosine: a distance of 0 gives 1, half the radius gives 1 − cos 45°
		// ≈ 0.293, and the full radius or more gives 0.
		float percentPull = 1 - Mathf.Cos((1 - Mathf.Clamp01(Vector3.Distance(playerTransform.position, magnetPoint.position) / distanceFromCenter)) * 90 * Mathf.Deg2Rad);
		Vector2 currentHeightAndLateralDistanceArc = Vector2.Lerp(CameraFollowScript.Instance.heightAndLateralDistance, heightAndLateralDistancePoint, percentPull);
		// The look-ahead shrinks to nothing as the pull reaches 1.
		Vector3 targetPosition = playerTransform.position + playerTransform.forward * (CameraFollowScript.Instance.distanceInFrontOfPlayerToFocus * (1 - percentPull));
		
		//find the closest y-rotation to the inverted magnetPoint
		Vector3 pivotPoint = isNegative ? targetPosition : magnetPoint.position;
		pivotPoint.y = isNegative ? magnetPoint.position.y : targetPosition.y;
		
		gyroscope.position = pivotPoint;
		gyroscope.LookAt(isNegative ? magnetPoint.position : targetPosition);
		
		Vector3 newPosition = targetPosition;
		newPosition.y += currentHeightAndLateralDistanceArc.y;
		// Subtracts, so a negative x places the camera beyond the player along the pivot's
		// forward. Normally that is away from the magnet; with isNegative it is toward the magnet.
		newPosition -= gyroscope.forward * currentHeightAndLateralDistanceArc.x;
		
		gyroscope.position = newPosition;
		gyroscope.LookAt(targetPosition);
		return gyroscope;
	}
}

/// <summary>
/// Keeps the zone camera where it stands and only turns it toward a point ahead of the player.
/// </summary>
public class CameraZonePivot : CameraZone {
	protected override void init() {
		displayName = "CAMERA ZONE PIVOT";
	}
	
	public override Transform getCameraTransform() {
		if (!findPlayer()) {
			return cameraTransform;
		}
		
		Vector3 target = playerTransform.position + playerTransform.forward * CameraFollowScript.Instance.distanceInFrontOfPlayerToFocus;
		cameraTransform.LookAt(target);
        return cameraTransform;
	}
}

/// <summary>
/// Moves the camera along a waypoint chain, offset one segment from the player's fractional
/// position on the chain. Side is chosen on entry. getCameraTransform and measureProgress need at
/// least two waypoints.
/// </summary>
public class CameraZoneTunnel : CameraZone {	
	public Transform[] waypoints;
	private float lastProgress;
	private bool isPlayerInside;
	/// <summary>
	/// True when the player entered nearer the first half of the chain. The camera then trails
	/// toward lower indices.
	/// </summary>
	private bool isBehindThePlayerInTermsOfProgress;
	
	public bool doShowGizmos = true;
	
	protected override void init() {
		base.init();
		displayName = "CAMERA ZONE TUNNEL";
		cameraTransform = new GameObject().transform;
		cameraTransform.parent = transform;
		cameraTransform.position = transform.position;
	}
	
	public override Transform getCameraTransform() {
		if (!findPlayer()) {
			return cameraTransform;
		}
		
		// Fractional waypoint index: 2.3 means 30% of the way from waypoint 2 to waypoint 3.
		float progress = measureProgress(playerTransform);
		
		//the int to decrement, and the int to interpolate
		int decrementInTermsOfProgres = isBehindThePlayerInTermsOfProgress ? Mathf.CeilToInt(progress) : Mathf.FloorToInt(progress);
		int interpolateInTermsOfProgress = isBehindThePlayerInTermsOfProgress ? Mathf.FloorToInt(progress) : Mathf.CeilToInt(progress);
		// Behind with progress 2.3 gives a look target of 3, an anchor of 2 and a trailing index
		// of 1. Ahead gives 2, 3 and 4. The trailing index is clamped to the chain's ends.
		int decremented = Mathf.Clamp(isBehindThePlayerInTermsOfProgress ? interpolateInTermsOfProgress - 1 : interpolateInTermsOfProgress + 1, 0, waypoints.Length - 1);
		
		//how much of the interpolation to do
		float decimalInInterpolate = isBehindThePlayerInTermsOfProgress ? progress - Mathf.Floor(progress) : 1 - (progress - Mathf.Floor(progress));
		
		// Behind with 2.3 gives 30% from waypoint 1 to 2. Ahead gives Lerp(4, 3, 0.7), which is
		// 30% from waypoint 3 to 4: the same offset mirrored.
		cameraTransform.position = Vector3.Lerp(waypoints[decremented].position, waypoints[interpolateInTermsOfProgress].position, decimalInInterpolate);
				
		if (Debug.isDebugBuild) { Debug.Log("CameraZoneTunnel: Player progress along path [" + progress + "], isBehind [" + isBehindThePlayerInTermsOfProgress + "], front ["+decrementInTermsOfProgres+"], middle ["
			+interpolateInTermsOfProgress+"], back ["+decremented+"]"); }
		// At a whole progress both indices match, so the camera looks at the neighbour one step
		// further along instead.
		if (decrementInTermsOfProgres == interpolateInTermsOfProgress) {
			cameraTransform.LookAt(waypoints[Mathf.Clamp(isBehindThePlayerInTermsOfProgress ? decrementInTermsOfProgres + 1 : decrementInTermsOfProgres - 1, 0, waypoints.Length - 1)].position);
		} else {
			cameraTransform.LookAt(waypoints[decrementInTermsOfProgres].position);
		}
		
		lastProgress = progress;
		
        return cameraTransform;
	}
	
	protected override void OnTriggerEnter() {
	    base.OnTriggerEnter();
		isPlayerInside = true;
		// Side is chosen only on entry, by the waypoint nearest the player. With an odd count the
		// middle waypoint counts as the front half.
		if (!findPlayer()) {
			return;
		}
		
		//find closest waypoints in terms of distance
		int indexClosest = -1;
		
		float closestDistance = Mathf.Infinity;
		for (int i = 0; i < waypoints.Length; i++) {
			float distance = Vector3.Distance(playerTransform.position, waypoints[i].position);
			if (distance < closestDistance) {
				closestDistance = distance;
				
				indexClosest = i;
			}
		}
		
		//if the indexClosest is before the middle, we know that it's a back side enter
		bool isClosestBehindMiddle = indexClosest < waypoints.Length / 2;
		isBehindThePlayerInTermsOfProgress = isClosestBehindMiddle;
	}
	
	private float measureProgress(Transform traveller) {
		float[] distances = new float[waypoints.Length];
		int indexClosest = -1;
		
		float closestDistance = Mathf.Infinity;
		for (int i = 0; i < waypoints.Length; i++) {
			distances[i] = Vector3.Distance(traveller.position, waypoints[i].position);
			if (distances[i] < closestDistance) {
				closestDistance = distances[i];
				
				indexClosest = i;
			}
		}
		
		//measure the distance between indexClosest and the indexClosest + 1 and - 1
		int minIndex = -1;
		int maxIndex = -1;
		
		if (indexClosest == 0) {
			minIndex = 0;
			maxIndex = 1;
		} else if (indexClosest == waypoints.Length - 1) {
			minIndex = waypoints.Length - 2;
			maxIndex = waypoints.Length - 1;
		} else {
			// Picks the nearer neighbour as the segment's other end, and the next one on a tie.
			// For example, neighbours at 2 and 5 units pick the one at 2.
			int indexSecondClosest = (distances[indexClosest + 1] > distances[indexClosest - 1]) ? indexClosest - 1 : indexClosest + 1;
			minIndex = Mathf.Min(indexClosest, indexSecondClosest);
			maxIndex = Mathf.Max(indexClosest, indexSecondClosest);
		}
		
		// Adds the projected fraction within that segment to its lower index.
		return minIndex + measureDecimalBetween(waypoints[minIndex], waypoints[maxIndex], traveller);
	}
	
	private float measureDecimalBetween(Transform pointA, Transform pointB, Transform traveller) {
		float distanceBetweenTraveller = Vector3.Distance(pointA.position, ClosestPointOnLine(traveller.position, pointA.position, pointB.position));
		float distance = Vector3.Distance(pointA.position, pointB.position);
		return Mathf.Clamp01(distanceBetweenTraveller / distance);	
	}
	
	private static Vector3 ClosestPointOnLine(Vector3 pointToTest, Vector3 lineStart, Vector3 lineEnd) {
    	Vector3 a = lineStart;
    	Vector3 b = lineEnd;
    	Vector3 point = pointToTest;
		Vector3 aToB = b - a;
 
		Vector3 aToPoint = point - a;
		// Strips the component perpendicular to the line, leaving the projection of the point onto
		// the infinite line.
		Vector3 direction = aToPoint - aToB * (Vector3.Dot(aToPoint, aToB) / aToB.sqrMagnitude);
		// Clamping each axis to the segment's bounding box keeps the projection between the
		// endpoints.
		return SpecialClamp(point - direction, lineStart, lineEnd);
	}
	
	private static Vector3 SpecialClamp(Vector3 value, Vector3 a, Vector3 b) {
		value.x = Mathf.Clamp(value.x, Mathf.Min(a.x, b.x), Mathf.Max(a.x, b.x));
		value.y = Mathf.Clamp(value.y, Mathf.Min(a.y, b.y), Mathf.Max(a.y, b.y));
		value.z = Mathf.Clamp(value.z, Mathf.Min(a.z, b.z), Mathf.Max(a.z, b.z));
		
		return value;
	}
	
	protected override void OnTriggerExit() {
	    base.OnTriggerExit();
		isPlayerInside = false;
	}
	
	void OnDrawGizmos() {
		if (!doShowGizmos) {
			return;
		}
		
		Gizmos.color = Color.yellow;
		for (int i = 0; i < waypoints.Length; i++) {
			Gizmos.DrawSphere(waypoints[i].position, .3f);
			if (i != 0) {
				Gizmos.DrawLine(waypoints[i - 1].position, waypoints[i].position);
			}
		}
		
		// Rebuilds the camera position getCameraTransform last used from lastProgress, and marks
		// it red while the player is inside.
		if (isPlayerInside) {
			//the int to decrement, and the int to interpolate
			int decrementInTermsOfProgres = isBehindThePlayerInTermsOfProgress ? Mathf.FloorToInt(lastProgress) : Mathf.CeilToInt(lastProgress);
			int decremented = Mathf.Clamp(isBehindThePlayerInTermsOfProgress ? decrementInTermsOfProgres - 1 : decrementInTermsOfProgres + 1, 0, waypoints.Length - 1);
			
			//how much of the interpolation to do
			float decimalInInterpolate = isBehindThePlayerInTermsOfProgress ? lastProgress - Mathf.Floor(lastProgress) : 1 - (lastProgress - Mathf.Floor(lastProgress));
			
			Vector3 cameraPosition = Vector3.Lerp(waypoints[decremented].position, waypoints[decrementInTermsOfProgres].position, decimalInInterpolate);
			
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(cameraPosition, .3f);
		}
	}
}
