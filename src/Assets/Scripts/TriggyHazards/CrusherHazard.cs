/*
 * Runs a crusher through a timed loop of four phases. While it waits up, warning lights brighten
 * and the warning and crush sounds are scheduled; it then descends between two transforms, stays
 * down with a blocking collider on while the lights fade, and rises back. currentTime is the
 * countdown shared by all phases: it is reset to the next phase's duration on each transition, and
 * each phase computes progress as 1 - currentTime/duration. Start reads the bounds of this
 * object's collider and then disables it, so that box is only tested in crush(), once per descent,
 * to push and kill tagged Actors inside.
 */
using UnityEngine;

/// <summary>
/// Update cycles through these in declared order and wraps from ACENDING back to UP; UP is the
/// default value, so it is also the first phase.
/// </summary>
public enum ECrusherState {
    UP,
    DECENDING,
    DOWN,
    ACENDING
};

public class CrusherHazard : MonoBehaviour {
    public Transform crusherTransform;
    public Transform crusherUpPosition;
    public Transform crusherDownPosition;
    public float upTime;
    public float decendTime;
    public float downTime;
    public float riseTime;
    /// <summary>
    /// Seconds before the end of the UP phase at which the crush sound starts, compared against the
    /// remaining currentTime; e.g. 0.5 with upTime 3 starts it 2.5 seconds into the wait.
    /// </summary>
    public float crushSoundPreCrushStartTime; 
    public AudioAndVolume cruserRise;
    public AudioAndVolume crusherWarning;
    public AudioAndVolume crusherCrush;
    public Light[] warningLights;
    public string[] collidableObjectTags;
    /// <summary>
    /// Enabled through DOWN and the first half of ACENDING, so the lowered crusher physically
    /// blocks movement.
    /// </summary>
    public Collider physicalBlockCollider;

    private ECrusherState crusherState;
    private Collider crushCollider;
    private AudioSource crusherAudioSource;
    /// <summary>
    /// World-space snapshot taken in Start; it does not follow the object if it moves later.
    /// </summary>
    private Bounds crushBounds;
    private float currentTime;
    /// <summary>
    /// Both sound flags are cleared when a rise finishes, so each sound plays at most once per
    /// cycle.
    /// </summary>
    private bool hasDoneCrushSound;
    private bool hasDoneWarningSound;

    void Start () {
        if (crusherTransform == null) {
            if (Debug.isDebugBuild) {
                Debug.Log("CrusherHazard: Missing key asset. Unable to run.");
            }
            return;
        }

        currentTime = upTime;

        crushCollider = collider;
        // The collider is switched on just to read its bounds, since a disabled collider reports
        // empty bounds, then switched off so it never blocks or triggers anything.
        if(crushCollider != null) {
            crushCollider.enabled = true;
            crushBounds = crushCollider.bounds;
            crushCollider.enabled = false;
        }
        physicalBlockCollider.enabled = false;

        crusherAudioSource = crusherTransform.gameObject.AddComponent<AudioSource>();

        // The moving part's own collider is turned off; blocking is handled only by
        // physicalBlockCollider.
        if(crusherTransform.gameObject.collider != null)
            crusherTransform.gameObject.collider.enabled = false;
    }
	
	void Update () {
        if(crusherTransform == null || crusherUpPosition == null || crusherDownPosition == null) {
            return;
        }

        currentTime -= Time.deltaTime;

        float lerp = 0.0f;
        switch(crusherState) {
        case ECrusherState.UP:
            physicalBlockCollider.enabled = false;

            // Example: upTime 4 and currentTime 1 give lerp 0.75, so lights sit at 1.125; Clamp01
            // makes lerp exactly 1.0 once time runs out, which keeps the == test below reliable.
            lerp = Mathf.Clamp01(1.0f - (currentTime / upTime));

            foreach(var light in warningLights) {
                light.intensity = 1.5f * lerp;
            }

            // Started when the remaining wait is no longer than the clip, so the warning ends
            // about when the descent begins.
            if (!hasDoneWarningSound && crusherWarning != null && crusherWarning.soundEffect != null && currentTime <= crusherWarning.soundEffect.length) {
                Facades<AudioFacade>.Instance.playSFX(crusherWarning, crusherAudioSource);
                hasDoneWarningSound = true;
            }

            if (!hasDoneCrushSound && crusherCrush != null && crusherCrush.soundEffect != null && currentTime <= crushSoundPreCrushStartTime) {
                Facades<AudioFacade>.Instance.playSFX(crusherCrush, crusherAudioSource);
                hasDoneCrushSound = true;
            }

            // Any overshoot below zero is dropped because currentTime is reset to the full
            // decendTime.
            if (lerp == 1.0f) {
                crusherState = ECrusherState.DECENDING;
                currentTime = decendTime;
            }
            break;
        case ECrusherState.DECENDING:
            lerp = Mathf.Clamp01(1.0f - (currentTime / decendTime));

            crusherTransform.position = Vector3.Lerp(crusherUpPosition.position, crusherDownPosition.position, lerp);

            if (lerp == 1.0f) {
                crusherState = ECrusherState.DOWN;
                currentTime = downTime;

                // Runs once per cycle, on the frame the crusher reaches the bottom.
                crush();
            }
            break;
        case ECrusherState.DOWN:
            physicalBlockCollider.enabled = true;

            lerp = Mathf.Clamp01(1.0f - (currentTime / downTime));

            foreach (var light in warningLights) {
                // Lights fade from 1.5 down to 0 over downTime, mirroring the ramp in UP.
                light.intensity = 1.5f - (1.5f * lerp);
            }

            if (lerp == 1.0f) {
                crusherState = ECrusherState.ACENDING;
                currentTime = riseTime;

                if(cruserRise != null && cruserRise.soundEffect != null) {
                    Facades<AudioFacade>.Instance.playSFX(cruserRise, crusherAudioSource);                    
                    hasDoneWarningSound = true;
                }
            }
            break;
        case ECrusherState.ACENDING:
            lerp = Mathf.Clamp01(1.0f - (currentTime / riseTime));

            crusherTransform.position = Vector3.Lerp(crusherDownPosition.position, crusherUpPosition.position, lerp);

            if (lerp == 1.0f) {
                crusherState = ECrusherState.UP;
                currentTime = upTime;

                // Re-arms both one-shot sounds for the next wait.
                hasDoneWarningSound = false;
                hasDoneCrushSound = false;
            }

            // The block collider is released halfway up; e.g. riseTime 2 frees the way after 1
            // second.
            if(lerp >= 0.5f) {
                physicalBlockCollider.enabled = false;
            }
            break;
        }
    }

    /// <summary>
    /// Only each object's transform position is tested, so an object whose pivot lies outside the
    /// box is spared even if its body overlaps.
    /// </summary>
    void crush() {
        GameObject[] collidableObjects = PrefabSpawner.FindGameObjectsWithTag(collidableObjectTags);
        
        for(int i = 0; i < collidableObjects.Length; ++i) {
            if(crushBounds.Contains(collidableObjects[i].transform.position)) {
                Actor actorScript = collidableObjects[i].GetComponent<Actor>();
                // Objects without an Actor, or already dead, are skipped, so a corpse is not
                // counted or hit again.
                if (actorScript == null || actorScript.IsDead) {
                    continue;
                }
                
                // Only objects outside the player and squadmate layers add to the level's
                // enemiesDefeatedByCrusher statistic.
                if(collidableObjects[i].layer != Weapon.PLAYER_LAYER && collidableObjects[i].layer != Weapon.SQUADMATE_LAYER) {
                    Facades<StatisticsFacade>.Instance.modifyStat(Facades<GameFacade>.Instance.getCurrentLevelName(), "enemiesDefeatedByCrusher", 1.0f);
                }
                // The push runs from the crusher's pivot toward the victim and is applied before
                // the damage.
                actorScript.applyForce(collidableObjects[i].transform.position - transform.position, 3.0f, true, true);
                // int.MaxValue is the largest int, so the hit exceeds any health value.
                actorScript.takeDamage(int.MaxValue);

            }
        }
    }
}
