/*
 * Placed in a newly loaded scene, it hides the loading spinner and the persistent loading bar on
 * Awake. In scenes whose name starts with "Level_", it covers the screen in black until GameFacade
 * exists and DeepThoughtBehaviour reports loading finished.
 */
using UnityEngine;

public class LoadingScreenClearer : MonoBehaviour
{
	private bool doBlankScreen = false;
	private Texture2D blackTexture;

	void Awake()
	{
		if(SceneLoader.currentSpinner != null)
		{
	        SceneLoader.currentSpinner._object.active = false;
	        SceneLoader.currentSpinner._object.Refresh(true);
		}

		LoadingBarGUITexture loadingBarGUITexture = FindObjectOfType(typeof(LoadingBarGUITexture)) as LoadingBarGUITexture;
		if(loadingBarGUITexture != null)
		{
			loadingBarGUITexture.visible = false;
		}

		doBlankScreen = Application.loadedLevelName.StartsWith("Level_");
		if(doBlankScreen && blackTexture == null)
		{
			blackTexture = (Texture2D) Resources.Load("black");
		}
	}

	void Update()
	{
		// Retries the texture load every frame while blanking, in case the load in Awake returned
		// null.
		if(doBlankScreen && blackTexture == null)
		{
			blackTexture = (Texture2D) Resources.Load("black");
		}

		if(doBlankScreen && Facades<GameFacade>.Instance != null && DeepThoughtBehaviour.IsLoadFinished)
		{
			doBlankScreen = false;
		}
	}

	void OnGUI()
	{
		if(!doBlankScreen)
			return;
			
		if(blackTexture != null)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);	
		}
	}
}
