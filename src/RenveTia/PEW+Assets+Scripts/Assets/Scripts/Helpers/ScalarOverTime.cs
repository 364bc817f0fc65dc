/*
 * Grows the local scale from minLocalScale to maxLocalScale and back along a half sine over
 * scalarTime seconds, restarting on each enable.
 */
using UnityEngine;

public class ScalarOverTime : MonoBehaviour
{
	public float scalarTime = 1.2f;
	public Vector3 maxLocalScale = new Vector3(1.0f, 1.0f, 1.0f);	
	public Vector3 minLocalScale = new Vector3(0.2f, 0.2f, 0.2f);
	
	private Vector3 scaleDiff;
	private float currentScaleTime = 0.0f;
	
	void Awake()
	{
		reset();
	}
	
	void OnEnable()
	{
		reset();
	}
	
	void Start()
	{
		reset();
	}
	
	public void reset()
	{
		currentScaleTime = 0.0f;
		transform.localScale = minLocalScale;
		scaleDiff = maxLocalScale - minLocalScale;
	}
	
	void Update()
	{
		currentScaleTime += Time.deltaTime;
		
		float scaleRatio = Mathf.Clamp01(currentScaleTime / scalarTime);
		// Halfway through, sin(90°)=1 gives maxLocalScale; once the ratio clamps at 1, sin(180°)
		// returns the scale to minLocalScale.
		transform.localScale = minLocalScale + (scaleDiff * Mathf.Sin(180 * scaleRatio * Mathf.Deg2Rad));
	}
}
