/*
 * Records the name of the last actor that hit the puck, with "(Clone)" removed.
 */
using UnityEngine;

public class Puck : MonoBehaviour {
    public string lastTouch;

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.GetComponent<Actor>() != null) {
            lastTouch = collision.gameObject.name.Replace("(Clone)", "");
        }
    }
}
