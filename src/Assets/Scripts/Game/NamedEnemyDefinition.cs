/*
 * An enemy definition with a name and a high-detail prefab path. The prefab is loaded from
 * Resources on first use and kept until clearPrefabs.
 */
using System;
using UnityEngine;

[Serializable]
public class NamedEnemyDefinition : EnemyDefinition
{
	public string enemyName;
	public string hdPrefabLocation;

	private GameObject _hdPrefab;

	public GameObject getNamedEnemyHD(Vector3 position, Quaternion rotation)
	{
		if (_hdPrefab == null)
		{
			_hdPrefab = Resources.Load(hdPrefabLocation) as GameObject;
		}
		// If the path loads nothing, the method returns null and the next call tries the load
		// again.
		if (_hdPrefab == null)
		{
			return null;
		}
		return PrefabSpawner.Spawn(_hdPrefab, position, rotation);
	}

	public void clearPrefabs()
	{
		_hdPrefab = null;
	}
}
