/*
 * Describes a weapon by name, price, stats and Resources paths, and loads its low-detail and HD
 * prefabs on demand. Each prefab is loaded on first request and cached until clearPrefabs drops
 * the reference. Instances come from PrefabSpawner unless the caller asks for a plain Instantiate.
 * Availability is either owned by default or looked up in WeaponFacade by weaponName.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class WeaponDefinition
{
    public string weaponName;

    public string prefabLocation;          // this should load the low poly prefab
    public string hdPrefabLocation;        // this should load the hi poly version
    
    public string weaponCategoryName;
    
    public int currencyValue = -1;
    public float powerLevel;
    public float rateOfFire;

    public StartingAvalibilty startingAvalibility = StartingAvalibilty.NOT_OWNED_BY_DEFAULT;

    public float primaryDamage;
    
    public int number;

    public RangedAttack rangedAttack;

    GameObject _prefab;
    GameObject _hdPrefab;

    public bool HasAPrefab
    {
        get
        {
            return _prefab != null || _hdPrefab != null;
        }
    }

    public bool getPrefab()
    {
        if (_prefab != null)
        {
            return true;
        }

        // If there is no asset at the path, or it is not a GameObject, the result is null and the
        // next call tries to load again.
        _prefab = Resources.Load(prefabLocation) as GameObject;

        return _prefab != null;
    }

    private bool getHDPrefab()
    {
        if (_hdPrefab != null)
        {
            return true;
        }

        _hdPrefab = Resources.Load(hdPrefabLocation) as GameObject;

        return _hdPrefab != null;
    }

    public IEnumerator prepopulatePrefab()
    {
        // Does nothing until getPrefab has loaded the prefab, since this method never loads it
        // itself.
        if (_prefab != null)
        {
            IEnumerator prepopulation = PrefabSpawner.PrePopulateCache(_prefab, 1);

            while (prepopulation.MoveNext())
            {
                yield return prepopulation.Current;
            }
        }
    }

    public GameObject getInstance()
    {
        getPrefab();
        return PrefabSpawner.Spawn(_prefab, default(Vector3), default(Quaternion));
    }

    public GameObject getHDInstance(bool doUsePrefabSpawner = true)
    {
        return getHDInstance(Vector3.zero, Quaternion.identity, doUsePrefabSpawner);
    }

    public GameObject getHDInstance(Vector3 position, Quaternion rotation, bool doUsePrefabSpawner = true)
    {
        // When the HD prefab is missing, the low-detail prefab is spawned through PrefabSpawner,
        // even if doUsePrefabSpawner is false.
        if (!getHDPrefab() && getPrefab())
        {
            return PrefabSpawner.Spawn(_prefab, position, rotation);
        }

        if (doUsePrefabSpawner)
        {
            return PrefabSpawner.Spawn(_hdPrefab, position, rotation);
        }
        else
        {
            return (GameObject)GameObject.Instantiate(_hdPrefab, position, rotation);
        }
    }

    public bool IsAvailible
    {
        get
        {
            // Weapons owned by default never consult the facade, so setting false for them still
            // reads back true.
            return startingAvalibility == StartingAvalibilty.OWNED_BY_DEFAULT || Facades<WeaponFacade>.Instance.checkAvalibilityFor(weaponName);
        }

        set
        {
            Facades<WeaponFacade>.Instance.setAvalibilityFor(weaponName, value);
        }
    }

    /// <summary>
    /// Cache entries are emptied only on request; the cached references are always dropped.
    /// </summary>
    public void clearPrefabs(bool doClearCacheEntry = false)
    {
        if (_prefab != null && doClearCacheEntry)
        {
            PrefabSpawner.EmptyObjectFromCache(_prefab);
        }

        if (_hdPrefab != null && doClearCacheEntry)
        {
            PrefabSpawner.EmptyObjectFromCache(_hdPrefab);
        }

        _prefab = null;
        _hdPrefab = null;
    }
}
