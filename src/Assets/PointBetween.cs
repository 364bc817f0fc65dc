/*
 * Places this object at the fraction ratio along the line from start to end, plus a new random
 * offset on each axis within ±_randomOffset. ratio 0.5 gives the midpoint. Update repositions the
 * object each frame unless useBuiltInUpdate is off; callers then use UpdatePosition.
 */
using UnityEngine;

public class PointBetween : MonoBehaviour
{
	public Transform start;
	public Transform end;
	public float ratio;
	public bool useBuiltInUpdate = true;
	public Vector3 _randomOffset = Vector3.zero;
	
	void Update()
	{
		if( start == null || end == null )
		{
			return;
		}
		
		if( !useBuiltInUpdate )
		{
			return;
		}
		
		UpdatePosition();
	}
	
	public void UpdatePosition()
	{
		Vector3 randomOffsetValue = _randomOffset;
		randomOffsetValue.x = Random.Range( -_randomOffset.x, _randomOffset.x );
		randomOffsetValue.y = Random.Range( -_randomOffset.y, _randomOffset.y );
		randomOffsetValue.z = Random.Range( -_randomOffset.z, _randomOffset.z );
		transform.position = Vector3.Lerp(start.position, end.position, ratio)+randomOffsetValue;
	}
}
