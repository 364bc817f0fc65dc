/*
 * Resizes the GUITexture on Awake to full screen height, keeping its aspect ratio and centring it.
 */
using UnityEngine;

public class FullScreenGUITexture : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
			
		GUITexture t = GetComponent<GUITexture>();
		Rect r = t.pixelInset;
		
		float ar = r.width/r.height;
		
		float size = r.height / Screen.height;
	
		float destHeight = Screen.height;
		float destWidth = destHeight*ar;
		
		// E.g. a 400×200 inset on a 600-pixel-high screen becomes (-600, -300, 1200, 600).
		float xPos = -(destWidth*0.5f);
		float yPos = -(destHeight*0.5f);
		
		t.pixelInset = new Rect(xPos, yPos, destWidth, destHeight);
	}
}
