/*
 * Every damageInterval seconds, damages each tagged Actor whose position lies inside the bounds
 * read from this object's collider at start, optionally adding special effects and knockback. The
 * collider is disabled after its bounds are read, so detection is a point-in-box test rather than
 * trigger events.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageArea : MonoBehaviour {
    
    public bool doKnockBack;
    /// <summary>
    /// A zero vector selects a sideways push along transform.right, away from the area's centre.
    /// </summary>
    public Vector3 knockBackDirection;
    public int damageDelt = 50;
    public float damageInterval = 1.0f;
    public float knockBackForce = 1.0f;
    public string[] affectedTags;
    public SpecialEffect[] specialEffects;

    private Bounds areaBounds;
    private float damageTimer = 0.0f;
    private List<GameObject> targets = new List<GameObject>();

	void Start () {
        if(collider != null) {
            areaBounds = collider.bounds;
            collider.enabled = false;
        }
    }
	
	void Update () {

        damageTimer += Time.deltaTime;
        // The timer accumulates from zero, so with an interval of 1 the first hit lands about one
        // second after start, not on entry.
        if (damageTimer < damageInterval) {
            return;
        }
        // Resetting to zero drops any overshoot past the interval.
        damageTimer = 0.0f;
        targets.Clear();
        PrefabSpawner.FindGameObjectsWithTags(affectedTags, ref targets);


        Actor tempActor;
        for (int i = targets.Count - 1; i >= 0; --i) {
            if (areaBounds.Contains(targets[i].transform.position))  {
                tempActor = targets[i].GetComponent<Actor>();

                if (tempActor == null) {
                    continue;
                }

                tempActor.takeDamage(damageDelt);
                if (specialEffects != null && specialEffects.Length > 0) {
                    for (int j = specialEffects.Length - 1; j >= 0; --j) {
                        // An effect is skipped if the actor resists its type or its doesEffect
                        // roll fails; otherwise the actor receives a clone.
                        if (tempActor.doesResist(specialEffects[j].specialType)) { continue; }
                        if (!specialEffects[j].doesEffect()) { continue; }
                        SpecialEffect tempEffect = specialEffects[j].clone();
                        // The clone carries this area's damage value.
                        tempEffect.weaponDamage = damageDelt;
                        tempActor.gainSpecialEffect(tempEffect);
                    }
                }
                if (doKnockBack) {

                    if (knockBackDirection != Vector3.zero) {
                        tempActor.applyForce(knockBackDirection, knockBackForce, false);
                    } else if (targets[i].transform.position.x > areaBounds.center.x) {
                        tempActor.applyForce(transform.right, knockBackForce, false);
                    } else {
                        tempActor.applyForce(-transform.right, knockBackForce, false);
                    }
                }
            }
        }

        targets.Clear();
	}
}
