/*
 * Describes one ally: its name, armour, prefab paths, level and weapon. Its stats are read from
 * the armour facade through allyArmourName. Prefabs load from Resources on first use and stay
 * cached until clearPrefabs. spawn records the last instance it made, which IsSpawned and
 * getCurrentInstance report on.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AllyDefinition {
	public string allyName;
	public string allyArmourName;
	public string hdAllyName;
	public string prefabLocation;
	public string hdPrefabLocation;
	public int allyLevel;
	public RangedAttack weapon;

	private GameObject _prefab;
	private GameObject _hdPrefab;
	private GameObject _currentInstance;

	/// <summary>
	/// True when the manager exists and some ally uses this armour.
	/// </summary>
	public static bool isArmourAllyArmour(string armourName) {
		return AllyManager.Instance != null && AllyManager.Instance.getAllyFromArmourName(armourName) != null;
	}

	public bool IsSpawned {
		get {
			// A spawned instance that has been deactivated does not count as spawned.
			return _currentInstance != null && _currentInstance.active;
		}
	}

	public GameObject getCurrentInstance() {
		return _currentInstance;
	}

	public string getAllyArmourName() {
		return allyArmourName;
	}

	public int speed() {
		return Facades<ArmourFacade>.Instance.GetArmour(allyArmourName).speedValue;
	}

	public float health() {
		return Facades<ArmourFacade>.Instance.GetArmour(allyArmourName).armourValue;
	}

	public int power() {
		return Facades<ArmourFacade>.Instance.GetArmour(allyArmourName).powerValue;
	}

	public float powerLevel() {
		return Facades<ArmourFacade>.Instance.GetArmour(allyArmourName).armourPowerLevel;
	}

	/// <summary>
	/// Loads and caches the normal prefab. Returns false if the path loads nothing, and the next
	/// call tries again.
	/// </summary>
	public bool getPrefab() {
		if (_prefab != null) {
			return true;
		}
		_prefab = Resources.Load(prefabLocation) as GameObject;

		return _prefab != null;
	}

	private bool getHDPrefab() {
		if (_hdPrefab != null) {
			return true;
		}
		_hdPrefab = Resources.Load(hdPrefabLocation) as GameObject;

		return _hdPrefab != null;
	}

	/// <summary>
	/// Does nothing unless the prefab was already loaded by getPrefab or spawn. In that case it
	/// yields the cache routine's steps to fill one cached copy.
	/// </summary>
	public IEnumerator prepopulatePrefab() {
		if (_prefab != null) {
			IEnumerator routine = PrefabSpawner.PrePopulateCache(_prefab, 1);

			while (routine.MoveNext()) {
				yield return routine.Current;
			}
		}
	}

	public GameObject InstantiateHDPrefab(Vector3 position, Quaternion rotation, bool doUsePrefabSpawner) {
		if (!getHDPrefab()) {
			return null;
		}
		// With the spawner the copy comes from PrefabSpawner; without it a fresh Instantiate is
		// made.
		if (doUsePrefabSpawner) {
			return PrefabSpawner.Spawn(_hdPrefab, position, rotation);
		}
		return (GameObject)GameObject.Instantiate(_hdPrefab, position, rotation);
	}

	public GameObject spawn(Vector3 position, Quaternion rotation) {
		if (!getPrefab()) {
			return null;
		}
		// If the load fails, the method returns null before this line, so the previous instance
		// stays recorded.
		_currentInstance = PrefabSpawner.Spawn(_prefab, position, rotation);

		Actor actor = _currentInstance.GetComponent<Actor>();
		if (actor != null) {
			// The spawned actor is initialised at once, so it is ready when the caller receives
			// it.
			actor.init();
		}
		return _currentInstance;
	}

	/// <summary>
	/// Only drops the cached references; the current instance is kept.
	/// </summary>
	public void clearPrefabs() {
		_prefab = null;
		_hdPrefab = null;
	}
}
