/*
 * Drives an Enemy with a breath weapon and wing missile launchers, split at init by projectile
 * spawn point name. It walks toward the nearest living object with movementTargetTags, at half the
 * usual agent speed. When it acquires a target, it staggers the missile timers by spawn point
 * name. After that, each frame it uses breath if the target is within 45 degrees of the breath
 * spawn point's horizontal facing, and missiles otherwise. wingMissileChargeAsDecimal reports one
 * middle launcher's firing progress.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DragonBolt pathfinding and attacking script.
/// This is a child class of Enemy.
/// Due to the special nature of this enemy it has its own pathfinding function,
/// and its attacking script also has custom functionality.
/// </summary>
public class DragonBolt : Enemy {
    /// <summary>
    /// The weapon whose spawn point is named "BreathSpawnPoint"; the reverse loop lets the lowest
    /// index win, and it stays null if none matches.
    /// </summary>
    private WeaponAutoFire breathWeapon;
    /// <summary>
    /// Every other auto-fire weapon.
    /// </summary>
    private WeaponAutoFire[] wingMissles;

    public override void init() {
        base.init();
        List<WeaponAutoFire> missles = new List<WeaponAutoFire>();
        for (int i = weaponAutoFireScripts.Length - 1; i >= 0; i--) {
            if (weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.name == "BreathSpawnPoint") {
                breathWeapon = weaponAutoFireScripts[i];
            } else {
                missles.Add(weaponAutoFireScripts[i]);
            }
        }
        wingMissles = missles.ToArray();
    }

    protected override void updateMoveTarget() {
        if (navMeshAgent == null || !navMeshAgent.enabled) {
            return;
        }
        if (!isMovingEnabled && navMeshAgent != null) {
            navMeshAgent.destination = transform.position;
            return;
        }
        navMeshAgent.speed = currentSpeed / 10.0f;
        if (currentMovementTargetUpdateTime > 0) {
            currentMovementTargetUpdateTime -= Time.deltaTime;
        } else {
            currentMovementTargetUpdateTime = MovementTargetUpdateTime;
            // Unlike the base class, this uses movementTargetTags and skips targets that report
            // dead.
            List<GameObjectAndDistance> sortedTargets = getSortedListFromTags(movementTargetTags);
            if (sortedTargets == null || sortedTargets.Count == 0) {
                navMeshAgent.destination = transform.position;
                return;
            }
            // Overrides the speed set above to a twentieth of currentSpeed: 40 gives 2 instead of
            // 4.
            navMeshAgent.speed = currentSpeed / 20.0f;
            // The destination is half a unit short of the target along this actor's own facing.
            navMeshAgent.destination = sortedTargets[0].objectInQuestion.transform.position - transform.forward * 0.5f;
        }
    }

    protected override void updateAttack() {
        // Snapshot taken before hadAimTarget changes, to spot the first frame with a target.
        bool hadAimTargetPreviously = hadAimTarget;

        if (currentAimTarget == null || !currentAimTarget.active) {
            if (hadAimTarget) {
                hadAimTarget = false;
                currentFiringTargetUpdateTime = 0;
                int i = weaponAutoFireScripts.Length - 1;
                for (; i >= 0; i--) {
                    weaponAutoFireScripts[i].ceaseFire();
                }
            }
            {
                int i = weaponAutoFireScripts.Length - 1;
                for (; i >= 0; i--) {
                    weaponAutoFireScripts[i].resetMeleeTime();
                }
            }
        } else {
            hadAimTarget = true;
            // Missile timers are set from rateOfFire: "Back" gets the full value, "Middle" 0.2
            // less, and the rest 0.4 less. With a rate of 1.0 that gives 1.0, 0.8 and 0.6. A name
            // containing both words counts as Middle.
            if (!hadAimTargetPreviously) {
                for (int i = wingMissles.Length - 1; i >= 0; i--) {
                    if (wingMissles[i].weaponScript.projectileSpawnpoint.name.Contains("Middle")) {
                        wingMissles[i].setCurrentFiringTime(wingMissles[i].weaponScript.rangedAttack.rateOfFire - 0.2f);
                    } else if (wingMissles[i].weaponScript.projectileSpawnpoint.name.Contains("Back")) {
                        wingMissles[i].setCurrentFiringTime(wingMissles[i].weaponScript.rangedAttack.rateOfFire);
                    } else {
                        wingMissles[i].setCurrentFiringTime(wingMissles[i].weaponScript.rangedAttack.rateOfFire - 0.4f);
                    }
                }
            }

            // Positions and facing are projected onto the XZ plane, so height differences do not
            // affect the cone test.
            Vector2 to = new Vector2(currentAimTarget.transform.position.x, currentAimTarget.transform.position.z);
            Vector2 from = new Vector2(breathWeapon.weaponScript.projectileSpawnpoint.position.x, breathWeapon.weaponScript.projectileSpawnpoint.position.z);
            Vector2 orientation = new Vector2(breathWeapon.weaponScript.projectileSpawnpoint.forward.x, breathWeapon.weaponScript.projectileSpawnpoint.forward.z);

            // Example: a target 60 degrees off the breath facing triggers all missile launchers;
            // one 30 degrees off triggers only the breath.
            if (Mathf.Abs(Vector2.Angle(to - from, orientation)) > 45) {
                for (int i = wingMissles.Length - 1; i >= 0; i--) {
                    wingMissles[i].updateFiring(currentAimTarget);
                }
            } else {
                breathWeapon.updateFiring(currentAimTarget);
            }

            Actor targetScript = currentAimTarget == null ? null : currentAimTarget.GetComponent<Actor>();
            if (targetScript != null && targetScript.IsDead) {
                currentFiringTargetUpdateTime = 0;
            }
        }
    }

    /// <summary>
    /// Returns the firing progress of the highest-index launcher whose spawn point name contains
    /// "Middle", or 0 if there is none.
    /// </summary>
    public float wingMissileChargeAsDecimal() {
        for (int i = wingMissles.Length - 1; i >= 0; i--) {
            if (wingMissles[i].weaponScript.projectileSpawnpoint.name.Contains("Middle")) {
                return wingMissles[i].getFiringTimeAsDecimal();
            }
        }
        return 0;
    }

}
