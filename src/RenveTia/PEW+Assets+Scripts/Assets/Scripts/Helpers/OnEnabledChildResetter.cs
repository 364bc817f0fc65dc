/*
 * Records each direct child's local position and rotation in Start and restores them whenever the
 * object is enabled again, so children moved during an earlier use start from their original pose.
 */
using UnityEngine;

public class PositionAndRotation
{
	private Vector3 initialPosition;
	private Quaternion initialRotation;
	private Transform transformManaged;
	
	public PositionAndRotation(Transform transformManaged)
	{
		this.transformManaged = transformManaged;
		initialPosition = transformManaged.localPosition;
		initialRotation = transformManaged.localRotation;
	}
	
	public void reset()
	{
		transformManaged.localPosition = initialPosition;
		transformManaged.localRotation = initialRotation;
	}
}

public class OnEnabledChildResetter : MonoBehaviour
{
	PositionAndRotation[] childPositions;
	
	void Start()
	{
		childPositions = new PositionAndRotation[transform.childCount];
	
		for (int idx = 0; idx < transform.childCount; ++idx)
		{
			childPositions[idx] = new PositionAndRotation(transform.GetChild(idx));
		}
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start on the first activation, so nothing is recorded yet and the
		// reset is skipped.
		if (childPositions == null)
		{
			return;
		}
		
		for (int idx = 0; idx < transform.childCount; ++idx)
		{
			childPositions[idx].reset();
		}
	}
}
