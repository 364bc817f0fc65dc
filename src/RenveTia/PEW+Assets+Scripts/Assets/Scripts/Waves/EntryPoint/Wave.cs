/*
 * Holds one wave's start delay and groups, with currentGroupIdx marking the next group to release;
 * waveTags builds and caches the distinct prefab tags of its groups until clearWaveTags drops the
 * cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
	public float waveStartDelay;
	public WaveGroup[] waveGroups;
	
	private string[] waveGroupTags;
	public int currentGroupIdx;
	
	public string[] waveTags()
	{
		if (waveGroupTags != null)
		{
			return waveGroupTags;
		}
	
		List<string> groupTags = new List<string>();
		
		foreach (WaveGroup group in waveGroups)
		{
			if (!groupTags.Contains(group.spawnPrefab.tag))
			{
				groupTags.Add(group.spawnPrefab.tag);
			}
		}
		
		waveGroupTags = groupTags.ToArray();
		return waveGroupTags;
	}
	
	public void clearWaveTags()
	{
		waveGroupTags = null;
	}
}
