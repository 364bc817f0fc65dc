/*
 * Holds the data for one armour and produces its scene objects on demand. The normal and HD
 * prefabs are loaded lazily from Resources and cached in private fields. getInstance spawns a
 * playable copy, initialises its Actor and attaches a hero indicator. getHDInstance prefers the HD
 * prefab. When the HD prefab cannot be loaded, it builds a display copy from the normal prefab
 * instead. Ownership is read from and written to ArmourFacade by armourName.
 */
using DeepThought;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ArmourDefinition
{
    public string armourName;
    public string hdArmourName;
    public string prefabLocation;
    public string hdPrefabLocation;
    public string armourCategory;
    public int armourIndexNumber;
    public int CurrencyValue;
    public int ExperienceValue;
    public int armourValue;
    public int speedValue;
    public int powerValue;
    public float armourPowerLevel;
	public bool isBigRig;
	public StartingAvalibilty startingAvalibility;
	
	public AttackAlteration attackAlterations;
	public DefenseProperties defenseProperties;
	
	private GameObject _prefab;
	private GameObject _hdPrefab;

    /// <summary>
    /// Armour owned by default reports true without asking the facade. Setting the value always
    /// writes to the facade, even for default-owned armour.
    /// </summary>
    public bool IsOwned
    {
        get
        {
            return startingAvalibility == StartingAvalibilty.OWNED_BY_DEFAULT
                || Facades<ArmourFacade>.Instance.checkAvalibilityFor(armourName);
        }
        set
        {
            Facades<ArmourFacade>.Instance.setAvalibilityFor(armourName, value);
        }
    }

	/// <summary>
	/// Loads the prefab on first use and reuses it afterwards. Returns false when the path does not
	/// resolve to a GameObject, and tries again on the next call.
	/// </summary>
	public bool getPrefab()
	{
		if (_prefab != null)
		{
			return true;
		}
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
	
	public GameObject getInstance()
	{
		return getInstance(Vector3.zero, Quaternion.identity);
	}
	
	public GameObject getInstance(Vector3 position, Quaternion rotation)
	{
		if (!getPrefab())
		{
			return null;
		}
		   
		// The instance comes from PrefabSpawner, so it may be a cached object. init and
		// addHeroIndicator therefore run on every spawn.
		GameObject instance = PrefabSpawner.Spawn(_prefab, position, rotation);
		
		Actor actor = instance.GetComponent<Actor>();
		if (actor != null)
		{
			actor.init();
		}
		
		addHeroIndicator(instance);
		
		return instance;
	}
	
    /// <summary>
    /// Does nothing unless the prefab has already been loaded. It forwards each value the cache
    /// routine yields, so a caller can run it inside its own coroutine.
    /// </summary>
    public IEnumerator prepopulatePrefab()
    {
        if (_prefab != null)
        {
            IEnumerator routine = PrefabSpawner.PrePopulateCache(_prefab, 1);

            while (routine.MoveNext())
            {
                yield return routine.Current;
            }
        }
    }

	public GameObject getHDInstance()
	{
        if (!getHDPrefab())
        {
            // When the HD prefab cannot be loaded but the normal one can, the normal prefab is
            // spawned as is.
            if (getPrefab())
            {
                return PrefabSpawner.Spawn(_prefab);
            }
        }
        return PrefabSpawner.Spawn(_hdPrefab);
	}
	
	public static void addHeroIndicator(GameObject hero)
	{	
        PlayerController playerController = hero.GetComponent<PlayerController>();

		if (playerController != null)
		{
			// A new indicator is spawned only when none is set or the existing one is inactive, so
			// repeated spawns reuse a live indicator.
			if (playerController.heroIndicator == null || !playerController.heroIndicator.active)
			{
				playerController.heroIndicator = PrefabSpawner.Spawn(ResourceLoader.Instance.heroIndicator,
				                                              			hero.transform.position, hero.transform.rotation);
				playerController.heroIndicator.transform.parent = hero.transform;

				ShadowFollow shadowFollow = playerController.heroIndicator.GetComponent<ShadowFollow>();
				// The indicator's ShadowFollow targets are cleared because parenting to the hero
				// already moves it.
				shadowFollow.heightMarkTransform = null;
				shadowFollow.transformToFollow = null;
			}
		}
	}
	
	public GameObject getHDInstance(Vector3 position, Quaternion rotation, bool doUsePrefabSpawner = true)
	{
		if (getHDPrefab())
		{
            // doUsePrefabSpawner set to false bypasses the spawner cache and creates a fresh copy.
            if (doUsePrefabSpawner)
            {
                return PrefabSpawner.Spawn(_hdPrefab, position, rotation);
            }
            return (GameObject)GameObject.Instantiate(_hdPrefab, position, rotation);
		}
		
		if (!getPrefab())
		{
			return null;
		}
		
		GameObject prefabInstance = null;
		   
		// The fallback copy is always instantiated directly. Its control and navigation components
		// are then removed so it only displays.
		prefabInstance = GameObject.Instantiate(_prefab, position, rotation) as GameObject;
		GameObject.Destroy(prefabInstance.GetComponent<PlayerController>());
		GameObject.Destroy(prefabInstance.GetComponent<PlayerAlly>());
        GameObject.Destroy(prefabInstance.GetComponent<NavMeshAgent>());
		
		Animation prefabInstanceAnim = prefabInstance.animation;
		if (prefabInstanceAnim == null)
		{
			prefabInstanceAnim = prefabInstance.AddComponent<Animation>();
		}
		
		if (prefabInstanceAnim.GetClipCount() > 0)
		{
            List<AnimationClip> clipsToRemove = new List<AnimationClip>();

            // Clips are gathered first and removed afterwards, because removing them while
            // enumerating the Animation would change the collection being walked.
            foreach (AnimationState state in prefabInstanceAnim)
            {
                clipsToRemove.Add(state.clip);
            }

            foreach (AnimationClip clip in clipsToRemove)
			{
				//just for double checking
				if (prefabInstanceAnim.GetClip(clip.name) != null)
				{
					prefabInstanceAnim.RemoveClip(clip);
				}
			}
		}
		
		// Big-rig armours use the "_big" variants of each shop animation name, for example
		// "flex_big".
		string bigRigString = isBigRig ? "_big" : string.Empty;
        Actor.AddAnim(prefabInstance, "shop_idle" + bigRigString);
        Actor.AddAnim(prefabInstance, "shop_idle_robot" + bigRigString);
        Actor.AddAnim(prefabInstance, "shop_idle_samba" + bigRigString);
        Actor.AddAnim(prefabInstance, "look_around" + bigRigString);
        Actor.AddAnim(prefabInstance, "look_over_shoulder" + bigRigString);
        Actor.AddAnim(prefabInstance, "starjump" + bigRigString);
        Actor.AddAnim(prefabInstance, "warm_up" + bigRigString);
        Actor.AddAnim(prefabInstance, "shake_out" + bigRigString);
        Actor.AddAnim(prefabInstance, "flex" + bigRigString);
		
		prefabInstance.AddComponent<RandomAnimForShop>();

		return prefabInstance;
	}

    /// <summary>
    /// The cached references are always dropped, so the next call reloads from Resources. Spawner
    /// cache entries are emptied only on request.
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
