/*
 * Keeps the ally definitions behind a static Instance set in Awake. It looks allies up by name or
 * armour, removes them, spawns one at the player's position and rotation, and clears their cached
 * prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllyManager : MonoBehaviour {
	public static List<string> SEASON_ONE_ALLIES = new List<string>(new string[] { "Breeze", "Furno" });
	public static List<string> SEASON_TWO_ALLIES = new List<string>();

	public static AllyManager Instance;

	public List<AllyDefinition> allies;

	private GameObject allyInstance;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Returns the first ally with the name. If none matches, it returns the first ally in the
	/// list, so an empty list throws.
	/// </summary>
	public AllyDefinition GetAlly(string allyName) {
		foreach (AllyDefinition ally in allies) {
			if (ally.allyName == allyName) {
				return ally;
			}
		}
		return allies[0];
	}

	/// <summary>
	/// Returns a copy, so callers can change it without touching the manager's list.
	/// </summary>
	public List<AllyDefinition> getAllAllies() {
		return new List<AllyDefinition>(allies);
	}

	public string[] getAllAllyNames() {
		List<string> allyNames = new List<string>();
		foreach (AllyDefinition ally in allies) {
			allyNames.Add(ally.allyName);
		}
		return allyNames.ToArray();
	}

	public AllyDefinition getAllyFromArmourName(string armourName) {
		foreach (AllyDefinition ally in allies) {
			if (ally.allyArmourName == armourName) {
				return ally;
			}
		}
		return null;
	}

	/// <summary>
	/// Walks backwards so every ally with the name is removed without skipping an entry.
	/// </summary>
	public void deleteAlly(string allyName) {
		for (int i = allies.Count - 1; i >= 0; i--) {
			if (allies[i].allyName == allyName) {
				allies.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Without a PlayerController the ally spawns at the origin with no rotation. The last spawned
	/// instance is kept for getAllyInstance, and it is null if the prefab failed to load.
	/// </summary>
	public GameObject Spawn(string allyName) {
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;
		if (PlayerController.Instance != null) {
			position = PlayerController.Instance.transform.position;
			rotation = PlayerController.Instance.transform.rotation;
		}
		allyInstance = GetAlly(allyName).spawn(position, rotation);
		return allyInstance;
	}

	public GameObject getAllyInstance() {
		return allyInstance;
	}

	public void clearPrefabs() {
		foreach (AllyDefinition ally in allies) {
			ally.clearPrefabs();
		}
	}
}
