/*
 * Scene-wide wave manager exposed through a static instance. It starts inactive and the HUD
 * activates it when shown. initialise places a pickup at the scene's player-relative entry point.
 * prePopulateCache warms the spawner pool for each wave group with a prefab, one instance per
 * frame, then calls onComplete. After a wave ends, it stays active only while the HUD is shown or
 * absent.
 */
using UnityEngine;
using System.Collections;

public class EnemyWaveManager : WaveManager
{
	private static EnemyWaveManager _instance;
	
	public float killHeight = -10.0f;
	public Transform playerStart;
	
	public static EnemyWaveManager Instance
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		_instance = this;
		isActive = false;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	public void initialise()
	{
		PickupManager.Instance.setPlayerRelativeEntryPoint(FindObjectOfType(typeof(PlayerRelativeEntryPoint)) as PlayerRelativeEntryPoint);
		PickupManager.Instance.placePickup();
	}
	
	public IEnumerator prePopulateCache(DeepThoughtBehaviour.ReturnFunction onComplete)
	{
		foreach (Wave wave in waves)
		{
			foreach (WaveGroup group in wave.waveGroups)
			{
				if (group.spawnPrefab == null)
				{
					continue;
				}
				
				IEnumerator routine = PrefabSpawner.PrePopulateCache(group.spawnPrefab, group.numToSpawn);
				while (routine.MoveNext())
				{
					yield return routine.Current;
				}
			}
		}
		
		if (onComplete != null)
		{
			onComplete();
		}
	}
	
	protected override void endOfWave()
	{
		base.endOfWave();
		isActive = ScreenManagerHUD.Instance == null || ScreenManagerHUD.Instance.IsShown;
	}
}
