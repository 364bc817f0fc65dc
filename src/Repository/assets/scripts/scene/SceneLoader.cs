/*
 * Loads a named scene asynchronously when signalled, showing an animated spinner or a loading bar
 * while it waits, then fires onLoadComplete. OnSignal sets up the feedback and starts the
 * LoadLevel coroutine. LoadLevel polls the async operation every timeStep seconds, calling
 * UpdateLoadingFeedback each time. A spinner with a texture pack takes priority over the bar. The
 * static currentSpinner exposes the active spinner while a load is running.
 */
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public static GUIEd_Object currentSpinner = null;

	public string levelName;
	public bool forceLoadIfAlreadyLoaded;
	public SignalSender onLoadComplete;

	public LoadingBarGUITexture loadingBar;
	public bool searchForBar;
	public float barTimestep = 0.5f;
	public GUIEd_Object loadingSpinner;
	public float spinnerTimestep = 0.15f;

	private float progress = 0.0f;
	
	private float timeStep = 0.25f;
	private float delta = 0.04f;
	
	private AsyncOperation levelLoader;
	
	int numFrames, frameIndex;
	float lastBarUpdate, barStartTime;
	
	private void OnSignal()
	{
		// The current scene is not reloaded unless forceLoadIfAlreadyLoaded is set.
		if (forceLoadIfAlreadyLoaded || Application.loadedLevelName != this.levelName)
		{
			progress = 0.0f;

			if (Debug.isDebugBuild)
				Debug.Log("Switching to scene: " + levelName);

			InitLoadingBar();
			StartCoroutine(LoadLevel());
		}
		else if (Debug.isDebugBuild)
            Debug.LogWarning("Not switching to scene: " + levelName + " (already loaded)");
	}
	
	IEnumerator LoadLevel()
	{
		// The load starts only after the current frame has rendered.
		yield return new WaitForEndOfFrame();

		levelLoader = Application.LoadLevelAsync(levelName);
		currentSpinner = loadingSpinner;
		
		while (!levelLoader.isDone)
		{
			UpdateLoadingFeedback();
			yield return new WaitForSeconds(timeStep);
		}
		
		if (loadingBar == null && searchForBar)
			loadingBar = FindObjectOfType(typeof(LoadingBarGUITexture)) as LoadingBarGUITexture;
			
		if (loadingBar != null)
			loadingBar.visible = false;
		
		// Fired after the bar is hidden, and before the spinner reference is cleared.
		onLoadComplete.SendSignals(this);
		levelLoader = null;
		currentSpinner = null;
	}
	
	void InitLoadingBar()
	{
		if (loadingBar == null && searchForBar)
			loadingBar = FindObjectOfType(typeof(LoadingBarGUITexture)) as LoadingBarGUITexture;
	    
		if (loadingSpinner != null && loadingSpinner.texturePack != null)
		{
			// The polling interval follows the chosen feedback: spinnerTimestep for the spinner,
			// barTimestep for the bar.
			timeStep = spinnerTimestep;
			numFrames = loadingSpinner.texturePack.GetNames().Length;
			frameIndex = 0;
			loadingSpinner._object.active = true;
		}
		else if (loadingBar != null)
		{
			loadingBar.visible = true;

			timeStep = barTimestep;

			progress = 0.0f;
			loadingBar.SetWidthPercentage(0.0f);

			lastBarUpdate = Time.realtimeSinceStartup;
			barStartTime = lastBarUpdate;
		}
	}
	
	private void UpdateLoadingFeedback()
	{
		if (loadingSpinner != null && loadingSpinner.texturePack != null)
		{
			// Advances one frame and wraps around. With 8 frames, index 7 goes to 0.
			int frame = (int)(loadingSpinner.texturePackIndex + 1.0f) % numFrames;
			loadingSpinner.texturePackIndex = frame;
			loadingSpinner.PollImageProperties();
			loadingSpinner._object.Refresh(true);
		}
		else if (loadingBar != null)
		{
			float frameDelta = Time.realtimeSinceStartup - lastBarUpdate;
			lastBarUpdate = Time.realtimeSinceStartup;

			float timeSoFar = Time.realtimeSinceStartup - barStartTime;
			// Estimates the total load time from progress so far. Half loaded after 2 seconds
			// gives 4. Before any progress, 9999 keeps the bar nearly still.
			float realSpeed = (levelLoader.progress == 0.0f) ? 9999.0f : (1.0f / levelLoader.progress) * timeSoFar;

			if (progress < levelLoader.progress)
				progress = Mathf.Min(progress + (frameDelta / realSpeed) * 0.4f, levelLoader.progress);

			if (progress > 1.0f)
				progress = 0.0f;

			loadingBar.SetWidthPercentage(progress);
		}
	}
}
