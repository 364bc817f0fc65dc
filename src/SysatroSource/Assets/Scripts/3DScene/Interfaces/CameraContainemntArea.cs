/*
 * Serializable rectangle-or-circle area data, plus a runtime camera-presence flag.
 */
using UnityEngine;

[System.Serializable]
public class CameraContainemntArea {
	public Rect squareArea;        
	public bool isCircle;
	public Vector2 circleCenter;
	public float circleRadius;
	[System.NonSerialized]
	public bool isCameraInArea;
}
