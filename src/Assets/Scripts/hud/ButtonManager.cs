/*
 * Wraps a HUD button. Activation goes through the GUIObject's active flag, and visibility through
 * a VisibilityGroup on the same object, so the two are set independently.
 */
using UnityEngine;

public class ButtonManager
{
	public GUIObject buttonGUIObject;

	private VisibilityGroup buttonVisibilityGroup;

	public ButtonManager(GUIEd_Object buttonEdObj)
	{
		buttonVisibilityGroup = new VisibilityGroup(buttonEdObj);
		buttonGUIObject = buttonEdObj._object;
	}

	public void enableDisable(bool doEnable)
	{
		buttonGUIObject.active = doEnable;
	}

	public bool isActive
	{
		get
		{
			return buttonGUIObject.active;
		}
	}

	public bool isVisible
	{
		get
		{
			return buttonVisibilityGroup.isVisible;
		}
		set
		{
			buttonVisibilityGroup.isVisible = value;
		}
	}
}
