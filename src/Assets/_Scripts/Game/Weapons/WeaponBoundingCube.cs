/*
 * Scales a locally authored Bounds by the transform's local scale, per axis, for both center and
 * size; size (1,2,1) with scale 2 gives (2,4,2).
 */
using UnityEngine;

public class WeaponBoundingCube : MonoBehaviour 
{
    public Bounds bounds;

    public Bounds relativeBoundingCube
    {
        get
        {
            Vector3 size = multiplyVector3(bounds.size, transform.localScale);
            Vector3 center = multiplyVector3(bounds.center, transform.localScale);

            return new Bounds(center, size);
        }
    }

    private Vector3 multiplyVector3(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
