/*
 * Steps a texture offset through a 4-by-2 grid of frames, one frame every frameDelay seconds,
 * through a coroutine flag that Update consumes.
 */
using UnityEngine;
using System.Collections;

public class FlameThrowerAnimCycle : MonoBehaviour
{
	public int offsetX;
	public int offsetY;
	public float frameDelay = 1.0f;
	
	private bool _doUpdate = false;
	
	void OnEnable()
	{
		StartCoroutine(WaitForNextFrame());
	}
	
	void Update()
	{
		if (_doUpdate)
		{
			_doUpdate = false;
			
			// The cell at column 2, row 1 gives an offset of (0.5, 0.5).
			renderer.material.mainTextureOffset = new Vector2(offsetX * 0.25f, offsetY * 0.5f);

			offsetX++;
			if (offsetX > 3)
			{
				offsetX = 0;
				offsetY++;
				if (offsetY > 1)
				{
					offsetY = 0;
				}
			}
			
			StartCoroutine(WaitForNextFrame());
		}
	}
	
	IEnumerator WaitForNextFrame()
	{
		yield return new WaitForSeconds(frameDelay);
		_doUpdate = true;
	}
}
