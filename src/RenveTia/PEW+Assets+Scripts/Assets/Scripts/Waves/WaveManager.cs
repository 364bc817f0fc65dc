/*
 * Runs waves in order: each frame it recounts the unspawned, alive and dead enemies of the current
 * wave, then releases the next group once the start delay plus the group's time index has passed,
 * provided alive plus group size stays within MAX_ENEMY_CAP and, if required, the previous group's
 * entry points are empty. Groups go to entry points, whose queues do the spawning. When all groups
 * are released and nothing is unspawned or alive, it tells the HUD once, waits WAVE_CLEAR_TIME,
 * then advances the wave index and deactivates itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
	public const int MAX_ENEMY_CAP = 13;
	
	public Wave[] waves;
	
	/// <summary>
	/// Extra objects from spawnAdditionalObject; ones that turn null or inactive move into
	/// additionalSpawnsDead.
	/// </summary>
	[System.NonSerialized]
	public List<GameObject> objectsSpawned = new List<GameObject>();
	public int currentWaveIdx;
	public float lastWaveCompleteTime;
	public float currentWaveTime;
	public int additionalSpawnsDead;
	public int totalNumber;
	public int numSpawnedAlive;
	public int numSpawnedDead;
	public int numUnspawned;
	public bool isActive = true;
		
	protected const float WAVE_CLEAR_TIME = 2.0f;
	protected bool hasInformedHudOfWin;
	protected Wave currentWave;
	protected float currentWaveClearTime = WAVE_CLEAR_TIME;
	
	int getNumUnspawnedObjects()
	{
		if (waves.Length == 0 || currentWaveIdx >= waves.Length)
		{
			return 0;
		}
		
		int numLeftToSpawn = 0;
		
		for (int idx = 0; idx < currentWave.waveGroups.Length; ++idx)
		{
			// Groups from currentGroupIdx on are unreleased: 3 groups of 5 at index 1 give 10,
			// plus whatever waits in entry-point queues.
			if (idx > currentWave.currentGroupIdx - 1)
			{
				numLeftToSpawn += currentWave.waveGroups[idx].numToSpawn;
			}
		}
		
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave())
		{
			numLeftToSpawn += entryPoint.spawnQueue.Count;
		}
		
		return numLeftToSpawn;
	}
	
	int getNumSpawnedAlive()
	{
		if (waves.Length == 0 || currentWaveIdx >= waves.Length)
		{
			return 0;
		}

		int numStillAlive = 0;
		
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave())
		{
			// Queued prefabs count as alive, so a released group takes up its share of the cap
			// before it appears.
			numStillAlive += entryPoint.NumSpawnedObjects + entryPoint.spawnQueue.Count;
		}
		
		numStillAlive += objectsSpawned.Count;
		return numStillAlive;
	}
	
	/// <summary>
	/// Entry points of released groups, those below currentGroupIdx, without duplicates; empty
	/// before any wave is set.
	/// </summary>
	protected List<WaveEntryPoint> GetAllEntryPointsUsedSoFarThisWave()
	{
		List<WaveEntryPoint> entryPoints = new List<WaveEntryPoint>();
	
		if (currentWave != null)
		{
			for (int idx = 0; idx < currentWave.waveGroups.Length; ++idx)
			{
				if (idx <= currentWave.currentGroupIdx - 1)
				{
					foreach (WaveEntryPoint entry in currentWave.waveGroups[idx].potentialEntryPoints)
					{
						if (!entryPoints.Contains(entry))
						{
							entryPoints.Add(entry);
						}
					}
				}
			}
		}
		
		return entryPoints;
	}
	
	int getNumSpawnedDead()
	{
		if (waves.Length == 0 || currentWaveIdx >= waves.Length)
		{
			return 0;
		}
		
		int numSpawnedDead = 0;
		
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave())
		{
			numSpawnedDead += entryPoint.NumSpawnedDeadOrDisabled;
		}
		
		numSpawnedDead += additionalSpawnsDead;
		
		return numSpawnedDead;
	}
	
	protected virtual void Update()
	{
		if (!isActive)
		{
			return;
		}
		
		if (waves == null || currentWaveIdx >= waves.Length)
		{ 
			return;
		}
		
		// The counting helpers read currentWave, so it is set before them.
		currentWave = waves[currentWaveIdx];
	
		for (int idx = objectsSpawned.Count - 1; idx >= 0; --idx)
		{
			if (objectsSpawned[idx] == null || !objectsSpawned[idx].active)
			{
				++additionalSpawnsDead;
				objectsSpawned.RemoveAt(idx);
			}
		}
		
		totalNumber = 0;
		for (int idx = 0; idx < currentWave.waveGroups.Length; ++idx)
		{
			totalNumber += currentWave.waveGroups[idx].numToSpawn;
		}
		totalNumber += objectsSpawned.Count + additionalSpawnsDead;
		
		numUnspawned = getNumUnspawnedObjects();
		numSpawnedAlive = getNumSpawnedAlive();
		numSpawnedDead = getNumSpawnedDead();

		// The timer freezes once the win is reported and becomes lastWaveCompleteTime on reset.
		if (!hasInformedHudOfWin)
		{
			currentWaveTime += Time.deltaTime;
		}

		// limit active spawns
		if (numSpawnedAlive >= MAX_ENEMY_CAP)
		{
			return;
		}

		if (currentWave.currentGroupIdx >= currentWave.waveGroups.Length)
		{
			checkForEndOfWave();
			return;
		}
	
		// check if spawn this group now
		WaveGroup nextGroup = currentWave.waveGroups[currentWave.currentGroupIdx];

		// Waits until each entry point of the previous group has an empty queue and no tracked
		// objects.
		if (currentWave.currentGroupIdx > 0 && nextGroup.doWaitTillPreviousGroupFinished)
		{
			foreach (WaveEntryPoint entryPoint in currentWave.waveGroups[currentWave.currentGroupIdx - 1].potentialEntryPoints) 
			{
				if (!entryPoint.AreAllSpawnedObjectsDeadOrDisabled)
				{
					return;
				}
			}
		}
		
		if (currentWaveTime > currentWave.waveStartDelay + nextGroup.spawnTimeIndex)
		{
			// With 9 alive, a group of 5 would exceed 13, so the whole group waits.
			if (numSpawnedAlive + nextGroup.numToSpawn > MAX_ENEMY_CAP)
			{
				return;
			}
		
			WaveEntryPoint entryPoint = null;
			
			// ALL_IN_ONE_RANDOM gives one random point the whole group; SPREAD_EVENLY
			// round-robins, so 5 prefabs over 2 points give 3 and 2; SPREAD_RANDOMLY picks a point
			// per prefab.
			switch (nextGroup.waveEntry)
			{
				case EEntryType.ALL_IN_ONE_RANDOM:
				{
					entryPoint = nextGroup.potentialEntryPoints[UnityEngine.Random.Range(0, nextGroup.potentialEntryPoints.Length)];
					entryPoint.ConfigureSpawnPoints();
					entryPoint.Spawn(nextGroup);
					break;
				}
				case EEntryType.SPREAD_EVENLY:
				{	
					for (int idx = 0; idx < nextGroup.numToSpawn; ++idx)
					{
						entryPoint = nextGroup.potentialEntryPoints[idx % nextGroup.potentialEntryPoints.Length];
						entryPoint.ConfigureSpawnPoints();
						entryPoint.Spawn(nextGroup.spawnPrefab);
					}
					break;
				}
				case EEntryType.SPREAD_RANDOMLY:
				{
					for (int idx = 0; idx < nextGroup.numToSpawn; ++idx)
					{
						entryPoint = nextGroup.potentialEntryPoints[UnityEngine.Random.Range(0, nextGroup.potentialEntryPoints.Length)];
						entryPoint.ConfigureSpawnPoints();
						entryPoint.Spawn(nextGroup.spawnPrefab);
					}
					break;
				}
			}
	
			// At most one group is released per frame.
			currentWave.currentGroupIdx++;
		}
	}
	
	/// <summary>
	/// Tracks the object here so it counts toward alive, dead and total.
	/// </summary>
	public void spawnAdditionalObject(GameObject objectToSpawn, Vector3 position, Quaternion rotation)
	{
		GameObject spawnedObj = PrefabSpawner.Spawn(objectToSpawn, position, rotation);	
		
		Actor spawnedActor = spawnedObj.GetComponent<Actor>();
		if (spawnedActor != null)
		{
			spawnedActor.init();
		}
		
		objectsSpawned.Add(spawnedObj);
	}
	
	protected virtual void checkForEndOfWave()
	{
		// Anything queued or alive delays the end; the clear timer runs only when both are zero.
		if (numUnspawned > 0 || numSpawnedAlive > 0)
		{
			return;
		}

		if (!hasInformedHudOfWin)
		{
			ScreenManagerHUD hud = ScreenManagerHUD.Instance;
			if (hud != null)
			{
				hud.waveComplete();
			}
			hasInformedHudOfWin = true;
		}
		
		if (currentWaveClearTime > 0)
		{
			currentWaveClearTime -= Time.deltaTime;
		}
		else
		{
			endOfWave();
		}
	}

	protected virtual void endOfWave()
	{
		hasInformedHudOfWin = false;
		reset();
	}
	
	/// <summary>
	/// Deactivates the manager, zeroes the extra and per-point death counts of used entry points,
	/// and moves to the next wave with its timers restarted.
	/// </summary>
	public virtual void reset()
	{
		isActive = false;
		additionalSpawnsDead = 0;
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave())
		{
			foreach (SpawnPoint spawnPoint in entryPoint.spawnPoints)
			{
				spawnPoint.NumSpawnedDeadOrDisabled = 0;
			}
		}
		currentWaveIdx++;
		lastWaveCompleteTime = currentWaveTime;
		currentWaveTime = 0.0f;
		currentWaveClearTime = WAVE_CLEAR_TIME;
	}
}
