using System.Collections.Generic;
using UnityEngine;

public class PlayerController : Actor
{
    private static PlayerController _instance;

    public GameObject heroIndicator;
    public Vector3 desiredFacingDirection;

    private bool isFiringEnabled = true;
    private float maxWeaponRange;
    private List<GameObject> targets = new List<GameObject>();

    public static PlayerController Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool AutoFire { get; set; }

    public override void init()
    {
        _instance = this;
        base.init();
        refreshMaxWeaponRange();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void LateUpdate()
    {
        if (!AutoFire || !isFiringEnabled)
        {
            return;
        }

        targets.Clear();
        PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
        List<GameObjectAndDistance> targetsInRange = SortList.GetTargetsInRangeSorted(targets, gameObject, maxWeaponRange, true);
        currentAimTarget = targetsInRange.Count > 0 ? targetsInRange[0].objectInQuestion : null;
        if (currentAimTarget == null)
        {
            return;
        }

        for (int i = 0; i < weaponAutoFireScripts.Length; i++)
        {
            weaponAutoFireScripts[i].updateFiring(currentAimTarget);
        }
    }

    public void useItem(string itemName)
    {
        Facades<ExpendableItemFacade>.Instance.UseItem(itemName, this, currentAimTarget == null ? null : currentAimTarget.transform);
    }

    public void ceaseFire()
    {
        for (int i = 0; i < weaponAutoFireScripts.Length; i++)
        {
            weaponAutoFireScripts[i].ceaseFire();
        }
    }

    public void refreshMaxWeaponRange()
    {
        maxWeaponRange = 0;
        foreach (WeaponAutoFire w in weaponAutoFireScripts)
        {
            maxWeaponRange = Mathf.Max(w.nextRangedAttack.range, maxWeaponRange);
        }
    }

    public override void setCanFire(bool canFire)
    {
        isFiringEnabled = canFire;
    }
}
