/*
 * Exposes the most recently awakened instance through a static property; destroying any instance
 * sets it to null.
 */
using UnityEngine;

public class SidekickSelect : MonoBehaviour {
	private static SidekickSelect _instance;
	
	public static SidekickSelect Instance {
		get { return _instance; }
	}
	
	void Awake() {
		_instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
}
