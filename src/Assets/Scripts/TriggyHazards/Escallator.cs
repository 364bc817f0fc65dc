using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// When you enter the trigger mesh on the escalator, your velocity will automatically add a force in 
/// the forward vector from the unity transform this script is attached to. To use simply add this 
/// script to an empty unitygameobject, then add a TRIGGER MESH for the escalator. You will be able to drag and drop 
/// a FORWARD VELOCITY in the escalator script
/// </summary>
public class Escallator : MonoBehaviour {
    public float strength = 0.1f;
    public float updateInterval = 0.1f;

	Dictionary<int, Transform> _objectsOnEscalator = new Dictionary<int, Transform>();
    List<int> _removeKeys = new List<int>();
    /// <summary>
    /// Static registry of every escalator that has started. ResetAllEscallators drops destroyed
    /// entries and resets the rest, while ClearInstances empties it.
    /// </summary>
    static List<Escallator> AllEscallators = new List<Escallator>();

    bool _doTracking = false;    
    bool _updateLoopRunning = false;
    float _lastUpdateTime = 0.0f;

    public static void ResetAllEscallators() {
        for (int i = AllEscallators.Count - 1; i >= 0; --i ) {
            if(AllEscallators[i] == null) {
                AllEscallators.RemoveAt(i);
            }
            else {
                AllEscallators[i].Reset();
            }
        }
    }

    public static void ClearInstances() {
        AllEscallators.Clear();
    }

    void Start() {
        if (AllEscallators.Contains(this)) {
            return;
        }
        AllEscallators.Add(this);
    }

    public void Reset() {
        _objectsOnEscalator.Clear();
        _removeKeys.Clear();
        _doTracking = false;
    }

    /// <summary>
    /// Entries are keyed by collider instance id, so re-entering the same collider overwrites its
    /// entry instead of adding one.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
    	//A lot of colliders are at the same location (since we need 1 per character for physics) so let's just store the transform.
        _objectsOnEscalator[other.GetInstanceID()] = other.transform;

        _doTracking = true;
    }

    void OnTriggerExit(Collider other)
    {
    	int key = other.GetInstanceID();
    	if (_objectsOnEscalator.ContainsKey(key))
    	{
        	_objectsOnEscalator.Remove(key);

            if (_objectsOnEscalator.Count == 0) {
                _doTracking = false;
            }
    	}
    }

    void Update() {
        if (_doTracking == false) { return; }

        // Forces are applied at most once per updateInterval, so the overall push depends on both
        // strength and updateInterval.
        if(_lastUpdateTime + updateInterval > Time.time) {
            return;
        }
        _lastUpdateTime = Time.time;

        if (gameObject.collider == null) {
            return;
        }
        // The bounds are read live each tick, so a moved escalator moves its push zone too.
        Bounds escalatorBounds = gameObject.collider.bounds;

        if(_objectsOnEscalator == null || _objectsOnEscalator.Count == 0) {
            return;
        }

        _removeKeys.Clear();
        // The dictionary cannot change during foreach, so stale keys are collected and removed
        // after the loop.
        foreach(KeyValuePair<int, Transform> kvp in _objectsOnEscalator) {
            int key = kvp.Key;
            Transform trans = kvp.Value;
            if (trans == null) {
                continue;
            }
            GameObject warpNode = trans.gameObject;

            // Only objects whose collider sits on a GameObject with both a CharacterController and
            // an Actor are pushed.
            CharacterController warpController = warpNode.GetComponent<CharacterController>();
            if (warpController == null) {
                continue;
            }

            Actor warpActor = warpNode.GetComponent<Actor>();
            if(warpActor == null) {
                continue;
            }
            if (escalatorBounds.Contains(warpNode.transform.position)) {
                warpActor.applyForce(transform.forward, strength, false, true);
        	}
            else if (_objectsOnEscalator.ContainsKey(key)) {
                _removeKeys.Add(key);
        	}
    	}

        for(int i = 0; i < _removeKeys.Count; ++i) {
            _objectsOnEscalator.Remove(_removeKeys[i]);
        }
        _removeKeys.Clear();

        if (_objectsOnEscalator.Count == 0) {
            _doTracking = false;
        }
    }
}
