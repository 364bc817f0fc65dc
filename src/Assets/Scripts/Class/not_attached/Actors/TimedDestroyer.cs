/*
 * Destroys its own GameObject after the given delay, by default detaching it from its parent
 * first.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour
{
    public void startTimer(float time, bool doDetachFromParent = true)
    {
        if (doDetachFromParent)
        {
            transform.parent = null;
        }
        Destroy(gameObject, time);
    }
}
