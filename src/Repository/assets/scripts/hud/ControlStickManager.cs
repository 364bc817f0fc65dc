/*
 * Implements a floating virtual joystick. The first press inside the control area, or an
 * alternative rect, becomes the stick centre. Later movement relative to that centre yields a
 * direction scaled by deflection. In the editor the mouse stands in for touch; on devices one
 * finger id is tracked across frames. update returns the input vector and moves the stick graphic,
 * while getPressOutsideStick reports presses the stick does not own.
 */
using UnityEngine;
using DeepThought;

public class ControlStickManager
{
	GUIObject controlArea;
	GUIObject stickObject;

	Neuron controlAreaVisibilityNeuron;
	Neuron stickVisibilityNeuron;

	Vector2 proxyCenter;
	Vector2 stickCenter;
	Vector2 stickSize;

	Rect controlAreaBounds;

	/// <summary>
	/// -1 means no finger is tracked.
	/// </summary>
	int touchTracked = -1;

	bool hasIndependantControlArea = false;
	bool isEnabled = false;
	bool isMouseTracked = false;

	public ControlStickManager(GUIObject controlArea, GUIObject stickObject)
	{
		this.controlArea = controlArea;
		this.stickObject = stickObject;

		if (stickObject != null)
		{
			Rect stickBounds = stickObject.bounds.rect;
			stickSize = new Vector2(stickBounds.width, stickBounds.height);
			stickCenter = new Vector2(stickBounds.x, stickBounds.y);
		}
	}

	public void setAlternativeControlArea(Rect controlAreaBounds)
	{
		this.controlAreaBounds = controlAreaBounds;
		hasIndependantControlArea = true;
	}

	public void enableDisable(bool doEnable)
	{
		isEnabled = doEnable;

		if (controlArea != null)
		{
			controlArea.visible = doEnable;
		}

		if (stickObject != null)
		{
			stickObject.visible = doEnable;
		}
	}

	public bool getPressOutsideStick(out Vector2 pressPosition)
	{
		pressPosition = Input.mousePosition;

		if (Application.isEditor)
		{
			// In the editor a held mouse button counts only while the stick is not tracking the
			// mouse.
			return Input.GetMouseButton(0) && !isMouseTracked;
		}

		foreach (Touch finger in Input.touches)
		{
			if (finger.fingerId != touchTracked)
			{
				pressPosition = finger.position;
				return true;
			}
		}

		return false;
	}

	public Vector2 update()
	{
		if (!isEnabled)
		{
			return Vector2.zero;
		}

		Vector2 stickMovement = Vector2.zero;

		Rect detectionBounds = (hasIndependantControlArea)? controlAreaBounds : controlArea.screenBounds;

		if (Application.isEditor)
		{
			// The y is flipped against the layout's screen height so the position matches
			// detectionBounds. Screen.height is used if the facade is missing.
			Vector2 mousePos = new Vector2(Input.mousePosition.x, (Facades<GUILayoutFacade>.Instance == null? Screen.height : Facades<GUILayoutFacade>.Instance.ScreenHeight) - Input.mousePosition.y);

			if (Input.GetMouseButtonDown(0) || (isMouseTracked && Input.GetMouseButton(0)))
			{
				if (detectionBounds.Contains(mousePos) || isMouseTracked)
				{
					if (isMouseTracked == false)
					{
						proxyCenter = mousePos;
					}

					stickMovement = mousePos - proxyCenter;
					isMouseTracked = true;
				}
			}
			else
			{
				isMouseTracked = false;
			}
		}
		else
		{
			// Drops the tracked finger once it no longer appears among the touches.
			if (touchTracked != -1)
			{
				bool foundTrackedTouch = false;
				foreach (Touch finger in Input.touches)
				{
					if (finger.fingerId == touchTracked)
					{
						foundTrackedTouch = true;
						break;
					}
				}
				
				if (foundTrackedTouch == false)
				{
					touchTracked = -1;
				}
			}

			foreach (Touch finger in Input.touches)
			{
				Vector2 touchPos = new Vector2(finger.position.x, (Facades<GUILayoutFacade>.Instance == null? Screen.height : Facades<GUILayoutFacade>.Instance.ScreenHeight) - finger.position.y);

				// Skips other fingers while one is tracked, and skips fingers outside the area
				// when none is. If several new fingers start inside, the last one wins.
				if (finger.fingerId != touchTracked && (touchTracked != -1 || !detectionBounds.Contains(touchPos)))
				{
					continue;
				}

				if (touchTracked == -1)
				{
					proxyCenter = touchPos;
				}

				stickMovement = touchPos - proxyCenter;
				touchTracked = finger.fingerId;
			}
		}

		// The larger axis offset relative to half the area, tripled and clamped. A 300-wide area
		// with a 30-pixel x offset gives 30/150 × 3 = 0.6.
		float deflection = Mathf.Max(Mathf.Abs(stickMovement.x) / (detectionBounds.width * 0.5f), Mathf.Abs(stickMovement.y) / (detectionBounds.height * 0.5f));

		deflection = Mathf.Clamp01(deflection * 3.0f);

		// If |x|+|y| exceeds half the area minus half the stick, the vector is cut to that length.
		// For a 300 area and a 60 stick the limit is 120, keeping the graphic inside.
		float edgeSeparation = (Mathf.Abs(stickMovement.x) + Mathf.Abs(stickMovement.y)) / (detectionBounds.width * 0.5f - stickSize.x * 0.5f);

		if (edgeSeparation > 1.0f)
		{
			stickMovement = stickMovement.normalized * (detectionBounds.width * 0.5f - stickSize.x * 0.5f);
		}

		// Scales against a 640x480 reference, so the 6.5-pixel nudge grows with resolution.
		Vector2 scale = new Vector2(Screen.width / 640.0f, Screen.height / 480.0f);
		
		if (stickObject != null)
		{
			stickObject.gameObject.transform.position = stickCenter + new Vector2(stickMovement.x + 6.5f * scale.x, -stickMovement.y - 6.5f * scale.y);
		}

		// A zero movement normalizes to zero, so no press returns Vector2.zero.
		return stickMovement.normalized * deflection;
	}
}
