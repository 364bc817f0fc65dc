/*
 * Base entry point holding a prefab queue and a set of spawn points. Spawn calls only enqueue, and
 * Update hands queued prefabs to points that are ready, one per point per frame. Its counters sum
 * the per-point lists so WaveManager can tell when a group's spawns are gone, and
 * ConfigureSpawnPoints is an empty hook for subclasses that choose points first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveEntryPoint : MonoBehaviour
{
	public SpawnPoint[] spawnPoints;
	public Queue<GameObject> spawnQueue;
	
	public bool IsSpawning
	{
		get { return (spawnQueue.Count > 0); }
	}
	
	/// <summary>
	/// Number of spawned objects not including ones that are dead or disabled.
	/// </summary>
	public int NumSpawnedObjects
	{
		get 
		{
			int total = 0;
			foreach (SpawnPoint spawnPoint in spawnPoints)
			{
				total += spawnPoint.objectsSpawned.Count;
			}
			
			return total;
		}
	}
	
	public int NumSpawnedDeadOrDisabled
	{
		get
		{
			int total = 0;
			foreach (SpawnPoint spawnPoint in spawnPoints)
			{
				total += spawnPoint.NumSpawnedDeadOrDisabled;
			}
			
			return total;
		}
	}
	
	public bool AreAllSpawnedObjectsDeadOrDisabled
	{
		// True only when the queue is empty and no tracked object remains; a point's list shrinks
		// only during that point's Update.
		get { return (!IsSpawning && NumSpawnedObjects == 0); }
	}
	
	public void Start()
	{
		spawnQueue = new Queue<GameObject>();
	}
	
	public virtual void ConfigureSpawnPoints()
	{
	}
	
	public virtual void Spawn(WaveGroup groupToSpawn)
	{
		if (groupToSpawn.spawnPrefab == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("EntryPoint: Cannot spawn null prefab!");
			}
			return;
		}
		
		// A numToSpawn of zero or less enqueues nothing.
		for (int i =  0; i < groupToSpawn.numToSpawn; ++i)
		{
			spawnQueue.Enqueue(groupToSpawn.spawnPrefab);
		}
	}
	
	public virtual void Spawn(GameObject individualPrefabToSpawn)
	{
		if (individualPrefabToSpawn == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("EntryPoint: Cannot spawn null prefab!");
			}
			return;
		}
		
		spawnQueue.Enqueue(individualPrefabToSpawn);
	}
	
	public virtual void destroyAllSpawnedObjects()
	{
		for (int idx = spawnPoints.Length - 1; idx >= 0; --idx)
		{
			for (int idx2 = spawnPoints[idx].objectsSpawned.Count - 1; idx2 >= 0; --idx2)
			{
				Actor actor = spawnPoints[idx].objectsSpawned[idx2].GetComponent<Actor>();
				
				if (actor != null)
				{
					actor.dieQuietly();
				}
				else
				{
					PrefabSpawner.Destroy(spawnPoints[idx].objectsSpawned[idx2]);
				}
			}
			
			// Lists and death counts are cleared here, so objects dismissed above are never
			// counted as dead later.
			spawnPoints[idx].objectsSpawned.Clear();
			spawnPoints[idx].NumSpawnedDeadOrDisabled = 0;
		}
	}
	
	void Update()
	{
		foreach (SpawnPoint spawnPoint in spawnPoints)
		{
			spawnPoint.Update();

			if (spawnQueue.Count > 0 && spawnPoint.isReadyToSpawn)
			{
				spawnPoint.spawn(spawnQueue.Dequeue());
			}
		}
	}
}
