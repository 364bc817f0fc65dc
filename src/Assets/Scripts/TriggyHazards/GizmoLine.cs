/*
 * Draws a coloured polyline through linePoints in the editor, with a small sphere at each point; a
 * null point removes the segments on either side of it.
 */
using UnityEngine;

public class GizmoLine : MonoBehaviour {
    public Color colour;
    public Transform[] linePoints;

    void OnDrawGizmos() {
        if(linePoints == null || linePoints.Length < 2) {
            return;
        }
        Gizmos.color = colour;
        for(int i = 0; i < linePoints.Length - 1; ++i) {
            if(linePoints[i] == null || linePoints[i+1] == null) {
                continue;
            }

            Gizmos.DrawSphere(linePoints[i].position, 0.1f);
            Gizmos.DrawLine(linePoints[i].position, linePoints[i + 1].position);
        }

        // The loop only marks segment starts, so the last point's sphere is drawn here.
        if (linePoints[linePoints.Length - 1] != null) {
            Gizmos.DrawSphere(linePoints[linePoints.Length - 1].position, 0.1f);
        }
    }
}
