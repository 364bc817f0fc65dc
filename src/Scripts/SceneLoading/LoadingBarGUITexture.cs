/*
 * Draws a loading screen with Unity's immediate-mode GUI: a splash fitted to the screen height and
 * a progress bar near the bottom. The object survives scene loads and keeps the screen from
 * sleeping. OnGUI recomputes both rects every frame, and SetWidthPercentage moves a cover across
 * the bar to show progress.
 */
using DeepThought;
using UnityEngine;

public class LoadingBarGUITexture : MonoBehaviour
{
	private float _initialX = -1;
	
	public float initialWidth;
	public float initialHeight;
	
	private float _lastProgress;

	public Texture splashTexture;
	public Texture barTexture;
	public Texture barCoverTexture;
	
	// We are always based on 1024x768
	Rect spashRect	= new Rect(-1024/2, -768/2, 1024, 768);
	
	// These rects are relative to 1024x768
	Rect barRect 		= new Rect(-120.8f, 	-300, 254.92f, 26);
	Rect barCoverRect 	= new Rect(-120.8f, 	-300, 254.92f, 26);
	private bool doShowBar = true;

	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		useGUILayout = false;	
		setUpSplashRect();
		setUpBarRects();
		
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Scales the reference bar rect by screen size over initialWidth and initialHeight. Example:
	/// initialWidth 1024 on a 2048-wide screen gives xScale 0.5, width 509.84 and x -241.6.
	/// </summary>
	private void setUpBarRects()
	{
		Rect unmodifiedSize 	= new Rect(-120.8f, 	-300, 254.92f, 26);

		float aspect = unmodifiedSize.width / unmodifiedSize.height;
		float xScale = initialWidth / Screen.width;
		float yScale = initialHeight / Screen.height;
		float localHeight = unmodifiedSize.height / yScale;
		
		float localWidth = unmodifiedSize.width / xScale;
		float localX = unmodifiedSize.x / xScale;
		float localY = unmodifiedSize.y / yScale;
		// The x offset is captured only on the first call, so later screen-size changes resize the
		// bar but leave its x offset unchanged.
		if(_initialX == -1)
		{
			_initialX = localX;
		}
		
		barRect 	= new Rect(_initialX + Screen.width / 2f,	Screen.height * 0.9f, localWidth, localHeight);
		
		// The cover starts at the progress point and is drawn after the bar, so it hides the part
		// to the right. At progress 0.25, the first quarter of the bar shows.
		barCoverRect= new Rect(_initialX + _lastProgress*localWidth + Screen.width / 2f, 	Screen.height * 0.9f, localWidth, localHeight);
	}
	
	/// <summary>
	/// Fits the 4:3 splash to the screen height and centres it. Example: 1920x1080 gives a width of
	/// 1440 at x 240.
	/// </summary>
	private void setUpSplashRect()
	{
		Rect unmodifiedSize = new Rect(-1024/2, -768/2, 1024, 768);
		float aspect = unmodifiedSize.width / unmodifiedSize.height;
		float scale = unmodifiedSize.height / Screen.height;
		
		float newHeight = Screen.height;
		
		float newWidth = newHeight * aspect;
		float newX = -newWidth * 0.5f;
		float newY = -newHeight * 0.5f;
		
		spashRect = new Rect(newX + Screen.width / 2f,	newY + Screen.height / 2f, newWidth, newHeight);
	}
	
	public void SetWidthPercentage(float p)
	{
		p= Mathf.Clamp01(p);
		_lastProgress = p;
		setUpBarRects();
	}
	
	public bool visible
	{
		get{return doShowBar;}
		set{doShowBar=value;}
	}
	void OnGUI() 
	{
		if(!doShowBar)
			return;
		
		setUpBarRects();
		setUpSplashRect();
		GUI.DrawTexture (spashRect, splashTexture);
		GUI.DrawTexture(barRect, barTexture);
		GUI.DrawTexture(barCoverRect, barCoverTexture);
	}
}
