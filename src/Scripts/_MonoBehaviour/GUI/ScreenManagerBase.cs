/*
 * Per-frame driver for one GUI screen. It waits until its GUIEd_Screen's dock exists, then turns
 * changes in that dock's active flag into show and hide callbacks that subclasses override. While
 * the screen is visible, a left click on a GUIObject sends the message named by that object's
 * onclick property to this game object's components.
 */
using UnityEngine;
using DeepThought;

public class ScreenManagerBase : MonoBehaviour
{
	#region Private Consts
	private const string FADE_IN_DOCK_STRING = "FadeIn";
	private const string BUTTON_MESSAGE_STRING = "onclick";
	#endregion

	#region Protected Members
	protected GUIEd_Screen _screen;
	protected GUIScreenDock _screenDock;
	protected GUIScreenDock fadeInScreenDock;
	protected bool isInitialised;
	protected bool isVisible;
	#endregion

	protected GUIScreenDock screenDock
	{
		get{
			if(_screenDock == null && _screen != null)
				_screenDock = _screen.dock;
			return _screenDock;
		}
	}

	#region Public Statics
	public static void changeGUIObjectTexture(GUIObject guiObject, string textureResourceName)
	{
		guiObject.VerifyProperty("image", string.Empty).Text = textureResourceName;
		guiObject.Refresh(false);
	}

	public static void changeGUIObjectTexture(GUIObject guiObject, Texture texture)
	{
		// VerifyProperty guarantees an image child, so imageData is not null. If that read creates
		// the material, Refresh first loads a texture from Resources by this name, and the line
		// below then replaces it with the given texture.
		guiObject.VerifyProperty("image", string.Empty).Text = texture.name;
		guiObject.imageData.material.mainTexture = texture;
	}

	public static void changeGUIObjectTexture(GUIEd_Object guiObject, string textureResourceName)
	{
		changeGUIObjectTexture(guiObject._object, textureResourceName);
	}
	#endregion

	#region Protected Methods
	protected virtual void initialise()
	{
		fadeInScreenDock = Facades<GUILayoutFacade>.Instance.GetDock(FADE_IN_DOCK_STRING);
		isInitialised = true;
	}

	protected virtual void showFadeIn()
	{
		if(fadeInScreenDock != null)
			fadeInScreenDock.active = true;
	}

	protected virtual void onShow()
	{
	}

	protected virtual void onHide()
	{
	}

	protected virtual void updateScreen()
	{
	}

	protected virtual void NotifySignInSuccess()
	{
	}

	protected virtual void NotifySignInFail()
	{
	}
	#endregion

	#region Private Methods
	void Update()
	{
		if(!isInitialised){
			_screen = GetComponent<GUIEd_Screen>();
			// Until the dock is registered nothing is initialised, and the lookup repeats next
			// frame.
			if(_screen.dock == null)
				return;
			initialise();
		}
		if(screenDock == null)
			return;

		// wasVisible is false on the frame a screen appears, so a click on that same frame is not
		// handled.
		bool wasVisible = isVisible;
		if(screenDock.active != isVisible){
			if(screenDock.active){
				isVisible = true;
				showFadeIn();
				onShow();
			}else{
				onHide();
				isVisible = false;
			}
		}

		if(!isVisible)
			return;
		if(wasVisible && Input.GetMouseButtonDown(0))
			pressButton(screenDock, new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		updateScreen();
	}

	void OnLocationChange(string[] param)
	{
		gameObject.SendMessage("OnRefresh", null, SendMessageOptions.DontRequireReceiver);
	}

	private bool pressButton(Neuron parent, Vector2 point)
	{
		foreach(Neuron child in parent){
			GUIObject guiObject = child as GUIObject;
			if(guiObject == null || !guiObject.active || !guiObject.visible)
				continue;
			// Children are tested first, so a nested button wins over the one around it; an
			// inactive or hidden element removes its whole subtree from click testing.
			if(pressButton(guiObject, point))
				return true;
			if(guiObject.getChild(BUTTON_MESSAGE_STRING) != null && guiObject.screenBounds.Contains(point)){
				SendMessage(guiObject.getText(BUTTON_MESSAGE_STRING));
				return true;
			}
		}
		return false;
	}
	#endregion
}
