/*
 * Slippery zones that track the actors inside their triggers. Each rink updates an ObjectOnIceRink
 * per actor every frame. When an actor leaves, or the rink is reset, the rink divides the actor's
 * friction by 0.475 and forgets it. A static list holds every started rink so they can all be
 * reset together.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceRink : MonoBehaviour {
    Dictionary<Actor, ObjectOnIceRink> _objectsOnIce = new Dictionary<Actor, ObjectOnIceRink>();
    static List<IceRink> AllIceRinks = new List<IceRink>();

    public static void ResetAllIceRinks() {
        // Loops backwards so removing the nulls of destroyed rinks does not skip entries.
        for (int i = AllIceRinks.Count - 1; i >= 0; --i) {
            if (AllIceRinks[i] == null) {
                AllIceRinks.RemoveAt(i);
            }
            else {
                AllIceRinks[i].Reset();
            }
        }
    }

    public static void ClearInstances() {
        AllIceRinks.Clear();
    }

    /// <summary>
    /// Registers each rink once, even if Start runs again.
    /// </summary>
    void Start() {
        if (AllIceRinks.Contains(this)) {
            return;
        }
        AllIceRinks.Add(this);
    }

    public void Reset() {
        foreach (Actor actor in _objectsOnIce.Keys) {
            // Dividing by 0.475 raises friction about 2.1 times. For example, 0.19 becomes 0.4.
            actor.friction = actor.friction / 0.475f;
        }
        _objectsOnIce.Clear();
    }

    void OnTriggerEnter(Collider other) {
        Actor actor = other.GetComponent<Actor>();
        // Actors already on the rink are ignored, so overlapping colliders do not create a second
        // entry.
        if (actor == null || _objectsOnIce.ContainsKey(actor)) {
            return;
        }
        _objectsOnIce[actor] = new ObjectOnIceRink(actor);
    }

    void OnTriggerExit(Collider other) {
        Actor actor = other.GetComponent<Actor>();
        if (actor == null || !_objectsOnIce.ContainsKey(actor)) {
            return;
        }
        actor.friction = actor.friction / 0.475f;
        _objectsOnIce.Remove(actor);
    }

    void Update() {
        foreach (ObjectOnIceRink objectOnIce in _objectsOnIce.Values) {
            objectOnIce.update();
        }
    }
}
