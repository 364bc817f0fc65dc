/*
 * Pools instances per prefab. Spawn reuses an inactive pooled instance or makes a new one. Destroy
 * deactivates any instance created here and returns it to its prefab's free list instead of
 * destroying it. Two static tables hold this state: free instances per prefab, and the source
 * prefab of each created instance. The class also keeps one walkable nav-mesh mask, which it
 * applies to each spawned agent and, when a layer is toggled, to every existing agent. Coroutines
 * and calls warm up or empty the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class PrefabSpawner
{
    /// <summary>
    /// -1 sets every bit, so agents start able to walk on all layers.
    /// </summary>
    public static int navMeshAgentWalkableMask = -1;

    private static Dictionary<GameObject, List<GameObject>> cache = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Only instances made by Spawn or PrePopulateCache get an entry, and that entry is what lets
    /// Destroy pool them.
    /// </summary>
    private static Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab)
    {
        // Uses the prefab's own position and rotation as the spawn pose.
        return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!cache.ContainsKey(prefab))
        {
            cache[prefab] = new List<GameObject>();
        }

        List<GameObject> freeInstances = cache[prefab];
        GameObject instance = null;

        // Skips entries whose objects were destroyed elsewhere, since Unity's overloaded == treats
        // them as null.
        while (instance == null && freeInstances.Count > 0)
        {
            instance = freeInstances[freeInstances.Count - 1];
            freeInstances.RemoveAt(freeInstances.Count - 1);
        }

        if (instance == null)
        {
            instance = Object.Instantiate(prefab, position, rotation) as GameObject;
            prefabOfInstance[instance] = prefab;
        }
        else
        {
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            // Reused instances were deactivated by Destroy, so they are moved into place and
            // reactivated here.
            instance.SetActive(true);
        }

        NavMeshAgent navMeshAgent = instance.GetComponent<NavMeshAgent>();
        if (navMeshAgent != null)
        {
            navMeshAgent.walkableMask = navMeshAgentWalkableMask;
        }

        return instance;
    }

    public static void Destroy(GameObject instance)
    {
        GameObject prefab;

        // An instance not created here, or one whose prefab list was emptied, is destroyed for
        // real.
        if (!prefabOfInstance.TryGetValue(instance, out prefab) || !cache.ContainsKey(prefab))
        {
            Object.Destroy(instance);
            return;
        }

        // The Contains check makes a second Destroy of the same instance do nothing, so no
        // instance is listed twice.
        if (!cache[prefab].Contains(instance))
        {
            // Detaching from its parent stops the pooled object from going away when that parent
            // is destroyed.
            instance.transform.parent = null;
            instance.SetActive(false);
            cache[prefab].Add(instance);
        }
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }

    public static GameObject[] FindGameObjectsWithTag(string[] tags)
    {
        List<GameObject> result = new List<GameObject>();
        FindGameObjectsWithTags(tags, ref result);
        return result.ToArray();
    }

    public static void FindGameObjectsWithTags(string[] tags, ref List<GameObject> result)
    {
        foreach (string tag in tags)
        {
            result.AddRange(GameObject.FindGameObjectsWithTag(tag));
        }
    }

    public static IEnumerator PrePopulateCache(string resourceName, int count)
    {
        return PrePopulateCache(Resources.Load(resourceName) as GameObject, count);
    }

    public static IEnumerator PrePopulateCache(GameObject prefab, int count)
    {
        if (!cache.ContainsKey(prefab))
        {
            cache[prefab] = new List<GameObject>();
        }

        // Creates and pools one instance per frame until the free list holds count. A list already
        // at least that long adds nothing.
        while (cache[prefab].Count < count)
        {
            GameObject instance = Object.Instantiate(prefab) as GameObject;
            prefabOfInstance[instance] = prefab;
            Destroy(instance);
            yield return null;
        }
    }

    public static void EmptyObjectFromCache(GameObject prefab)
    {
        if (!cache.ContainsKey(prefab))
        {
            return;
        }

        foreach (GameObject instance in cache[prefab])
        {
            Object.Destroy(instance);
        }
        cache.Remove(prefab);
    }

    public static void EmptyCache(DeepThoughtBehaviour.ReturnFunction onComplete)
    {
        // Copies the keys first because EmptyObjectFromCache removes entries from the dictionary.
        foreach (GameObject prefab in new List<GameObject>(cache.Keys))
        {
            EmptyObjectFromCache(prefab);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static void DestroyCache()
    {
        // Drops both tables without destroying the objects they held.
        cache.Clear();
        prefabOfInstance.Clear();
    }

    public static void setValidNavMeshLayers(string navMeshLayerName, bool isValid)
    {
        // Layer 3 gives mask 8: enabling ORs that bit in, and disabling clears only that bit.
        int navMeshLayerMask = 1 << NavMesh.GetNavMeshLayerFromName(navMeshLayerName);
        navMeshAgentWalkableMask = isValid ? navMeshAgentWalkableMask | navMeshLayerMask : navMeshAgentWalkableMask & ~navMeshLayerMask;

        foreach (NavMeshAgent navMeshAgent in Object.FindObjectsOfType(typeof(NavMeshAgent)))
        {
            navMeshAgent.walkableMask = navMeshAgentWalkableMask;
        }
    }
}
