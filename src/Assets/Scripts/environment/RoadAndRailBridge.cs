/*
 * Animates a rail bridge and two tram tunnels through two phases, driven each frame by Update.
 * disable() moves the upper and lower bridge pieces from In to Out, then the tunnels from Out to
 * In; enable() moves the bridge back first and the tunnels second. One currentStateProgress value
 * (0 to 1) is shared by whichever phase is running and is reset at each phase boundary. The named
 * nav mesh layer is switched off through PrefabSpawner when the bridge finishes moving out, and
 * back on partway through the tunnels' return.
 */
using UnityEngine;

public class RoadAndRailBridge : MonoBehaviour
{
    /// <summary>
    /// Seconds for a full 0-to-1 sweep of progress: each enabling phase takes 0.5 s and each
    /// disabling phase 2 s, so going down is four times slower than coming back.
    /// </summary>
    private const float ENABLING_BRIDGE_TIME = 0.5f;
    private const float DISABLING_BRIDGE_TIME = 2.0f;

    private const float ENABLING_TUNNEL_TIME = 0.5f;
    private const float DISABLING_TUNNEL_TIME = 2.0f;

    /// <summary>
    /// Passed to PrefabSpawner.setValidNavMeshLayers: false when the bridge reaches Out, true again
    /// during ENABLING_TUNNEL.
    /// </summary>
    public string relatedNavMeshLayerName = string.Empty;

    /// <summary>
    /// Public so other code can poll it; Start overwrites any inspector value with ENABLED once all
    /// four moving transforms are assigned.
    /// </summary>
    public RoadAndRailBridgeState currentState = RoadAndRailBridgeState.ENABLED;

    public Transform upperRailBridge;
    public Transform lowerRailBridge;
    public Transform tramTunnelLeft;
    public Transform tramTunnelRight;

    /// <summary>
    /// Bridge world positions: In is the enabled pose (progress 1) and Out the disabled pose
    /// (progress 0).
    /// </summary>
    public Vector3 railBridgeUpperIn;
    public Vector3 railBridgeUpperOut;
    public Vector3 railBridgeLowerIn;
    public Vector3 railBridgeLowerOut;

    /// <summary>
    /// Tunnel world positions, the other way round from the bridge: Out is the enabled pose
    /// (progress 1) and In the disabled pose (progress 0).
    /// </summary>
    public Vector3 tramTunnelLeftOut;
    public Vector3 tramTunnelLeftIn;
    public Vector3 tramTunnelRightOut;
    public Vector3 tramTunnelRightIn;

    public AudioAndVolume trainSound;
    public AudioAndVolume enableSound;
    public AudioAndVolume disableSound;

    /// <summary>
    /// Marker transforms whose positions OnDrawGizmosSelected copies into the Vector3 fields above;
    /// runtime code reads only the vectors.
    /// </summary>
    public Transform railBridgeUpperInPosition;
    public Transform railBridgeUpperOutPosition;
    public Transform railBridgeLowerInPosition;
    public Transform railBridgeLowerOutPosition;
    public Transform tramTunnelLeftOutPosition;
    public Transform tramTunnelLeftInPosition;
    public Transform tramTunnelRightOutPosition;
    public Transform tramTunnelRightInPosition;

    /// <summary>
    /// Phase-local progress. In bridge phases 1 means the pieces are at In; in tunnel phases 1
    /// means the tunnels are at Out.
    /// </summary>
    private float currentStateProgress = 1.0f;
    private bool hasAllNecessaryAssets = true;
    /// <summary>
    /// Ensures the nav mesh re-enable call happens only once per ENABLING_TUNNEL pass.
    /// </summary>
    private bool hasReEnabledNavMesh = false;

    /// <summary>
    /// Acts only in the three states below; in any other state the request is ignored, with a log
    /// line in debug builds only.
    /// </summary>
    public void enable()
    {
        switch (currentState)
        {
            // Continues from the current progress, so a reversal midway is smooth: from 0.6 the
            // bridge needs (1 - 0.6) * 0.5 = 0.2 s to get back to In.
            case RoadAndRailBridgeState.DISABLING_BRIDGE:
            case RoadAndRailBridgeState.DISABLED:
                currentState = RoadAndRailBridgeState.ENABLING_BRIDGE;
                break;
            // The bridge is already fully Out here, so progress 0 starts its sweep from Out; the
            // tunnels stay where they stopped until ENABLING_TUNNEL restarts them from In.
            case RoadAndRailBridgeState.DISABLING_TUNNEL:
                currentStateProgress = 0f;
                currentState = RoadAndRailBridgeState.ENABLING_BRIDGE;
                break;
            default:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("RoadAndRailBridge: Bridge is already [" + currentState + "]. Enable command ignored.");
                }
                break;
        }
    }

    /// <summary>
    /// Mirror of enable(), but the ignore message is logged in every build.
    /// </summary>
    public void disable()
    {
        switch (currentState)
        {
            case RoadAndRailBridgeState.ENABLING_BRIDGE:
            case RoadAndRailBridgeState.ENABLED:
                currentState = RoadAndRailBridgeState.DISABLING_BRIDGE;
                break;
            // The bridge is already fully In here, so progress 1 starts DISABLING_BRIDGE from In;
            // if the layer was already re-enabled, it is switched off again when the bridge
            // reaches Out.
            case RoadAndRailBridgeState.ENABLING_TUNNEL:
                currentStateProgress = 1.0f;
                currentState = RoadAndRailBridgeState.DISABLING_BRIDGE;
                break;
            default:
                Debug.Log("RoadAndRailBridge: Bridge is already [" + currentState + "]. Disable command ignored.");
                break;
        }
    }

    /// <summary>
    /// If any of the four moving transforms is missing, Update does nothing for the life of the
    /// component; otherwise everything snaps to the enabled pose.
    /// </summary>
    public void Start()
    {
        hasAllNecessaryAssets = hasAllNecessaryAssets && upperRailBridge != null;
        hasAllNecessaryAssets = hasAllNecessaryAssets && lowerRailBridge != null;
        hasAllNecessaryAssets = hasAllNecessaryAssets && tramTunnelLeft != null;
        hasAllNecessaryAssets = hasAllNecessaryAssets && tramTunnelRight != null;

        if (!hasAllNecessaryAssets)
        {
            Debug.LogWarning("RoadAndRailBridge: Missing key assets. Unable to run.");
            return;
        }
        currentStateProgress = 1.0f;
        currentState = RoadAndRailBridgeState.ENABLED;
        upperRailBridge.position = railBridgeUpperIn;
        lowerRailBridge.position = railBridgeLowerIn;
        tramTunnelLeft.position = tramTunnelLeftOut;
        tramTunnelRight.position = tramTunnelRightOut;
    }

    /// <summary>
    /// All three sounds play through the AudioSource on upperRailBridge; nothing plays if the
    /// facade, that transform, its AudioSource or the clip is missing.
    /// </summary>
    public void playTrainSound()
    {
        if (Facades<AudioFacade>.Instance != null && upperRailBridge != null && upperRailBridge.audio != null && trainSound != null)
        {
            Facades<AudioFacade>.Instance.playSFXNoMinDist(trainSound, upperRailBridge.audio, true);
        }
        else
        {
        }
    }

    public void playDisableSound()
    {
        if (Facades<AudioFacade>.Instance != null && upperRailBridge != null && upperRailBridge.audio != null && disableSound != null)
        {
            Facades<AudioFacade>.Instance.playSFXNoMinDist(disableSound, upperRailBridge.audio, true);
        }
        else
        {
        }
    }

    /// <summary>
    /// Unlike the other two sounds, this one goes through playSFX rather than playSFXNoMinDist.
    /// </summary>
    public void playEnableSound()
    {
        if (Facades<AudioFacade>.Instance != null && upperRailBridge != null && upperRailBridge.audio != null && enableSound != null)
        {
            Facades<AudioFacade>.Instance.playSFX(enableSound, upperRailBridge.audio);
        }
        else
        {
        }
    }

    /// <summary>
    /// Each frame adds or subtracts deltaTime divided by the phase duration. At 60 fps an enabling
    /// phase gains about 0.0167 / 0.5 ≈ 0.033 per frame, so roughly 30 frames.
    /// </summary>
    public void Update()
    {
        if (!hasAllNecessaryAssets)
        {
            return;
        }

        switch (currentState)
        {
            case RoadAndRailBridgeState.ENABLED:
                currentStateProgress = 1.0f;
                break;
            case RoadAndRailBridgeState.ENABLING_BRIDGE:
                currentStateProgress = Mathf.Clamp01(currentStateProgress + Time.deltaTime / ENABLING_BRIDGE_TIME);
                upperRailBridge.position = Vector3.Lerp(railBridgeUpperOut, railBridgeUpperIn, currentStateProgress);
                lowerRailBridge.position = Vector3.Lerp(railBridgeLowerOut, railBridgeLowerIn, currentStateProgress);
                // The bridge is fully In; hand over to the tunnels, which start from their In pose
                // at progress 0.
                if (currentStateProgress >= 1.0f)
                {
                    currentStateProgress = 0f;
                    currentState = RoadAndRailBridgeState.ENABLING_TUNNEL;
                    hasReEnabledNavMesh = false;
                }
                break;
            case RoadAndRailBridgeState.ENABLING_TUNNEL:
                currentStateProgress = Mathf.Clamp01(currentStateProgress + Time.deltaTime / ENABLING_TUNNEL_TIME);
                tramTunnelLeft.position = Vector3.Lerp(tramTunnelLeftIn, tramTunnelLeftOut, currentStateProgress);
                tramTunnelRight.position = Vector3.Lerp(tramTunnelRightIn, tramTunnelRightOut, currentStateProgress);
                // Restores the nav mesh layer once the tunnels are 30% of the way back, 0.3 * 0.5
                // = 0.15 s in, without waiting for them to finish.
                if (!hasReEnabledNavMesh && currentStateProgress > .3f)
                {
                    hasReEnabledNavMesh = true;
                    PrefabSpawner.setValidNavMeshLayers(relatedNavMeshLayerName, true);
                }
                if (currentStateProgress >= 1.0f)
                {
                    currentState = RoadAndRailBridgeState.ENABLED;
                    hasReEnabledNavMesh = false;
                }
                break;
            case RoadAndRailBridgeState.DISABLED:
                currentStateProgress = 0f;
                break;
            case RoadAndRailBridgeState.DISABLING_BRIDGE:
                currentStateProgress = Mathf.Clamp01(currentStateProgress - Time.deltaTime / DISABLING_BRIDGE_TIME);
                upperRailBridge.position = Vector3.Lerp(railBridgeUpperOut, railBridgeUpperIn, currentStateProgress);
                lowerRailBridge.position = Vector3.Lerp(railBridgeLowerOut, railBridgeLowerIn, currentStateProgress);
                // The layer goes off only once the bridge is fully Out; progress is reset to 1
                // because the tunnels start from their Out pose.
                if (currentStateProgress <= 0)
                {
                    PrefabSpawner.setValidNavMeshLayers(relatedNavMeshLayerName, false);
                    currentStateProgress = 1.0f;
                    currentState = RoadAndRailBridgeState.DISABLING_TUNNEL;
                }
                break;
            case RoadAndRailBridgeState.DISABLING_TUNNEL:
                currentStateProgress = Mathf.Clamp01(currentStateProgress - Time.deltaTime / DISABLING_TUNNEL_TIME);
                tramTunnelLeft.position = Vector3.Lerp(tramTunnelLeftIn, tramTunnelLeftOut, currentStateProgress);
                tramTunnelRight.position = Vector3.Lerp(tramTunnelRightIn, tramTunnelRightOut, currentStateProgress);
                if (currentStateProgress <= 0)
                {
                    currentState = RoadAndRailBridgeState.DISABLED;
                }
                break;
        }
    }

    /// <summary>
    /// Runs only while the object is selected in the editor outside play mode; a marker that is not
    /// assigned leaves its stored vector unchanged.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            return;
        }
        if (railBridgeUpperInPosition != null)
        {
            railBridgeUpperIn = railBridgeUpperInPosition.position;
        }
        if (railBridgeUpperOutPosition != null)
        {
            railBridgeUpperOut = railBridgeUpperOutPosition.position;
        }
        if (railBridgeLowerInPosition != null)
        {
            railBridgeLowerIn = railBridgeLowerInPosition.position;
        }
        if (railBridgeLowerOutPosition != null)
        {
            railBridgeLowerOut = railBridgeLowerOutPosition.position;
        }
        if (tramTunnelLeftOutPosition != null)
        {
            tramTunnelLeftOut = tramTunnelLeftOutPosition.position;
        }
        if (tramTunnelLeftInPosition != null)
        {
            tramTunnelLeftIn = tramTunnelLeftInPosition.position;
        }
        if (tramTunnelRightOutPosition != null)
        {
            tramTunnelRightOut = tramTunnelRightOutPosition.position;
        }
        if (tramTunnelRightInPosition != null)
        {
            tramTunnelRightIn = tramTunnelRightInPosition.position;
        }
    }
}
