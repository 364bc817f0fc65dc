/*
 * Wraps an Actor on ice. The constructor multiplies its friction by 0.475, so 10 becomes 4.75. On
 * each update call, a small force is applied opposite to the movement AnimationControls reported
 * for that frame.
 */
using UnityEngine;

public class ObjectOnIceRink {
    public Actor actorScript;
    public Puck puckScript;
    public AnimationControls animControls;        

    public Vector3 posLastFrame;
    public Vector3 movementDirectionOffset;

    bool isPlayer;

    public ObjectOnIceRink(Actor actorScript) {
        this.actorScript = actorScript;
        this.animControls = actorScript.gameObject.GetComponent<AnimationControls>();
        
        if(this.animControls != null) {
            posLastFrame  = animControls.positionLastFrame;
            movementDirectionOffset = actorScript.gameObject.transform.position - animControls.positionLastFrame;
        }
               
        this.puckScript = actorScript.GetComponent<Puck>();
        isPlayer = actorScript as PlayerController != null;

        // Applied on every construction, so wrapping the same actor twice compounds it to about
        // 0.226 of the original.
        actorScript.friction = actorScript.friction * 0.475f;
    }

    public void update() {
        if (animControls == null) {
            return;
        }

        // Summed absolute components; e.g. movement (0.004, 0, 0.005) totals 0.009 and is ignored.
        if(Mathf.Abs(animControls.movementThisFrame.x) + Mathf.Abs(animControls.movementThisFrame.y) + Mathf.Abs(animControls.movementThisFrame.z) < 0.01f) {
            return;
        }
        
        actorScript.applyForce(-animControls.movementThisFrame, 0.02f, false);
    }
}
