/*
 * Holds the enemy and named-enemy definitions for the scene, exposed through a static Instance set
 * in Awake. It filters enemies by difficulty, finds named enemies by name, and can release their
 * cached prefabs a frame at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
	public static EnemyManager Instance;

	public List<EnemyDefinition> enemies;
	public List<NamedEnemyDefinition> namedEnemies;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The filter includes enemies at or below the level. For example, definitions at 1, 3 and 5
	/// with level 3 give the first two.
	/// </summary>
	public List<EnemyDefinition> getEnemiesRelativeToLevel(int difficultyLevel)
	{
		List<EnemyDefinition> enemiesForLevel = new List<EnemyDefinition>();
		foreach (EnemyDefinition enemy in enemies)
		{
			if (enemy.difficultyLevel <= difficultyLevel)
			{
				enemiesForLevel.Add(enemy);
			}
		}
		return enemiesForLevel;
	}

	public NamedEnemyDefinition getNamedEnemy(string enemyName)
	{
		foreach (NamedEnemyDefinition enemy in namedEnemies)
		{
			if (enemy.enemyName == enemyName)
			{
				return enemy;
			}
		}
		return null;
	}

	/// <summary>
	/// A coroutine that clears one named enemy's prefabs per frame, then calls onComplete. With no
	/// named enemies, onComplete runs on the first step without waiting a frame.
	/// </summary>
	public IEnumerator clearPrefabs(DeepThoughtBehaviour.ReturnFunction onComplete)
	{
		foreach (NamedEnemyDefinition enemy in namedEnemies)
		{
			enemy.clearPrefabs();
			yield return null;
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
