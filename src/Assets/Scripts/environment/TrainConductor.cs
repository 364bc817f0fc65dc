using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs the train cycle. Bridges are sent disable() one at a time; once all are DISABLED the train
/// crosses; bridges are then sent enable() one at a time; once all are ENABLED there is a 6–14 s
/// pause. Nothing runs during the first 15 s after Start.
/// </summary>
public class TrainConductor : MonoBehaviour
{
    private const float MAX_TIME_BETWEEN_TRAINS = 14f;
    private const float MIN_TIME_BETWEEN_TRAINS = 6f;

    private const float TIME_FOR_TRAIN_TO_PASS = 1.5f;
    private const float TIME_BETWEEN_BRIDGE_COMMANDS = .5f;

    public TrainConductorState conductorState;
    public RoadAndRailBridge[] bridges;

    public Transform train;
    public Transform trainRightPosition;
    public Transform trainLeftPosition;

    public AudioAndVolume trainSound;

    private float timer;
    private bool isTrainGoingLeftToRight;

    private bool doUpdates;
    private bool hasAllNecessaryAssets = true;

    public void Start()
    {
        hasAllNecessaryAssets = train != null;
        if (!hasAllNecessaryAssets)
        {
            Debug.LogWarning("TrainConductor: Missing key asset [train]. Unable to run.");
            return;
        }
        conductorState = TrainConductorState.WAITING_FOR_NEXT_TRAIN;
        // A timer of 0 makes the first train start as soon as updates begin.
        timer = 0;
        isTrainGoingLeftToRight = UnityEngine.Random.value > .5f;
        // Parks the train at the start side for the chosen direction.
        train.position = isTrainGoingLeftToRight ? trainLeftPosition.position : trainRightPosition.position;
        StartCoroutine(DelayedStart());
    }

    private IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(15f);
        doUpdates = true;
    }

    public void Update()
    {
        if (!hasAllNecessaryAssets)
        {
            return;
        }
        if (!doUpdates)
        {
            return;
        }
        switch (conductorState)
        {
            case TrainConductorState.WAITING_FOR_NEXT_TRAIN:
                // count down while waiting
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    // This is the stagger window; with three bridges it starts at 1.5 s.
                    timer = TIME_BETWEEN_BRIDGE_COMMANDS * bridges.Length;
                    conductorState = TrainConductorState.DISABLING_BRIDGES;
                    for (int i = 0; i < bridges.Length; i++)
                    {
                        // if the train is going left to right disable the bridges from right to left (indexes from array high->low)
                        int bridgeIndex = isTrainGoingLeftToRight ? bridges.Length - (i + 1) : i;
                        bridges[bridgeIndex].playDisableSound();
                    }
                }
                break;
            case TrainConductorState.DISABLING_BRIDGES:
                timer -= Time.deltaTime;
                for (int i = 0; i < bridges.Length; i++)
                {
                    // if the train is going left to right disable the bridges from right to left (indexes from array high->low)
                    int bridgeIndex = isTrainGoingLeftToRight ? bridges.Length - (i + 1) : i;
                    // The bridge at step i is handled once the timer falls to 0.5 * (i + 1). With
                    // three bridges, step 2 goes at once, step 1 after 0.5 s and step 0 after 1 s.
                    // The ENABLED check means each bridge receives disable() only once.
                    if (bridges[bridgeIndex].currentState != RoadAndRailBridgeState.ENABLED || timer > TIME_BETWEEN_BRIDGE_COMMANDS * (i + 1))
                    {
                        continue;
                    }
                    bridges[bridgeIndex].disable();
                }
                // wait to start the train until all the bridges are set on the "timer"
                if (timer <= 0)
                {
                    conductorState = TrainConductorState.WAITING_FOR_BRIDGES_TO_DISABLE;
                }
                break;
            case TrainConductorState.WAITING_FOR_BRIDGES_TO_DISABLE:
                for (int i = 0; i < bridges.Length; i++)
                {
                    // The return ends this Update. With no bridges, the cycle moves on at once.
                    if (bridges[i].currentState != RoadAndRailBridgeState.DISABLED)
                    {
                        return; // wait until all the bridges have reached the disabled state
                    }
                }
                conductorState = TrainConductorState.TRAIN_PASSING;

                for (int i = 0; i < bridges.Length; i++)
                {
                    // if the train is going left to right play the train sound from right to left (indexes from array high->low)
                    int bridgeIndex = isTrainGoingLeftToRight ? bridges.Length - (i + 1) : i;
                    bridges[bridgeIndex].playTrainSound();
                }

                timer = TIME_FOR_TRAIN_TO_PASS;
                break;
            case TrainConductorState.TRAIN_PASSING:
                timer -= Time.deltaTime;

                // This is the fraction of the crossing elapsed: with 0.75 s of 1.5 s left it is
                // 0.5, and the train is halfway.
                float transTime = Mathf.Clamp01(1.0f - timer / TIME_FOR_TRAIN_TO_PASS);

                Vector3 fromPosition = isTrainGoingLeftToRight ? trainLeftPosition.position : trainRightPosition.position;
                Vector3 toPosition = isTrainGoingLeftToRight ? trainRightPosition.position : trainLeftPosition.position;

                train.position = Vector3.Lerp(fromPosition, toPosition, transTime);

                if (transTime >= 1f)
                {
                    conductorState = TrainConductorState.ENABLING_BRIDGES;
                    timer = TIME_BETWEEN_BRIDGE_COMMANDS * bridges.Length;

                    for (int i = 0; i < bridges.Length; i++)
                    {
                        // if the train is going left to right enable the bridges from right to left (indexes from array high->low)
                        int bridgeIndex = isTrainGoingLeftToRight ? bridges.Length - (i + 1) : i;
                        bridges[bridgeIndex].playEnableSound();
                    }
                }
                break;
            case TrainConductorState.ENABLING_BRIDGES:
                timer -= Time.deltaTime;
                for (int i = 0; i < bridges.Length; i++)
                {
                    // if the train is going left to right enable the bridges from right to left (indexes from array high->low)
                    int bridgeIndex = isTrainGoingLeftToRight ? bridges.Length - (i + 1) : i;
                    // Same stagger as for disabling; the DISABLED check means enable() is sent
                    // only once per bridge.
                    if (bridges[bridgeIndex].currentState != RoadAndRailBridgeState.DISABLED || timer > TIME_BETWEEN_BRIDGE_COMMANDS * (i + 1))
                    {
                        continue;
                    }
                    bridges[bridgeIndex].enable();
                }
                // wait until all the bridges are set on the "timer"
                if (timer <= 0)
                {
                    conductorState = TrainConductorState.WAITING_FOR_BRIDGES_TO_ENABLE;
                }
                break;
            case TrainConductorState.WAITING_FOR_BRIDGES_TO_ENABLE:
                for (int i = 0; i < bridges.Length; i++)
                {
                    if (bridges[i].currentState != RoadAndRailBridgeState.ENABLED)
                    {
                        return; // wait until all the bridges have reached the enabled state
                    }
                }
                conductorState = TrainConductorState.WAITING_FOR_NEXT_TRAIN;
                // Random.Range with float arguments can return either bound.
                timer = UnityEngine.Random.Range(MIN_TIME_BETWEEN_TRAINS, MAX_TIME_BETWEEN_TRAINS);
                isTrainGoingLeftToRight = UnityEngine.Random.value > .5f;
                // Parks the train at the next run's start side so the next crossing begins where
                // the train already stands.
                train.position = isTrainGoingLeftToRight ? trainLeftPosition.position : trainRightPosition.position;
                break;
        }
    }
}

public class ObjectFallingDownTrapDoor
{
    public GameObject objectFalling;
    public float currentFallingTime;
}
