using UnityEngine;

public class EnemyWaveManager : WaveManager
{
	private static EnemyWaveManager _instance;
	
	public float killHeight = -10.0f;
	
	public static EnemyWaveManager Instance
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
}
