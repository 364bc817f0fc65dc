/*
 * Plays the startup logo sequence and then hands off to the menus once loading has finished.
 * onShow resets the sequence and updateScreen advances a frame-driven state machine through the
 * currentStage values. Each fade stage changes the alpha of a full-screen foreground overlay:
 * alpha 1 hides the logo and alpha 0 reveals it. DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING is
 * raised during fades and lowered while a logo is held. After the last logo, EndSequence waits for
 * loading, optionally plays the intro movie, and OnMovieComplete follows the "LoadComplete" link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenManagerCopyrightScreen : ScreenManagerBase
{
	//Studio Logo Display Timing
	private const float FADE_TIME = 0.75f;
	private const float LEGO_SHOW_TIME = 3.5f;
	private const float LEGOID_SHOW_TIME = 3.5f;
	
	//Mirevex Logo Display Timing
	private const float PRE_MIREVEX_DELAY = 0.0f;
	private const float PRE_LEGOID_DELAY = 0.0f;
	private const float MIREVEX_SHOW_TIME = 3.0f;
	
	public CopyrightDisplayStage currentStage;
	/// <summary>
	/// Counts down within the current stage; each stage sets it to its own duration on entry.
	/// </summary>
	private float  currentStageTime = FADE_TIME;
	/// <summary>
	/// Alpha written to the foreground overlay at the end of each updateScreen that reaches the end
	/// of the method.
	/// </summary>
	private float currentAlpha = 1.0f;
	private float ratio;

	//GUI-Ed objects
	private GUIEd_Object loadingAnim;
	private GUIEd_Object mirevexLogo;
	private GUIEd_Object legoLogo;
	private GUIEd_Object legoIdLogo;
	private GUIEd_Object copyrightText;
	private GUIEd_Object copyrightText2;
	private GUIEd_Object foreground;

	/// <summary>
	/// Number of updateScreen calls that do nothing after onShow; onShow resets it to 2.
	/// </summary>
	private int skipFrames = 2;

	private bool hasLoadedWebResourceGroup = false;
	private bool hasLoadedMenuResourceGroup = false;
	private bool isPlayingIntroMovie = false;
	/// <summary>
	/// Stops onShow from restarting a sequence already in progress; OnMovieComplete clears it so
	/// the sequence can run again.
	/// </summary>
	private bool hasStarted = false;

	private MovieTextureInfo introMovie;
	
	private float delta = 0.04f;

	private float progress = 0f;
	
	private LoadingBarGUITexture loadingBar;
	
	/// <summary>
	/// Initialises once, then activates the screen dock now or, if it is not assigned yet, through
	/// ActivateScreen.
	/// </summary>
	void Start()
	{
		if (isInitialised) {
			return;
		}
		
		initialise();
		
		_screen = this.gameObject.GetComponent<GUIEd_Screen>();

		if (screenDock != null) {
			screenDock.active = true;
		} else {
			StartCoroutine(ActivateScreen());
		}
	}
	
	/// <summary>
	/// Polls every 0.2 seconds until screenDock is assigned, then activates it.
	/// </summary>
	private IEnumerator ActivateScreen()
	{
		do {
			yield return new WaitForSeconds(0.2f);	
		} while (screenDock == null);
		
		screenDock.active = true;
		yield return null;
	}
	
	/// <summary>
	/// Looks up the GUI objects by their names in the screen; the stages below expect all of these
	/// to be found.
	/// </summary>
	protected override void initialise()
	{
		_screen = this.gameObject.GetComponent<GUIEd_Screen>();
		
		mirevexLogo = _screen.GetGUIObject("norvevanLogo");
		legoLogo = _screen.GetGUIObject("legoLogo");
		copyrightText = _screen.GetGUIObject("copyLabel");
		copyrightText2 = _screen.GetGUIObject("copyLabel2");
		foreground = _screen.GetGUIObject("Foreground");
		legoIdLogo = _screen.GetGUIObject("LEGOid");
		
		base.initialise();
	}

	protected override void showFadeIn()
	{
	}
	protected override void onShow()
	{
		// Guards against a second call restarting the sequence partway through.
		if(hasStarted)
			return;
		GameObject bbg = GameObject.Find ("BlackBackground");
		if(bbg != null)
			Destroy(bbg);
	
		
		
		loadingBar = (LoadingBarGUITexture)FindObjectOfType(typeof(LoadingBarGUITexture));
		
		if(loadingBar != null)
			loadingBar.SetWidthPercentage(0f);
		
		hasStarted = true;
		// Stage time starts at FADE_TIME, so the first fade computes alpha close to 1 and counts
		// down to 0.
		currentAlpha = 0;
		currentStageTime = FADE_TIME;
		
		currentStage = CopyrightDisplayStage.LEGO_FADE_IN;
		
		// Asset loading is paused during fades; each fade stage waits for the pause to be reported
		// before its timer moves.
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
		
		skipFrames = 2;
		
		legoIdLogo.isActive = false;
		mirevexLogo.isActive = false;
		legoLogo.isActive = true;
		copyrightText.isActive = true;
		copyrightText2.isActive = true;
		
		if(loadingBar != null)
		{
			loadingBar.visible = false;
			progress = 0;
		}
	}
	
	protected override void onHide()
	{
		if(loadingBar != null)
		{
			loadingBar.visible = false;
		}
	}
	
	protected override void updateScreen()
	{	

		// The first two updates after showing are skipped before any loading or stage logic runs.
		if(skipFrames > 0)
		{
			skipFrames--;
			return;
		}
		// Each resource group is requested once, and only after the current load has finished; the
		// flags are never reset.
		if(!hasLoadedMenuResourceGroup && DeepThoughtBehaviour.IsLoadFinished)
		{
			DeepThoughtBehaviour.Instance.loadResourceGroup("MenuScreens", null);
			hasLoadedMenuResourceGroup = true;
		}
		if(!hasLoadedWebResourceGroup && DeepThoughtBehaviour.IsLoadFinished)
		{
			DeepThoughtBehaviour.Instance.loadResourceGroup("WebScreens", null);
			hasLoadedWebResourceGroup = true;
		}
				
		// In the editor, once loading has finished, any key skips straight to the end of the
		// sequence.
		if(Application.isEditor && DeepThoughtBehaviour.IsLoadFinished)
		{
			if(Input.anyKey)
			{
				if(loadingBar != null)
				{
					Object.Destroy(loadingBar.gameObject);
				}
				OnMovieComplete();
				return;
			}
		}
		switch(currentStage)
		{
		
		case CopyrightDisplayStage.LEGO_FADE_IN:
		// The timer only runs once loading has paused or finished. The early return also skips the
		// alpha write at the end, so the overlay keeps its last value.
		if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			// Alpha falls from 1 to 0 over FADE_TIME. After 0.375 s it is 0.375 / 0.75 = 0.5.
			// Clamp01 returns exactly 0 once the time is at or below zero, so the equality test is
			// reliable.
			currentAlpha = Mathf.Clamp01(currentStageTime / FADE_TIME);
			if(currentAlpha == 0)
			{
				currentStage = CopyrightDisplayStage.LEGO_SHOWING;
				currentStageTime = LEGO_SHOW_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
			}
		break;
		case CopyrightDisplayStage.LEGO_SHOWING:
			currentStageTime -= Time.deltaTime;
			// Ratio reaches 1 once the stage time is at or below zero, which is 3.5 s here.
			// Loading is unpaused for the whole hold.
			ratio = 1.0f - Mathf.Clamp01(currentStageTime / LEGO_SHOW_TIME);
			if(ratio >= 1.0f)
			{
				currentStage = CopyrightDisplayStage.LEGO_FADE_OUT;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
			}
		break;
		case CopyrightDisplayStage.LEGO_FADE_OUT:	
			if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			// Mirror of the fade-in, with alpha rising from 0 to 1 so the overlay covers the logo
			// before the objects are swapped.
			currentAlpha = 1.0f - Mathf.Clamp01(currentStageTime / FADE_TIME);
			if(currentAlpha == 1.0f)
			{
				currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				legoIdLogo.isActive = false;
				mirevexLogo.isActive = true;
				legoLogo.isActive = false;
				copyrightText.isActive = false;
				copyrightText2.isActive = false;
			}
			break;
		// Swaps the active objects and starts the LEGOID fade once ratio reaches 1.
		case CopyrightDisplayStage.PRE_LEGOID_DELAY:
			currentStageTime -= Time.deltaTime;
			ratio = 1.0f - Mathf.Clamp01(currentStageTime / PRE_LEGOID_DELAY);
			if(ratio >= 1.0f)
			{
				currentStage = CopyrightDisplayStage.LEGOID_FADE_IN;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				legoIdLogo.isActive = true;
				mirevexLogo.isActive = false;
				legoLogo.isActive = false;
				copyrightText.isActive = false;
				copyrightText2.isActive = false;
			}
			break;
		case CopyrightDisplayStage.LEGOID_FADE_IN:
			if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			currentAlpha = Mathf.Clamp01(currentStageTime / FADE_TIME);
			if(currentAlpha == 0)
			{
				currentStage = CopyrightDisplayStage.LEGOID_SHOWING;
				currentStageTime = LEGOID_SHOW_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
			}
		break;
		case CopyrightDisplayStage.LEGOID_SHOWING:
			currentStageTime -= Time.deltaTime;
			ratio = 1.0f - Mathf.Clamp01(currentStageTime / LEGOID_SHOW_TIME);
			if(ratio >= 1.0f)
			{
				currentStage = CopyrightDisplayStage.LEGOID_FADE_OUT;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
			}
		break;
		case CopyrightDisplayStage.LEGOID_FADE_OUT:	
			if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			currentAlpha = 1.0f - Mathf.Clamp01(currentStageTime / FADE_TIME);
			// The stage is set to MIREVEX_FADE_IN, but EndSequence overwrites it with
			// WAITING_FOR_LOAD in the same step.
			if(currentAlpha == 1.0f)
			{
				currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				legoIdLogo.isActive = false;
				mirevexLogo.isActive = false;
				legoLogo.isActive = false;
				copyrightText.isActive = false;
				copyrightText2.isActive = false;
				EndSequence();
			}
			break;
		// Works like PRE_LEGOID_DELAY, but activates mirevexLogo and starts its fade-in.
		case CopyrightDisplayStage.PRE_MIREVEX_DELAY:
			currentStageTime -= Time.deltaTime;
			ratio = 1.0f - Mathf.Clamp01(currentStageTime / PRE_MIREVEX_DELAY);
			if(ratio >= 1.0f)
			{
				currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				legoIdLogo.isActive = false;
				mirevexLogo.isActive = true;
				legoLogo.isActive = false;
				copyrightText.isActive = false;
				copyrightText2.isActive = false;
			}
			break;
		case CopyrightDisplayStage.MIREVEX_FADE_IN:
			if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			currentAlpha = Mathf.Clamp01(currentStageTime / FADE_TIME);
			if(currentAlpha == 0)
			{
				currentStage = CopyrightDisplayStage.MIREVEX_SHOWING;
				currentStageTime = MIREVEX_SHOW_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
			}
		break;
		case CopyrightDisplayStage.MIREVEX_SHOWING:
			currentStageTime -= Time.deltaTime;
			ratio = 1.0f - Mathf.Clamp01(currentStageTime / MIREVEX_SHOW_TIME);
			if(ratio >= 1.0f)
			{
				currentStage = CopyrightDisplayStage.MIREVEX_FADE_OUT;
				currentStageTime = FADE_TIME;
				DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
			}
		break;
		case CopyrightDisplayStage.MIREVEX_FADE_OUT:
			if(!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished)
			{
				return;
			}
			currentStageTime -= Time.deltaTime;
			currentAlpha = 1.0f - Mathf.Clamp01(currentStageTime / FADE_TIME);
			
			if(currentAlpha == 1.0f)
			{
					// The logo is hidden and its shader alpha is zeroed as well as being
					// deactivated.
					mirevexLogo.isActive = false; 
					mirevexLogo.isVisible = false;
					mirevexLogo._object.imageData.alphaInShader = 0.0f;
				
				// Demo mode ends after this logo. Otherwise the sequence continues to the LEGOID
				// logo.
				if(GameFacade.IS_DEMO_MODE)
				{
					EndSequence();
				}
				else
				{
					currentStage = CopyrightDisplayStage.LEGOID_FADE_IN;
					currentStageTime = FADE_TIME;
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
					legoIdLogo.isActive = true;
					mirevexLogo.isActive = false;
					legoLogo.isActive = false;
					copyrightText.isActive = false;
					copyrightText2.isActive = false;
				}
			}
		break;
		// Waits for the load to finish, then removes the bar and asks for the intro movie at full
		// screen size.
		case CopyrightDisplayStage.WAITING_FOR_LOAD:
			if(DeepThoughtBehaviour.IsLoadFinished)
			{
				if(loadingBar != null)
				{
					Object.Destroy(loadingBar.gameObject);
				}
				introMovie = MovieTextureManager.getMovie("IntroMovie",new Vector2(Screen.width,Screen.height),0,false);
				if(introMovie != null && introMovie.hasMovie)
				{
					isPlayingIntroMovie = true;
					// OnMovieComplete is passed as the completion callback. The splash music
					// object is destroyed so it does not play over the movie.
					introMovie.playMovie(OnMovieComplete);
					GameObject sm = GameObject.Find("Splash Music");
					if(sm != null)
						Destroy(sm);
	
					currentStage = CopyrightDisplayStage.INTRO_MOVIE;
					
				}
				else
				{
					// With no movie available, finishes immediately.
					OnMovieComplete();
				}
			}
			break;
		case CopyrightDisplayStage.INTRO_MOVIE:
			if(introMovie != null && introMovie.hasMovie)
			{
				introMovie.update();
			}
			
			// Any key skips the movie.
			if(Input.anyKey)
			{
				
				OnMovieComplete();
			}
			break;
		case CopyrightDisplayStage.FINISHED:
		break;
		}
		
		// The overlay alpha is applied only when the foreground object and its image data exist.
		if(foreground._object != null && foreground._object.imageData != null)
			foreground._object.imageData.alphaInShader = currentAlpha;
	}

	/// <summary>
	/// Runs from the movie callback, a key skip, the editor skip, or when there is no movie. The
	/// intro music starts only if a movie had been loaded. Outside low-memory mode the dock and
	/// this object are destroyed; in low-memory mode the screen is kept and hasStarted is cleared
	/// so a later onShow can restart.
	/// </summary>
	private void OnMovieComplete()
	{
		if(Debug.isDebugBuild)
			Debug.Log("On Movie Complete");
		isPlayingIntroMovie = false;
		
		if(introMovie != null && introMovie.hasMovie)
		{
			introMovie.stopMovie();
			MovieTextureManager.destroyMovieTexture("IntroMovie");
			introMovie = null;
			
			Facades<AudioFacade>.Instance.playNewMusicClip("mu_intro",true,0.5f,0f,false);
		}
			
		hasStarted = false;
		Facades<FlowFacade>.Instance.FollowLink("LoadComplete");

		if(!GameFacade.IS_LOW_MEMORY_MODE)
		{
			_screenDock.kill();
			Destroy(this.gameObject);
		}
		currentStage = CopyrightDisplayStage.FINISHED;
		Resources.UnloadUnusedAssets();
	}

	

	/// <summary>
	/// Moves to WAITING_FOR_LOAD and lets loading resume. If loading is still running, alpha 0
	/// clears the overlay and the progress bar is shown and animated.
	/// </summary>
	private void EndSequence()
	{
		currentStage = CopyrightDisplayStage.WAITING_FOR_LOAD;
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
		
		if(!DeepThoughtBehaviour.IsLoadFinished)
		{
			if(loadingBar != null)
			{
				loadingBar.visible = true;
				progress = DeepThoughtBehaviour.LoadProgress;
				StartCoroutine(UpdateLoadingBar());
			}
			
			currentAlpha = 0;
		}

	}

	/// <summary>
	/// Waits one frame, then every 0.25 s moves the displayed progress toward the real value by at
	/// most 0.0025. For example, 0.5 with a load progress of 0.6 becomes 0.5025. The loop stops
	/// once the bar is no longer visible, as set in onHide.
	/// </summary>
	private IEnumerator UpdateLoadingBar()
	{
		yield return new WaitForEndOfFrame();
		
		while(loadingBar.visible)
		{
			if(progress < DeepThoughtBehaviour.LoadProgress)
			{
				progress = Mathf.Min(progress + 0.0025f, DeepThoughtBehaviour.LoadProgress);
			}
			
			// Progress above 1 wraps back to 0.
			if(progress > 1)
			{
				progress = 0;
			}
			
			loadingBar.SetWidthPercentage(progress);
			yield return new WaitForSeconds(0.25f);
		}
		yield return null;
	}

	/// <summary>
	/// The movie draws itself in OnGUI only while it is playing.
	/// </summary>
	void OnGUI()
	{
		if(isPlayingIntroMovie && introMovie != null)
		{
			introMovie.onGUI();
		}
	}
	
}
