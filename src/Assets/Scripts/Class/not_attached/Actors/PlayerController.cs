/*
 * Controls the player actor: each LateUpdate it steers the NavMeshAgent toward
 * desiredFacingDirection, picks one aim target and drives every auto-fire weapon at it. A target
 * chosen by pressAt lasts for one LateUpdate only. AutoFire replaces it with the first in-range
 * tagged object. setCanMove and setCanFire only toggle flags that LateUpdate reads. The static
 * Instance is set in init and cleared on destroy, so other code reaches the current player through
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : Actor
{
    private static PlayerController _instance;

    public GameObject heroIndicator;
    public Vector3 desiredFacingDirection;

    private bool isFiringEnabled = true;
    private bool isMovingEnabled = true;
    /// <summary>
    /// Cached largest weapon range, used as the AutoFire search radius. It is filled by
    /// refreshMaxWeaponRange.
    /// </summary>
    private float maxWeaponRange;
    private List<GameObject> targets = new List<GameObject>();
    private GameObject pressedTarget;
    private Transform pressedPoint;

    public static PlayerController Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool AutoFire { get; set; }

    /// <summary>
    /// Sets Instance before base.init runs, then looks up the NavMeshAgent and caches the weapon
    /// range.
    /// </summary>
    public override void init()
    {
        _instance = this;
        base.init();
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        refreshMaxWeaponRange();
    }

    void OnDestroy()
    {
        // Cleared only if this is still the registered player, so destroying an older player does
        // not remove a newer one.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void LateUpdate()
    {
        if (navMeshAgent != null && navMeshAgent.enabled)
        {
            // With movement enabled, the destination is one desiredFacingDirection step ahead of
            // the player. With it disabled, the destination is the player's own position, so the
            // agent stands still.
            navMeshAgent.destination = isMovingEnabled ? transform.position + desiredFacingDirection : transform.position;
        }

        // The pressed target is used once and then cleared. A press therefore aims for one frame
        // unless pressAt is called again.
        currentAimTarget = pressedTarget;
        pressedTarget = null;
        if (AutoFire && isFiringEnabled)
        {
            // The list is cleared each frame because it is reused between frames.
            targets.Clear();
            PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
            List<GameObjectAndDistance> targetsInRange = SortList.GetTargetsInRangeSorted(targets, gameObject, maxWeaponRange, true);
            // Takes the first entry of the in-range, sorted list, or no target if none is within
            // maxWeaponRange.
            currentAimTarget = targetsInRange.Count > 0 ? targetsInRange[0].objectInQuestion : null;
        }
        if (currentAimTarget == null || !isFiringEnabled)
        {
            ceaseFire();
            return;
        }

        for (int i = 0; i < weaponAutoFireScripts.Length; i++)
        {
            weaponAutoFireScripts[i].updateFiring(currentAimTarget);
        }
    }

    /// <summary>
    /// Casts a ray up to 100 units from the camera through the screen point. A hit on an Actor
    /// makes that actor the target. Any other hit moves a single reused PressedPoint object to the
    /// hit point and targets it. A miss leaves no pressed target.
    /// </summary>
    public void pressAt(Vector3 screenPosition)
    {
        RaycastHit raycastHit;
        if (Physics.Raycast(CameraFollowScript.Instance.camera.ScreenPointToRay(screenPosition), out raycastHit, 100f, Weapon.GetLayerMaskFromLayerForTargetingRaycast(gameObject.layer)))
        {
            Actor pressedActor = raycastHit.collider.GetComponent<Actor>();
            if (pressedActor != null)
            {
                pressedTarget = pressedActor.gameObject;
                return;
            }
            if (pressedPoint == null)
            {
                pressedPoint = new GameObject("PressedPoint").transform;
            }
            pressedPoint.position = raycastHit.point;
            pressedTarget = pressedPoint.gameObject;
        }
    }

    protected override void onDeath()
    {
        base.onDeath();
        // If the game has ended, the flow follows the LeadAway link; otherwise the HUD checks
        // whether play is over.
        if (ScreenManagerLeadAwayScreen.gameEnded(false))
        {
            Facades<FlowFacade>.Instance.FollowLink("LeadAway");
        }
        else
        {
            ScreenManagerHUD.endPlayIfOver();
        }
    }

    public void useItem(string itemName)
    {
        // The item is used against the current aim target's transform, or null when nothing is
        // targeted.
        Facades<ExpendableItemFacade>.Instance.UseItem(itemName, this, currentAimTarget == null ? null : currentAimTarget.transform);
    }

    public void ceaseFire()
    {
        for (int i = 0; i < weaponAutoFireScripts.Length; i++)
        {
            weaponAutoFireScripts[i].ceaseFire();
        }
    }

    /// <summary>
    /// Takes the largest next ranged-attack range over all weapon scripts, for example 8 and 12
    /// give 12, and 0 when there are none. Call it again after the weapon scripts change, since
    /// AutoFire reads only the cached value.
    /// </summary>
    public void refreshMaxWeaponRange()
    {
        maxWeaponRange = 0;
        foreach (WeaponAutoFire w in weaponAutoFireScripts)
        {
            maxWeaponRange = Mathf.Max(w.nextRangedAttack.range, maxWeaponRange);
        }
    }

    public override void setCanMove(bool canMove)
    {
        isMovingEnabled = canMove;
    }

    public override void setCanFire(bool canFire)
    {
        isFiringEnabled = canFire;
    }
}
