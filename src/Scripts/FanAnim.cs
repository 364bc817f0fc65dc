/*
 * Spins the object each frame around an axis through its own position, at fanSpeed degrees per
 * second. The axis is chosen once in Start, and later flags override earlier ones, so zAxis beats
 * yAxis, which beats xAxis.
 */
using UnityEngine;

public class fanAnim : MonoBehaviour {
	
	public bool xAxis;
	public bool zAxis;
	public bool yAxis = true;
	
	string rotateAxis = "yAxis";
	public float fanSpeed = 1;
	
	Vector3 verticalaxis;
 
	void Start () {
		if(xAxis){
			rotateAxis = "xAxis";
		}
		
		if(yAxis){
			rotateAxis = "yAxis";
		}
		
		if(zAxis){
			rotateAxis = "zAxis";
		}
		
		switch(rotateAxis){
			case "xAxis":
			// The axis is turned into a world direction only once, so later rotation of the object
			// does not move it.
			verticalaxis   = transform.TransformDirection(Vector3.left);
			break;
			case "yAxis":
			verticalaxis   = transform.TransformDirection(Vector3.up);
			break;
			case "zAxis":
			verticalaxis   = transform.TransformDirection(Vector3.forward);
			break;
		}
	}
 
	void  Update (){
    	transform.RotateAround (transform.position, verticalaxis, fanSpeed  * Time.deltaTime);
	}
}
