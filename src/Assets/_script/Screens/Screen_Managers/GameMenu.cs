/*
 * Exposes the last awakened instance statically; destroying any instance sets it back to null.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour {
	
	private static GameMenu _instance;
	
	public static GameMenu Instance {
		get { return _instance; }
	}
	
	void Awake() {
		_instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
}
