using UnityEngine;

public class FaceCamera : MonoBehaviour {

	void Start () {
	    
		// create a parent object to store a second layer of rotation
		GameObject parent = new GameObject(name);
        // The parent sits at the visual centre, so turning it spins the object about that centre.
        parent.transform.position = renderer.bounds.center;
        transform.parent = parent.transform;
	}
	
	// Update is called once per frame
	void Update () {

        // look at the camera position
		transform.parent.LookAt(Camera.main.transform);
        // Adds 90 degrees to the x angle after LookAt, each frame.
        transform.parent.eulerAngles += Vector3.right * 90;
	}
}
