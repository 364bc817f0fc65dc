/*
 * Wraps one spawn location that spawns at most one prefab per frame, queues extra requests for
 * later frames, and goes unready for spawnPointCooldown seconds after each spawn. It tracks what
 * it spawned, dropping and counting objects that become null or inactive, and entry points sum
 * these counts to measure wave progress.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnPoint
{
	public Transform spawnTransform;
	public float spawnPointCooldown = 1.0f;
	
	[System.NonSerialized]
	public float distanceToPlayer;

	[System.NonSerialized]
	public bool isReadyToSpawn = true;

	private float currentSpawnCooldown;
	private List<GameObject> spawnQueue;
	private bool hasSpawnedThisFrame;
	
	[System.NonSerialized]
	public List<GameObject> objectsSpawned;
	
	private int _numSpawnedDeadOrDisabled;
	
	public int NumSpawnedDeadOrDisabled
	{
		get { return _numSpawnedDeadOrDisabled; }
		set { _numSpawnedDeadOrDisabled = value; }
	}
	
	public SpawnPoint()
	{
		objectsSpawned = new List<GameObject>();
		currentSpawnCooldown = spawnPointCooldown;
		spawnQueue = new List<GameObject>();
	}
	
	public void Update()
	{
		for (int idx = 0; idx < objectsSpawned.Count; ++idx)
		{
			// Removing shifts later items down, so idx steps back to recheck the same slot.
			if (objectsSpawned[idx] == null || (!objectsSpawned[idx].active))
			{
				objectsSpawned.RemoveAt(idx);
				--idx;
				
				++_numSpawnedDeadOrDisabled; // count the dead or disabled one
			}
		}
		
		hasSpawnedThisFrame = false;
		
		// hasSpawnedThisFrame was just cleared, so one deferred prefab spawns per frame whether or
		// not the point is ready, and it restarts the cooldown.
		if (spawnQueue.Count > 0)
		{
			spawn(spawnQueue[0]);
			spawnQueue.RemoveAt(0);
		}
	
		if (isReadyToSpawn)
		{
			return;
		}
		
		// Counts down while unready; readiness returns on the first frame that finds the cooldown
		// at or below zero.
		if (currentSpawnCooldown > 0)
		{
			currentSpawnCooldown -= Time.deltaTime;
		}
		else
		{
			isReadyToSpawn = true;
		}
	}
	
	public void spawn(GameObject prefab)
	{
		if (prefab == null)
		{
			Debug.LogWarning("SpawnPoint cannot spawn null object.");
			return;
		}
		
		if (hasSpawnedThisFrame)
		{
			spawnQueue.Add(prefab);
			return;
		}
		
		GameObject spawnedObj = PrefabSpawner.Spawn(prefab, spawnTransform.position, spawnTransform.rotation);	
		
		Actor spawnedActor = spawnedObj.GetComponent<Actor>();
		if (spawnedActor != null)
		{
			spawnedActor.init();
			if (ScreenManagerHUD.Instance != null)
			{
				ScreenManagerHUD.Instance.actorSpawned(spawnedActor);
			}
		}
		
		objectsSpawned.Add(spawnedObj);
		isReadyToSpawn = false;
		currentSpawnCooldown = spawnPointCooldown;
		hasSpawnedThisFrame = true;
	}
}
