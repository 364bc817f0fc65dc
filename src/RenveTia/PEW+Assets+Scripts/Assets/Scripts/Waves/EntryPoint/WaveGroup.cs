/*
 * One batch of a wave: its release time, prefab and count, candidate entry points and how they
 * share it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WaveGroup
{
	public float spawnTimeIndex;
	public bool doWaitTillPreviousGroupFinished;
	public GameObject spawnPrefab;
	public EnemyDefinition spawnDefinition;
	public int numToSpawn;
	public WaveEntryPoint[] potentialEntryPoints;
	public EEntryType waveEntry = EEntryType.ALL_IN_ONE_RANDOM;
}
