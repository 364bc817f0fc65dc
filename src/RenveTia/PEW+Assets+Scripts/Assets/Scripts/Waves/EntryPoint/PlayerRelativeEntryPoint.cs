/*
 * Spawns queued prefabs only from child spawn points inside a distance band around the player.
 * When the queue is non-empty and there are no candidates, it picks ready points strictly between
 * the squared min and max distances on the XZ plane and keeps the two nearest. On a later frame it
 * spends the queue on them: all at one random point in GROUP mode, otherwise one per point. It
 * also draws the points and the band as gizmos, rebuilding the points from children outside play
 * mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerRelativeEntryPoint : WaveEntryPoint
{
	public float minDistanceFromPlayer;
	public float maxDistanceFromPlayer;
	public ESpawnBehaviour entryPointBehavior;
	public EDistributionMode enemyDistribution;
	
	private Transform playerTransform;
	private float maxDistanceSquared;
	private float minDistanceSquared;
	private List<SpawnPoint> validSpawnPoints = new List<SpawnPoint>();
	private bool hasSetPointsThisFrame;
	
	public void Start()
	{
		spawnQueue = new Queue<GameObject>();
		
		// The player may not exist yet; Update retries the lookup every frame.
		findPlayer();
		maxDistanceSquared = maxDistanceFromPlayer * maxDistanceFromPlayer;
		minDistanceSquared = minDistanceFromPlayer * minDistanceFromPlayer;
	}
	
	private bool findPlayer()
	{
		if (playerTransform != null)
		{
			return true;
		}
		
		if (PlayerController.Instance != null)
		{
			playerTransform = PlayerController.Instance.gameObject.transform;
			return true;
		}
		
		return false;
	}
	
	void Update()
	{
		if (playerTransform == null)
		{
			if (!findPlayer())
			{
				return;
			}
		}
		
		// Reset each frame so the candidates are rebuilt at most once per frame.
		hasSetPointsThisFrame = false;
		
		for (int idx = spawnPoints.Length - 1; idx >= 0; --idx)
		{
			spawnPoints[idx].Update();
		}
		
		if (spawnQueue.Count == 0)
		{
			return;
		}
		
		// Candidates are chosen now and spawning waits for the next frame; if none qualify, this
		// repeats each frame.
		if (validSpawnPoints.Count == 0)
		{
			ConfigureSpawnPoints();
				
			return;
		}
				
		if (enemyDistribution == EDistributionMode.GROUP)
		{
			SpawnPoint spawnPoint = validSpawnPoints[Random.Range(0, validSpawnPoints.Count)];
			
			// GROUP empties the whole queue into one point, which itself spawns one per frame and
			// queues the rest.
			do
			{
				spawnPoint.spawn(spawnQueue.Dequeue());
			} while (spawnQueue.Count != 0);
		}
		else
		{		
			// Each point takes one prefab and leaves the list, so 3 prefabs and 2 candidates spawn
			// 2 now and the third waits for a new selection.
			do
			{				
				// pick a random spawn point
				SpawnPoint spawnPoint = validSpawnPoints[Random.Range(0, validSpawnPoints.Count)];
				spawnPoint.spawn(spawnQueue.Dequeue());
				validSpawnPoints.Remove(spawnPoint);
			} while (validSpawnPoints.Count != 0 && spawnQueue.Count != 0);
		}
	}
	
	/// <summary>
	/// Appends every point strictly inside the band on the XZ plane to the caller's list without
	/// clearing it, skipping unready points unless doRequireReadiness is false; distanceToPlayer is
	/// updated even for rejected points.
	/// </summary>
	public void getValidSpawnPoints(ref List<SpawnPoint> validSpawnPoints, bool doRequireReadiness = true)
	{	
		if (!findPlayer())
		{
			return;
		}
	
		for (int idx = spawnPoints.Length - 1; idx >= 0; --idx)
		{
			// Squared horizontal distance: offsets of 3 and 4 give 25.
			spawnPoints[idx].distanceToPlayer = Mathf.Pow(spawnPoints[idx].spawnTransform.position.x - playerTransform.position.x, 2) +
				Mathf.Pow(spawnPoints[idx].spawnTransform.position.z - playerTransform.position.z, 2);
				
			if (!doRequireReadiness || spawnPoints[idx].isReadyToSpawn)
			{
				if (spawnPoints[idx].distanceToPlayer > minDistanceSquared && 
					spawnPoints[idx].distanceToPlayer < maxDistanceSquared)
				{
					validSpawnPoints.Add(spawnPoints[idx]);
				}
			}
		}
	}
	public override void ConfigureSpawnPoints()
	{
		// WaveManager may call this once per prefab of a spread group, so the flag limits it to
		// one pass per frame.
		if (hasSetPointsThisFrame || !findPlayer())
		{
			return;
		}

		hasSetPointsThisFrame = true;
		
		validSpawnPoints.Clear();
		getValidSpawnPoints(ref validSpawnPoints);
		
		if (validSpawnPoints.Count < 2)
		{
			return;
		}
	
		// store only the two closest
		validSpawnPoints.Sort(sortSpawnPointsByDistance);
		
		// The sort is ascending, so trimming from the end keeps the two nearest.
		while (validSpawnPoints.Count > 2)
		{
			validSpawnPoints.RemoveAt(validSpawnPoints.Count - 1);
		}
	}
	
	private int sortSpawnPointsByDistance(SpawnPoint x, SpawnPoint y)
	{
		if ((x == null && y != null) || (x != null && y == null))
		{
			return (x == null) ? 1 : -1;
		}
		else if (x == y)
		{
			return 0;
		}
				
		if (x.distanceToPlayer > y.distanceToPlayer)
		{
			return 1;
		}
		else if (x.distanceToPlayer < y.distanceToPlayer)
		{
			return -1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Rebuilds the points from direct children with a 1 second cooldown, replacing inspector
	/// values.
	/// </summary>
	private void setSpawnPoints()
	{
		spawnPoints = new SpawnPoint[transform.childCount];
		
		for (int idx = 0; idx < transform.childCount; ++idx)
		{
			spawnPoints[idx] = new SpawnPoint();
			spawnPoints[idx].spawnTransform = transform.GetChild(idx);
			spawnPoints[idx].spawnPointCooldown = 1.0f;
		}
	}
	
	private void OnDrawGizmos()
	{
		findPlayer();
		
		if (!Application.isPlaying)
		{
			setSpawnPoints();
		}
		
		foreach (SpawnPoint spawnPoint in spawnPoints)
		{
			// Yellow means no player was found; otherwise green is inside the band and red
			// outside, using full 3D distance.
			if (playerTransform == null)
			{
				Gizmos.color = Color.yellow;
			}
			else
			{
				float distance = Vector3.Distance(playerTransform.position, spawnPoint.spawnTransform.position);
				Gizmos.color = (distance > minDistanceFromPlayer && distance < maxDistanceFromPlayer) ? Color.green : Color.red;
			}

			Gizmos.DrawSphere(spawnPoint.spawnTransform.position, 0.5f);
		}
		
		if (playerTransform == null)
		{
			return;
		}
		
		Transform tempDrawingGyro = new GameObject().transform;
		tempDrawingGyro.gameObject.name = "TempTargetingGyro";
			
		drawCircle(tempDrawingGyro, minDistanceFromPlayer, playerTransform, 60, Color.red);
		drawCircle(tempDrawingGyro, maxDistanceFromPlayer, playerTransform, 60, Color.green);
		
		DestroyImmediate(tempDrawingGyro.gameObject);
	}
	
	public static void drawCircle(Transform tempDrawingGyro, float radius, Transform origin, int numSegments, Color colour)
	{
		drawCircle(tempDrawingGyro, radius, origin, numSegments, colour, new Vector3(0.0f, 4.0f, 0.0f));
	}
	
	/// <summary>
	/// Draws numSegments edges around origin by turning the scratch transform 360/numSegments
	/// degrees about Y per edge; 60 segments give 6 degrees each.
	/// </summary>
	public static void drawCircle(Transform tempDrawingGyro, float radius, Transform origin, int numSegments, Color colour, Vector3 offset)
	{
		tempDrawingGyro.position = origin.position + offset;
		tempDrawingGyro.parent = origin;
		tempDrawingGyro.LookAt(tempDrawingGyro.position + origin.forward);
		
		Gizmos.color = colour;
		float referenceAngle = 360.0f / numSegments;
		for (int segment = 0 ; segment < numSegments; ++segment)
		{
			Vector3 startPoint = tempDrawingGyro.position + (tempDrawingGyro.forward * radius);
			tempDrawingGyro.eulerAngles += new Vector3(0, referenceAngle, 0);
			Vector3 endPoint = tempDrawingGyro.position + (tempDrawingGyro.forward * radius);
			
			Gizmos.DrawLine(startPoint, endPoint);
		}
	}
}
