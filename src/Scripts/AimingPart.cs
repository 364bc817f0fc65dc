/*
 * Serializable settings for one aimed object: its turn speed and an Euler offset from a projectile
 * spawn point's forward axis to the object's forward axis. Assigning a spawn point recomputes that
 * offset. The rotation fields marked NonSerialized are left out of serialization.
 */
using UnityEngine;

[System.Serializable]
public class AimingPart {
	
	public GameObject aimingPart;
	public Vector3 offsetToForward;
	public float aimingSpeed = 1;
	public GameObject _projectileSpawnPoint;
	public GameObject projectileSpawnPoint{
		get{return _projectileSpawnPoint;}
		set{_projectileSpawnPoint = value;
			Vector3 curAng = aimingPart.transform.eulerAngles;
			// The offset is measured at the initial rotation, so it does not depend on the current
			// aim; the current angles are restored afterwards.
			aimingPart.transform.eulerAngles = initialRotation;
			Transform tempTfm = new GameObject().transform;
			tempTfm.parent = aimingPart.transform.parent;
			tempTfm.position = aimingPart.transform.position;
			tempTfm.rotation = _projectileSpawnPoint.transform.rotation;
			Quaternion offset = Quaternion.FromToRotation(tempTfm.forward,aimingPart.transform.forward);
			offsetToForward = offset.eulerAngles;
			aimingPart.transform.eulerAngles = curAng;
			// Destroy is meant for play mode, so outside play mode the temporary helper is removed
			// with DestroyImmediate.
			if(Application.isPlaying) GameObject.Destroy(tempTfm.gameObject);
			else GameObject.DestroyImmediate(tempTfm.gameObject);
		}
	}
	
	[System.NonSerialized]
	public Quaternion currentRotation;
	[System.NonSerialized]
	public Vector3 initialRotation;
	[System.NonSerialized]
	public Quaternion lastRotation = Quaternion.identity;
	
	public AimingPart(GameObject aimingPart,Vector3 offsetToForward,float aimingSpeed){
		this.aimingPart = aimingPart;
		this.offsetToForward = offsetToForward;
		this.aimingSpeed = aimingSpeed;
		// This is the starting rotation that the spawn point setter measures against.
		initialRotation = aimingPart.transform.eulerAngles;
	}
	
}
