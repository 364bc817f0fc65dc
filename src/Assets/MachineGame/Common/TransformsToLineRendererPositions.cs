/*
 * Keeps a LineRenderer's vertices on transforms: vertex 0 is this object and vertex i+1 follows
 * positions[i]. PointBetween markers that don't update themselves are updated first so their
 * positions are current.
 */
using UnityEngine;

public class TransformsToLineRendererPositions : MonoBehaviour
{
	private LineRenderer _lineRenderer;

	public Transform[] positions;

	private void Start()
	{
		this._lineRenderer = base.GetComponent<LineRenderer>();
	}

	private void Update()
	{
		if (this._lineRenderer == null)
		{
			return;
		}
		this._lineRenderer.SetPosition(0, base.transform.position);
		for (int i = 0; i < this.positions.Length; i++)
		{
			PointBetween pointBetween = (this.positions[i] == null) ? null : this.positions[i].GetComponent<PointBetween>();
			if (pointBetween != null && !pointBetween.useBuiltInUpdate)
			{
				pointBetween.UpdatePosition();
			}
			// A null entry leaves its vertex as it was.
			if (!(this.positions[i] == null))
			{
				this._lineRenderer.SetPosition(i + 1, this.positions[i].position);
			}
		}
	}

	private void OnDrawGizmos()
	{
		// Fetched again since Start doesn't run in the editor; the preview writes offsets from
		// this object, vertex 0 at zero.
		this._lineRenderer = base.GetComponent<LineRenderer>();
		if (this._lineRenderer == null || this.positions == null)
		{
			return;
		}
		this._lineRenderer.SetPosition(0, Vector3.zero);
		for (int i = 0; i < this.positions.Length; i++)
		{
			if (!(this.positions[i] == null))
			{
				this._lineRenderer.SetPosition(i + 1, this.positions[i].position - base.transform.position);
			}
		}
	}
}
