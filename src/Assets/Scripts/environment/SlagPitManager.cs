/*
 * Runs a slag pit's looping door cycle and its flickering fires. SlagPitManager moves two doors
 * OPEN → CLOSING → CLOSED → OPENING → OPEN, waiting a random time while open and while closed. It
 * turns the nav mesh layer on while the doors close and off once they are fully open. Each
 * particle system is wrapped in a FireManager and ticked every frame before the door logic. Each
 * fire grows and shrinks, and jumps to a random spot near its start whenever it shrinks to
 * nothing.
 */
using UnityEngine;
using System;

public class FireManager
{
    private const float MAX_SIZE = 1.4f;
    /// <summary>
    /// Half-width of the random offset on x and z. Offsets are taken from the position captured at
    /// construction, so repeated jumps do not drift.
    /// </summary>
    private static Vector3 MAX_VARIANCE = new Vector3(1.5f, 0f, .75f);

    private ParticleSystem fire;
    private float currentRatio;
    private bool isGrowing;
    private Vector3 startPos;

    /// <summary>
    /// A startProgressRatio between 0 and 1 scales the starting size, so fires begin out of step:
    /// 0.5 gives 0.7.
    /// </summary>
    public FireManager(ParticleSystem fire, float startProgressRatio, bool isGrowing)
    {
        this.fire = fire;
        fire.startSize = MAX_SIZE * startProgressRatio;
        this.isGrowing = isGrowing;
        startPos = fire.gameObject.transform.position;
    }

    /// <summary>
    /// Size changes by 1 per second, so a full grow or shrink takes 1.4 s; the clamp to 0 to 1.4
    /// lets the direction flips below trigger exactly at the ends.
    /// </summary>
    public void update()
    {
        float delta = Time.deltaTime;
        fire.startSize = Mathf.Clamp(fire.startSize + (isGrowing ? delta : -delta), 0f, MAX_SIZE);

        if (isGrowing && fire.startSize >= MAX_SIZE)
        {
            isGrowing = false;
        }
        if (!isGrowing && fire.startSize <= 0f)
        {
            isGrowing = true;
            // Each axis is MAX - 2 * MAX * random, giving x from -1.5 to 1.5 and z from -0.75 to
            // 0.75.
            fire.gameObject.transform.position = startPos + new Vector3(
                MAX_VARIANCE.x - MAX_VARIANCE.x * 2 * UnityEngine.Random.value,
                0f,
                MAX_VARIANCE.z - MAX_VARIANCE.z * 2 * UnityEngine.Random.value
               );
        }
    }
}

public class SlagPitManager : MonoBehaviour
{
    private const float OPENING_TIME = 2f;
    private const float CLOSING_TIME = .5f;
    private const float CLOSED_TIME_MAX = 3f;
    private const float CLOSED_TIME_MIN = 6f;
    private const float OPEN_TIME_MAX = 1f;
    private const float OPEN_TIME_MIN = 6f;

    public Transform upperDoor;
    public Transform lowerDoor;
    public TrapDoorHazard slagPitTrapdoor;
    public ParticleSystem[] fires;
    public Material slagMaterial;

    public string relatedNavMeshLayerName = "Obstacle1";

    /// <summary>
    /// Positions applied as localPosition: progress 1 puts the doors at Out and 0 at In.
    /// </summary>
    private Vector3 upperOutPos = new Vector3(-375.0972f, -1.317907f, 477.6433f);
    private Vector3 upperInPos = new Vector3(-375.0972f, -1.317907f, 209.6531f);
    private Vector3 lowerOutPos = new Vector3(-374.09f, -5.22f, -525.06f);
    private Vector3 lowerInPos = new Vector3(-374.09f, -5.22f, -263.17f);

    private FireManager[] managedFires;

    /// <summary>
    /// Seconds left in OPEN and in CLOSED. nextOpenTime starts at 0, so the first Update goes
    /// straight into CLOSING from the Out pose.
    /// </summary>
    private float nextOpenTime;
    private float nextClosedTime;

    public SlagPitState currentState;

    private float currentStateProgress = 1.0f;
    private bool hasAllNecesarryAssets = true;
    private bool hasReEnabledNavMesh = false;

    /// <summary>
    /// Without both doors the component does nothing, and the fires are not driven either.
    /// </summary>
    private void Start()
    {
        if (upperDoor == null || lowerDoor == null)
        {
            hasAllNecesarryAssets = false;
            return;
        }
        currentState = SlagPitState.OPEN;

        managedFires = new FireManager[fires.Length];
        for (int i = 0; i < fires.Length; i++)
        {
            managedFires[i] = new FireManager(fires[i], UnityEngine.Random.value, UnityEngine.Random.value > .5f);
        }
    }

    private void Update()
    {
        if (!hasAllNecesarryAssets)
        {
            return;
        }
        for (int i = 0; i < fires.Length; i++)
        {
            managedFires[i].update();
        }

        switch (currentState)
        {
            case SlagPitState.OPEN:
                currentStateProgress = 1.0f;
                nextOpenTime -= Time.deltaTime;
                if (nextOpenTime <= 0f)
                {
                    currentState = SlagPitState.CLOSING;
                    hasReEnabledNavMesh = false;
                }
                break;
            case SlagPitState.CLOSING:
                currentStateProgress = Mathf.Clamp01(currentStateProgress - Time.deltaTime / CLOSING_TIME);
                upperDoor.localPosition = Vector3.Lerp(upperInPos, upperOutPos, currentStateProgress);
                lowerDoor.localPosition = Vector3.Lerp(lowerInPos, lowerOutPos, currentStateProgress);
                // The layer comes back on once the doors are 30% closed, 0.3 * 0.5 = 0.15 s into
                // the close.
                if (!hasReEnabledNavMesh && currentStateProgress < .7f)
                {
                    hasReEnabledNavMesh = true;
                    PrefabSpawner.setValidNavMeshLayers(relatedNavMeshLayerName, true);
                }
                if (currentStateProgress <= 0.0f)
                {
                    currentState = SlagPitState.CLOSED;
                    // 6 + r * (3 - 6), which gives between 3 and 6 seconds.
                    nextClosedTime = CLOSED_TIME_MIN + UnityEngine.Random.value * (CLOSED_TIME_MAX - CLOSED_TIME_MIN);
                }
                break;
            case SlagPitState.CLOSED:
                currentStateProgress = 0f;
                nextClosedTime -= Time.deltaTime;
                if (nextClosedTime <= 0f)
                {
                    currentState = SlagPitState.OPENING;
                }
                break;
            case SlagPitState.OPENING:
                currentStateProgress = Mathf.Clamp01(currentStateProgress + Time.deltaTime / OPENING_TIME);
                upperDoor.localPosition = Vector3.Lerp(upperInPos, upperOutPos, currentStateProgress);
                lowerDoor.localPosition = Vector3.Lerp(lowerInPos, lowerOutPos, currentStateProgress);
                if (currentStateProgress >= 1.0f)
                {
                    // The layer goes off only when the doors are fully open, at the end of the 2 s
                    // opening.
                    PrefabSpawner.setValidNavMeshLayers(relatedNavMeshLayerName, false);
                    currentState = SlagPitState.OPEN;
                    // 6 + r * (1 - 6), which gives between 1 and 6 seconds.
                    nextOpenTime = OPEN_TIME_MIN + UnityEngine.Random.value * (OPEN_TIME_MAX - OPEN_TIME_MIN);
                }
                break;
        }
    }

    /// <summary>
    /// Draws cyan spheres at each assigned fire's current position.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        foreach (var fire in fires)
        {
            if (fire != null)
            {
                Gizmos.DrawSphere(fire.gameObject.transform.position, .1f);
            }
        }
    }
}
