using UnityEngine;

/// <summary>
/// Swings this object around a pivot, using a helper transform as the centre of rotation.
/// </summary>
public class ChainLink : MonoBehaviour {
	
	private const float MAX_Y_DIFF = .0026f;	//a relatively arbitrary amount, but this is to judge how far the hook close to teh ground we can move each frame

	public Vector3 pivot = Vector3.zero;
	public bool doXRotation = false, doYRotation = false, doZRotation = false;

	public float angularSpeed = 180;
	Vector3 angularVelocity = Vector3.zero;

	Transform rotationalGyro;

	bool wasLastMovePositive = false;

	float distance;

	float nextRatio = 1;



	// Use this for initialization
	void Start () {
		if(rotationalGyro == null){
			// The helper sits at the pivot offset and shares this object's parent, so it follows
			// the parent.
			rotationalGyro = new GameObject().transform;
			rotationalGyro.name = "RotationalGyro";
			rotationalGyro.position = transform.position + pivot;
			rotationalGyro.rotation = transform.rotation;
			rotationalGyro.parent = transform.parent;
		}
		// The swing radius is fixed at start; later moves keep this distance from the pivot.
		distance = Vector3.Distance(rotationalGyro.position, transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 calculatePositionPos = Vector3.zero;
		Vector3 calculatePositionNeg = Vector3.zero;
		Vector3 tempRot = rotationalGyro.localEulerAngles;

		// Both directions are tried and compared before the helper is set to the chosen one.
		rotationalGyro.localEulerAngles = tempRot + angularVelocity * Time.deltaTime;
		calculatePositionPos = rotationalGyro.position + rotationalGyro.forward * distance;

		rotationalGyro.localEulerAngles = tempRot - angularVelocity * Time.deltaTime;
		calculatePositionNeg = rotationalGyro.position + rotationalGyro.forward * distance;

		//find the max value
		float yDiff = Mathf.Max(
			Mathf.Abs(calculatePositionPos.y - transform.position.y),
			Mathf.Abs(calculatePositionNeg.y - transform.position.y)
		);

		// The larger height change is compared with the allowed change for this frame. At 60 fps
		// the allowance is 0.0026/60 ≈ 0.0000433, so a ratio below .0055 means less than about
		// 0.00000024 of vertical travel.
		nextRatio = Mathf.Clamp01(yDiff / (MAX_Y_DIFF * Time.deltaTime) );

		//we can't move anymore, decay the angular velocity to slow it down for a nice finish
		if(nextRatio < .0055f){	//it would take at LEAST 5ish frames to move this close
			angularVelocity *= .95f;
		}else{
			// It moves toward the lower candidate and speeds up in that direction, so it swings
			// down like a pendulum. Only one axis is accelerated: X before Y, otherwise Z.
			if(calculatePositionNeg.y > calculatePositionPos.y){
				rotationalGyro.localEulerAngles = tempRot + angularVelocity * Time.deltaTime;
				transform.position = calculatePositionPos;
				transform.localEulerAngles = rotationalGyro.localEulerAngles;
				if(doXRotation){
					angularVelocity.x += angularSpeed * Time.deltaTime;
				}else if(doYRotation){
					angularVelocity.y += angularSpeed * Time.deltaTime;
				}else{
					angularVelocity.z += angularSpeed * Time.deltaTime;
				}
			}else{
				rotationalGyro.localEulerAngles = tempRot - angularVelocity * Time.deltaTime;
				transform.position = calculatePositionNeg;
				transform.localEulerAngles = rotationalGyro.localEulerAngles;
				if(doXRotation){
					angularVelocity.x -= angularSpeed * Time.deltaTime;
				}else if(doYRotation){
					angularVelocity.y -= angularSpeed * Time.deltaTime;
				}else{
					angularVelocity.z -= angularSpeed * Time.deltaTime;
				}
			}
		}
		
	
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position + pivot, .01f);
	}
}
