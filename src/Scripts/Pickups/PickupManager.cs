/*
 * Process-wide singleton that spawns pickups and holds the one item the player has stored.
 * setPlayerRelativeEntryPoint must be called before placePickup. placePickup loads prefabs from
 * Resources on first use, drops occupied spawn points, and spawns one random prefab at a random
 * free point. Pickups call setItemStored when collected. useStoredItem consumes the item through
 * either a matching special-effect prefab or PlayerController.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupManager
{
    public const int NUMBER_OF_SIMULTANIOUS_PICKUPS = 1;
    public const string NO_ITEM_STORED = "noItem";

    private bool hasAllpickupPrefabs;
    private List<GameObject> pickupPrefabs = new List<GameObject>();
    
    private List<GameObject> pickupInstances = new List<GameObject>();
    private string defaultItem = NO_ITEM_STORED;
    private string currentItem = NO_ITEM_STORED;
    private PlayerRelativeEntryPoint pREP;
    public static string[] PICKUP_NAMES = new string[] { "HealthPickup", "PowerPickup", "ItemPickup", "SpeedPickup" };
    public static string[] SPECIAL_PICKUPS = new string[] { "InvincibilityPickup" };

    private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

    public PickupManager() 
    {
    }

    static public PickupManager Instance = new PickupManager();

    /// <summary>
    /// Clears only the entry point and spawn points; loaded prefabs, tracked instances and stored
    /// item survive.
    /// </summary>
    public static void ClearInstance()
	{
		if(Instance != null)
		{
			Instance.clearReferences();
		}
	}
	
	private void clearReferences()
	{
		pREP = null;
		spawnPoints.Clear();
	}

	public void setPlayerRelativeEntryPoint(PlayerRelativeEntryPoint pREP)
    {
        this.pREP = pREP;
    }

    public void placePickup()
    {

        if (pREP == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("PickupManager: PlayerRelativeEntryPoint not set. Cannot spawn pick up.");
            }
            return;
        }

        if (!hasAllpickupPrefabs)
        {
            getAllPickupPrefabsImmediate();
        }

        // Spawn points are rebuilt on every call, from the entry point's current configuration.
        spawnPoints.Clear();
        pREP.ConfigureSpawnPoints();
        pREP.getValidSpawnPoints(ref spawnPoints);


        // The backward loop lets RemoveAt run without skipping entries. Destroyed or inactive
        // pickups stop occupying their point.
        for (int i = pickupInstances.Count - 1; i >= 0; i--)
        {
            if (pickupInstances[i] == null || !pickupInstances[i].active)
            {
                pickupInstances.RemoveAt(i);
            }
        }

        // Any spawn point within 1 unit of a live pickup is dropped, so pickups do not stack on
        // one point.
        for (int i = spawnPoints.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < pickupInstances.Count; j++)
            {
                if (Vector3.Distance(pickupInstances[j].transform.position, spawnPoints[i].spawnTransform.position) < 1f)
                {
                    spawnPoints.RemoveAt(i);
                    break;
                }
            }
        }


        if (spawnPoints == null || spawnPoints.Count == 0)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("PickupManager: No valid spawn points. Cannot spawn pickup.");
            }
            return;
        }
        else
        {
            // Unity's integer Random.Range excludes its upper bound, so both picks can land on
            // every element.
            Transform spawnPointToUse = spawnPoints[Random.Range(0, spawnPoints.Count)].spawnTransform;
            pickupInstances.Add(PrefabSpawner.Spawn(pickupPrefabs[Random.Range(0, pickupPrefabs.Count)], spawnPointToUse.position, Quaternion.identity));
        }
    }

    /// <summary>
    /// Appends again on every call. If it runs before the first placePickup, the regular prefabs
    /// are appended after these.
    /// </summary>
    public void addSpecialPickups()
    {
        for (int i = 0; i < SPECIAL_PICKUPS.Length; i++)
        {
            var pickup = Resources.Load(SPECIAL_PICKUPS[i]) as GameObject;
            if (pickup != null)
            {
                pickupPrefabs.Add(pickup);
            }
        }
    }

    private void getAllPickupPrefabsImmediate()
    {
        for (int i = 0; i < PICKUP_NAMES.Length; i++)
        {
            // Index 2 of PICKUP_NAMES is "ItemPickup", so low memory mode leaves it out of the
            // spawn pool.
            if (GameFacade.IS_LOW_MEMORY_MODE && i == 2)
                continue;

            var pickup = Resources.Load(PICKUP_NAMES[i]) as GameObject;
            if (pickup != null)
            {
                pickupPrefabs.Add(pickup);
            }
        }
        hasAllpickupPrefabs = true;
    }

    public void setDefaultItem(string defaultItem)
    {
        this.defaultItem = defaultItem;
    }

    public void setItemToDefault()
    {
        currentItem = defaultItem;
    }

    public void setItemStored(string itemToStore)
    {
        currentItem = itemToStore;
    }

    public string getCurrentItemName()
    {
        return currentItem;
    }

    public void useStoredItem(GameObject player)
    {
        if (currentItem == NO_ITEM_STORED)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("PickupManager: No item stored. Cannot use item.");
            }
            return;
        }
        // Stored names can match prefab names because SpecialEffectPickup strips "(Clone)" from
        // its instance name. The effect then runs from the prefab's own component.
        foreach (GameObject pickup in pickupPrefabs)
        {
            if (currentItem == pickup.name)
            {
                var specialPickup = pickup.GetComponent<SpecialEffectPickup>();
                specialPickup.useItem(player);
                currentItem = NO_ITEM_STORED;
                return;
            }
        }
        // Any other stored name is passed by name to PlayerController.
        PlayerController.Instance.useItem(currentItem);

        currentItem = NO_ITEM_STORED;

    }

}
