/*
 * Moves a GUI object by writing x and y into its bounds' xoffset and yoffset numbers, each
 * requested with a default of "0".
 */
using UnityEngine;

public class GUIObjectMover
{
	private GUIObject movingObject;

	public GUIObjectMover(GUIEd_Object movingObj)
	{
		movingObject = movingObj._object;
	}

	public void setPosition(Vector2 position)
	{
		movingObject.VerifyProperty("bounds", string.Empty).VerifyProperty("xoffset", "0").Number = position.x;
		movingObject.VerifyProperty("bounds", string.Empty).VerifyProperty("yoffset", "0").Number = position.y;
	}
}
