/*
 * Runs a full-screen fade by driving a foreground image's alpha. fadeIn starts opaque and fades to
 * clear. fadeOut starts clear and rises. Either one activates the screen dock. Each update moves
 * alpha by the real frame time over half a second, and the dock switches off once alpha is fully
 * clear.
 */
using UnityEngine;

public class ScreenManagerFadeIn : ScreenManagerBase {
	
	private const float FADE_TIME = 0.5f;
	
	private static ScreenManagerFadeIn _instance;
	
	private GUIEd_Object foreground;
	private float currentAlpha = 1.0f;
	private float fadeDirection = -1.0f;
	
	public static ScreenManagerFadeIn Instance {
		get { return _instance; }
	}
	
	//-------------------------------------------------------------------------
	protected override void initialise()
	{
		_instance = this;
		foreground = _screen.GetGUIObject( "Foreground" );
		base.initialise();
	}
	
	//-------------------------------------------------------------------------
	public void fadeIn()
	{
		currentAlpha = 1.0f;
		fadeDirection = -1.0f;
		screenDock.active = true;
	}
	
	//-------------------------------------------------------------------------
	public void fadeOut()
	{
		currentAlpha = 0.0f;
		fadeDirection = 1.0f;
		screenDock.active = true;
	}
	
	//-------------------------------------------------------------------------
	protected override void onHide()
	{
		currentAlpha = 1.0f;
		fadeDirection = -1.0f;
	}
	
	//-------------------------------------------------------------------------
	protected override void updateScreen()
	{
		// At 30 fps each step is about (1/30)/0.5 = 0.067, clamped to the range 0 to 1.
		currentAlpha = Mathf.Clamp01( currentAlpha + fadeDirection * AudioFacade.REAL_DELTA_TIME / FADE_TIME );
		foreground._object.imageData.alphaInShader = currentAlpha;
		
		// Reaching full opacity reverses direction, so a fadeOut climbs to opaque, then fades back
		// to clear and deactivates the dock.
		if( currentAlpha >= 1.0f ) {
			fadeDirection = -1.0f;
		} else if( currentAlpha <= 0.0f ) {
			screenDock.active = false;
		}
	}
}
