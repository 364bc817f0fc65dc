/*
 * Drives looping lower-body and upper-body run and idle animations from how far the object moved
 * since the previous frame. The lower body plays on layer 0 and the upper body on layer 1. A
 * special animation started through playSpecialAnim suspends both loops until it stops playing,
 * and stopAnimatingUpper takes the upper layer out of the loop.
 */
using UnityEngine;

public class AnimationControls : MonoBehaviour
{
    public string runLowerAnimName = "run_lower";
    public string runUpperAnimName = "run_upper";
    public string idleLowerAnimName = "idle_lower";
    public string idleUpperAnimName = "idle_upper";
    /// <summary>
    /// Per-frame distance on x or z, in world units, above which the run animations are used. The
    /// check uses the distance moved in one frame, so it depends on frame rate.
    /// </summary>
    public float runAnimThreashhold = 0.01f;

    [System.NonSerialized]
    public Vector3 positionLastFrame;
    [System.NonSerialized]
    public Vector3 movementThisFrame;

    private bool isAnimatingUpper = true;
    private string specialAnimName;

    void OnEnable()
    {
        // Seeds the last position so the first Update after enabling measures zero movement, not a
        // jump from an old position.
        positionLastFrame = transform.position;
    }

    void Update()
    {
        // Movement is measured before the special-animation check, so positionLastFrame stays
        // current while a special animation plays. Without that, the first frame after it ends
        // would see one large jump.
        movementThisFrame = transform.position - positionLastFrame;
        positionLastFrame = transform.position;

        if (specialAnimName != null && animation.IsPlaying(specialAnimName))
        {
            return;
        }
        // Reached once the special animation has finished or none is set, so the loops take over
        // again.
        specialAnimName = null;

        // Only horizontal movement counts. For example, 0.02 on x moves past the default 0.01
        // threshold and selects run, while a pure y change selects idle.
        bool isMoving = Mathf.Abs(movementThisFrame.x) > runAnimThreashhold || Mathf.Abs(movementThisFrame.z) > runAnimThreashhold;
        playAnim(isMoving ? runLowerAnimName : idleLowerAnimName, 0);
        if (isAnimatingUpper)
        {
            playAnim(isMoving ? runUpperAnimName : idleUpperAnimName, 1);
        }
    }

    /// <summary>
    /// Does nothing if the clip is missing from the Animation component, so actors without an
    /// upper-body clip still animate their lower body.
    /// </summary>
    private void playAnim(string animName, int layer)
    {
        AnimationState state = animation[animName];
        if (state == null)
        {
            return;
        }
        state.layer = layer;
        state.wrapMode = WrapMode.Loop;
        animation.CrossFade(animName);
    }

    /// <summary>
    /// Only sets the flag; the next Update restarts the upper-body loop.
    /// </summary>
    public void startAnimatingUpper()
    {
        isAnimatingUpper = true;
    }

    public void stopAnimatingUpper()
    {
        // Both upper loops are stopped here because Update stops driving them once the flag is
        // false.
        isAnimatingUpper = false;
        animation.Stop(runUpperAnimName);
        animation.Stop(idleUpperAnimName);
    }

    /// <summary>
    /// Update leaves the animation alone while this clip is still playing.
    /// </summary>
    public void playSpecialAnim(string animName)
    {
        specialAnimName = animName;
        animation.CrossFade(animName);
    }
}
