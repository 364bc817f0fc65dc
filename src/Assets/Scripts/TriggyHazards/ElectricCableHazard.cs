/*
 * Spawns sparks at random intervals on randomly chosen cables. Each spark walks its cable's
 * waypoints at a fixed speed and fires a ranged attack at random intervals, either forward or at a
 * point found with a vertical raycast. The hazard owns its Spark objects: Update advances each one
 * and, when update() reports the end of the path, destroys its GameObject and drops it. Start
 * removes cables with incomplete paths and shuts the hazard down if no cable or no prefab is left.
 * While the object is selected, the gizmo method draws each cable.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Cable {
    public string cableName = "Unnamed Cable";
    public Transform[] cablePath;
    [System.NonSerialized]
    public bool hasSparkOnCable;
    public Color gizmoColour;

    /// <summary>
    /// Requires at least two waypoints, all non-null, because a spark always moves toward
    /// cablePath[currentPathIdx + 1].
    /// </summary>
    public bool hasNecessaryAssets {
        get {
            if(cablePath == null || cablePath.Length < 2) {
                return false;
            }
            foreach(var wayPoint in cablePath) {
                if(wayPoint == null) {
                    return false;
                }
            }
            return true;
        }
    }
}

/// <summary>
/// A plain class rather than a component; it only moves when ElectricCableHazard calls update().
/// </summary>
public class Spark {
    private GameObject sparkInstance;
    private Cable cableTravellingOn;
    private float sparkSpeed;
    private float minDischargeInterval;
    private float maxDischargeInterval;
    private float currentDischargeTimer;
    /// <summary>
    /// Index of the waypoint last reached; it starts at 0 because sparks spawn on cablePath[0].
    /// </summary>
    private int currentPathIdx;
    private SparkDischargeType dischargeType;
    private RangedAttack dischargeAttack;
    private ProjectileSpawner sparkProjectileSpawner;
    
    public Spark(GameObject sparkInstance, Cable cableTravellingOn, float sparkSpeed, float minDischargeInterval, float maxDischargeInterval, RangedAttack dischargeAttack, SparkDischargeType dischargeType) {
        this.sparkInstance = sparkInstance;
        this.cableTravellingOn = cableTravellingOn;
        this.sparkSpeed = sparkSpeed;
        this.minDischargeInterval = minDischargeInterval;
        this.maxDischargeInterval = maxDischargeInterval;
        this.dischargeAttack = dischargeAttack;
        this.dischargeType = dischargeType;

        // The first discharge comes after a random delay between the two intervals.
        currentDischargeTimer = Random.Range(minDischargeInterval, maxDischargeInterval);

        sparkProjectileSpawner = sparkInstance.GetComponent<ProjectileSpawner>();
    }

    /// <summary>
    /// Returns true once the spark has passed the last waypoint, telling the caller to destroy it.
    /// While the timer is above zero it counts down; once it reaches zero or below, one discharge
    /// fires and the timer is rolled again.
    /// </summary>
    public bool update() {
        if (currentDischargeTimer > 0.0f) {
            currentDischargeTimer -= Time.deltaTime;
        }
        else {
            RangedAttack dischargeAttackClone = dischargeAttack.GetClone();
            // The discharge targets player, ally, brain and enemy tags alike.
            dischargeAttackClone.targetTags = new string[] { "Player", "PlayerAlly", "Brain", "Enemy" };

            Vector3 endPosition = sparkInstance.transform.position;
            // For SHOOT_FORWARD the end position stays at the spark. Otherwise a ray starting 0.2
            // units off the spark goes straight up or down, as far as the attack range, against
            // the default layer; a hit point raised by 0.5 becomes the target, and with no hit the
            // end stays at the spark.
            if(dischargeType != SparkDischargeType.SHOOT_FORWARD) {
                RaycastHit hit = new RaycastHit();
                float dirMod = dischargeType == SparkDischargeType.SHOOT_UP ? 1.0f : -1.0f;

                if (Physics.Raycast(sparkInstance.transform.position + new Vector3(0.0f, 0.2f * dirMod, 0.0f), new Vector3(0.0f, 1.0f * dirMod, 0.0f), out hit, dischargeAttackClone.range, Weapon.GetLayerMaskForDefaultOnly())) {
                    endPosition = hit.point + new Vector3(0.0f, 0.5f, 0.0f);
                }
            }

            Weapon.FireRangedAttack(sparkProjectileSpawner, dischargeAttackClone, null, endPosition);

            currentDischargeTimer = Random.Range(minDischargeInterval, maxDischargeInterval);
        }


        // Example: speed 5 and deltaTime 0.1 give 0.5 units; with 0.2 units left to the next
        // waypoint, the spark snaps to it and moves 0.3 toward the one after. At most one waypoint
        // is crossed per frame, and MoveTowards stops at the following waypoint.
        float distThisFrame = Time.deltaTime * sparkSpeed;
        Vector3 currentPos = sparkInstance.transform.position;
        float dist = Vector3.Distance(currentPos, cableTravellingOn.cablePath[currentPathIdx + 1].position);

        if (distThisFrame > dist) {
            currentPathIdx++;

            // With three waypoints, reaching index 2 makes 3 <= 3 true, so the spark has finished
            // its path.
            if(cableTravellingOn.cablePath.Length <= currentPathIdx + 1) {
                return true;
            }
            
            distThisFrame -= dist;
            currentPos = cableTravellingOn.cablePath[currentPathIdx].position;
        }

        sparkInstance.transform.position = Vector3.MoveTowards(currentPos, cableTravellingOn.cablePath[currentPathIdx + 1].position, distThisFrame);

        return false;
    }

    public void destroyGameObject() {
        if(sparkInstance != null) {
            PrefabSpawner.Destroy(sparkInstance);
        }
    }
}

public class ElectricCableHazard : MonoBehaviour {
    public List<Cable> cables;
    public GameObject sparkPrefab;
    public RangedAttack sparkDischargeAttack;
    public SparkDischargeType dischargeType;

    public float sparkSpeed = 5.0f;
    public float minDischargeInterval = 4.0f;
    public float maxDischargeInterval = 10.0f;
    public float minSparkSpawnTime = 3.0f;
    public float maxSparkSpawnTime = 12.0f;

    private Cable currentSparkPath;
    private float nextSparkSpawnTime;
    private List<Spark> sparksInstances = new List<Spark>();
    /// <summary>
    /// Cleared in Start when setup fails, which stops Update from doing anything.
    /// </summary>
    private bool hasAllNecessaryAssets = true;

    void Start () {
        if(cables != null && cables.Count > 0) {
            // Iterates backwards so that RemoveAt does not skip the entry after a removed cable.
            for(int i = cables.Count - 1; i >= 0; --i) {
                if(!cables[i].hasNecessaryAssets) {
                    Debug.LogWarning("ElectricCableHazard: Cable, Idx [" + i + "], Name [" + cables[i].cableName + "], has an incomplete path. It is not being used.");
                    cables.RemoveAt(i);
                }
            }
        }
        if(cables == null || cables.Count == 0 || sparkPrefab == null) {
            Debug.LogWarning("ElectricCableHazard: Either spark prefab is not assigned or there are no valid cables. Hazard shutting down.");
            hasAllNecessaryAssets = false;
            return;
        }

        // The first spark appears after a random delay.
        nextSparkSpawnTime = Random.Range(minSparkSpawnTime, maxSparkSpawnTime);
    }
	
	void Update () {
        if(hasAllNecessaryAssets == false) {
            return;
        }

        // Iterates backwards because finished sparks are removed inside the loop.
        for(int i = sparksInstances.Count - 1; i >= 0; --i) {
            if(sparksInstances[i].update()) {
                // Spark has finished its path. destroy it.
                sparksInstances[i].destroyGameObject();
                sparksInstances.RemoveAt(i);
            }
        }

        if (nextSparkSpawnTime > 0.0f) {
            nextSparkSpawnTime -= Time.deltaTime;
        }
        else {
            // The int Random.Range excludes its upper bound, so any valid cable index can be
            // picked.
            Cable cableToNewSparkTravels = cables[Random.Range(0, cables.Count)]; 

            // Each spark starts at the first waypoint's position and rotation.
            GameObject newSparkInstance = PrefabSpawner.Spawn(sparkPrefab, cableToNewSparkTravels.cablePath[0].position, cableToNewSparkTravels.cablePath[0].rotation);
                        
            Spark newSpark = new Spark(newSparkInstance, cableToNewSparkTravels, sparkSpeed, minDischargeInterval, maxDischargeInterval, sparkDischargeAttack, dischargeType);
            sparksInstances.Add(newSpark);
            nextSparkSpawnTime = Random.Range(minSparkSpawnTime, maxSparkSpawnTime);
        }
    }

    void OnDrawGizmosSelected() {
        if(cables == null || cables.Count == 0) {
            return;
        }
        
        foreach(var cable in cables) {
            if(cable.cablePath == null || cable.cablePath.Length == 0) {
                continue;
            }

            Gizmos.color = cable.gizmoColour;
            for(int i = 0; i < cable.cablePath.Length - 1; ++i) {

                // Segments touching a null waypoint are skipped; the lines are lifted 0.1 units
                // above the waypoints.
                if(cable.cablePath[i] == null || cable.cablePath[i + 1] == null) {
                    continue;
                }

                Gizmos.DrawLine(cable.cablePath[i].position + new Vector3(0.0f, 0.1f, 0.0f), cable.cablePath[i + 1].position + new Vector3(0.0f, 0.1f, 0.0f));
            }
        }
    }
}
