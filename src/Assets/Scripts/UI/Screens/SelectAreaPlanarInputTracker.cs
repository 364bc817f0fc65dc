/*
 * Tracks a mouse drag that starts inside a rectangle and reports it each frame as a fraction of
 * the rectangle's size. On release, a horizontal drag of at least a tenth of the width fires the
 * left or right callback. Callers run update once per frame and must set both callbacks first.
 */
using UnityEngine;

public class SelectAreaPlanarInputTracker {
	public delegate void SwipeDirectionReturnFunction();
	
	private const float SWIPE_DISTANCE_DECIMAL = 0.1f;
	
	private SwipeDirectionReturnFunction onLeftSwipe;
	private SwipeDirectionReturnFunction onRightSwipe;
	private bool isTracking;
	private Vector2 startPosition;
	
	public void setOnLeftSwipeFunction(SwipeDirectionReturnFunction onSwipe) {
		onLeftSwipe = onSwipe;
	}
	
	public void setOnRightSwipeFunction(SwipeDirectionReturnFunction onSwipe) {
		onRightSwipe = onSwipe;
	}
	
	public Vector2 update(Rect area) {
		// Flips y so the point uses a top-left origin, matching the GUI Rect.
		Vector2 inputPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0) && area.Contains(inputPosition)) {
			isTracking = true;
			startPosition = inputPosition;
		}
		if (!isTracking) {
			return Vector2.zero;
		}
		Vector2 dragAmount = new Vector2((inputPosition.x - startPosition.x) / area.width, (inputPosition.y - startPosition.y) / area.height);
		if (!Input.GetMouseButton(0)) {
			stopTracking();
			// With an area 400 wide, releasing 50 px left of the start gives -0.125, a left swipe;
			// 30 px gives 0.075, which is no swipe.
			if (dragAmount.x <= -SWIPE_DISTANCE_DECIMAL) {
				onLeftSwipe();
			} else if (dragAmount.x >= SWIPE_DISTANCE_DECIMAL) {
				onRightSwipe();
			}
			return Vector2.zero;
		}
		return dragAmount;
	}
	
	public void stopTracking() {
		isTracking = false;
	}
}
