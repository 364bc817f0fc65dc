/*
 * An Enemy that steers its NavMeshAgent toward the nearest object carrying a movement-target tag,
 * refreshing that destination on a countdown timer. Each weapon that faces the aim target within
 * 45 degrees on the horizontal plane either melees or fires. Melee wins when it is enabled, the
 * attack type allows it and the squared distance is inside melee range.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloseRangeEnemy : Enemy 
{
    public override void init()
    {
        // The agent's radius is read before base.init() and written back afterwards, so it
        // survives whatever the base setup does to it.
        navMeshAgent = GetComponent<NavMeshAgent>();
        float defaultRad = navMeshAgent == null ? 1.25f : navMeshAgent.radius;
        base.init();
        navMeshAgent.radius = defaultRad;
    }

    protected override void setDeathSounds()
    {
        // Both death and explode sounds use the same brain sound set.
        deathSounds = ResourceLoader.Instance.brainDeathSounds;
        explodeSounds = ResourceLoader.Instance.brainDeathSounds;
    }

    protected override void updateMoveTarget()
    {
        if (navMeshAgent == null || !navMeshAgent.enabled) return;
        // When movement is disabled, the destination is set to the enemy's own position so the
        // agent stops.
        if (!isMovingEnabled && navMeshAgent != null)
        {
            navMeshAgent.destination = transform.position;
            return;
        }
        navMeshAgent.speed = currentSpeed / 10;
        

        // The target is only recomputed once the timer runs out. The timer then restarts from
        // MovementTargetUpdateTime.
        if (currentMovementTargetUpdateTime > 0)
        {
            currentMovementTargetUpdateTime -= Time.deltaTime;
            return;
        }

        currentMovementTargetUpdateTime = MovementTargetUpdateTime;

        //find distance
        List<GameObjectAndDistance> allTargetsByDistance = getSortedListFromTags(movementTargetTags);

        // With no tagged targets, the agent is told to stay where it is.
        if(allTargetsByDistance == null || allTargetsByDistance.Count == 0)
        {
            navMeshAgent.destination = transform.position;
            return;
        }

        navMeshAgent.speed = currentSpeed / 20;

        // The destination is the nearest target, offset half a unit back along this enemy's own
        // facing.
        navMeshAgent.destination =  allTargetsByDistance[0].objectInQuestion.transform.position - transform.forward * .5f;
        
    }

    protected override void updateAttack()
    {
        // On the first frame without a valid target, all weapons cease fire and the firing-target
        // timer is zeroed. Melee timers are reset on every such frame.
        if (currentAimTarget == null || !currentAimTarget.active)
        {
            if(hadAimTarget)
            {
                hadAimTarget = false;
                currentFiringTargetUpdateTime = 0;
                for (int i = weaponAutoFireScripts.Length - 1; i >= 0; --i)
                {
                    weaponAutoFireScripts[i].ceaseFire();
                }
            }

            for (int i = weaponAutoFireScripts.Length - 1; i >= 0; --i)
            {
                weaponAutoFireScripts[i].resetMeleeTime();
            }

            return;
        }

        hadAimTarget = true;

        // The squared distance is computed once and shared by every weapon in the loop below.
        GameObjectAndDistance distanceStruct = new GameObjectAndDistance(currentAimTarget, gameObject);
        Vector2 weaponPos, weaponForward;
        Vector2 targetPos = new Vector2(currentAimTarget.transform.position.x, currentAimTarget.transform.position.z);
        for(int i = weaponAutoFireScripts.Length-1; i >= 0; --i)
        {
            // Positions and forwards are flattened to x/z, so height differences do not affect the
            // facing check.
            weaponPos = new Vector2(weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.position.x, weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.position.z);
            weaponForward = new Vector2(weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.forward.x, weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.forward.z);
            //check if the weapon can aim at it
            if (Mathf.Abs(Vector2.Angle(targetPos - weaponPos, weaponForward)) > 45)
                continue;
            // Melee is checked before firing, so a target inside melee range is never shot at.
            if (isMeleeEnabled && attackType != EAttackType.RANGED_ONLY &&  distanceStruct.squareDistanceToObject < squareMaxMeleeRange)
            {
                weaponAutoFireScripts[i].updateMelee(currentAimTarget);
            }
            else if (isFiringEnabled && attackType != EAttackType.MELEE_ONLY && distanceStruct.squareDistanceToObject < squareMaxWeaponRange)
            {
                weaponAutoFireScripts[i].updateFiring(currentAimTarget);
            }
        }

        Actor targetActor = currentAimTarget == null ? null : currentAimTarget.GetComponent<Actor>();
        if (targetActor != null)
        {
            // A dead target zeroes the firing-target timer.
            if (targetActor.IsDead)
            {
                currentFiringTargetUpdateTime = 0;
            }
        }
    }
}
