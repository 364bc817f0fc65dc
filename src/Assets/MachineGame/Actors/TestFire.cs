/*
 * Loads Weapon_01, Weapon_02 and onward from Resources and holds one at a hand transform. Up and
 * Down cycle weapons, Return or a missing instance respawns one and picks a target; ordinary
 * weapons then fire on a rate-of-fire timer, while LAZER weapons aim at the mouse raycast point
 * and fire once per key hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestFire : MonoBehaviour
{
	public bool doChangeWeapon = true;

	public float fireDelayAfterChange = 1f;

	public LayerMask screenCastLayerMask;

	public LayerMask enemyMask;

	public GameObject[] targets;

	public Transform target;

	public Transform handToAttachGunTo;

	public string[] firingTargetTags;

	private List<GameObject> weaponPrefabs;

	private GameObject weaponInstance;

	private RangedAttack lazerAttack;

	private float firingTime;

	private float currentFiringTime;

	private int currentIndex;

	private void Start()
	{
		this.weaponPrefabs = new List<GameObject>();
		int weaponNumber = 0;
		GameObject weaponPrefab = null;
		// The previous pass's prefab is added before the next load, so the null from the first
		// missing name is never added; with Weapon_01 to Weapon_03 present the list holds three.
		do
		{
			if (weaponPrefab != null)
			{
				this.weaponPrefabs.Add(weaponPrefab);
			}
			weaponNumber++;
			string path = "Weapon_" + weaponNumber.ToString("D2");
			weaponPrefab = (GameObject)Resources.Load(path);
		}
		while (weaponPrefab != null);
	}

	private void Update()
	{
		this.currentFiringTime -= Time.deltaTime;
		// A null weaponInstance also lands here, so the first frame spawns a weapon.
		if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.Return) || this.weaponInstance == null)
		{
			// Drops the old target when it sits on the default layer, where the plain GameObject
			// made for a lazer target ends up.
			if (this.target.gameObject.layer == 0)
			{
				UnityEngine.Object.Destroy(this.target.gameObject);
			}
			if (this.weaponInstance != null)
			{
				PrefabSpawner.Destroy(this.weaponInstance);
			}
			if (!Input.GetKeyUp(KeyCode.Return))
			{
				// Up steps forward and every other case steps back, including the first frame with
				// no key: index 0 becomes -1 and wraps to the last weapon.
				this.currentIndex += ((!Input.GetKeyUp(KeyCode.UpArrow)) ? -1 : 1);
			}
			if (this.currentIndex >= this.weaponPrefabs.Count)
			{
				this.currentIndex = 0;
			}
			if (this.currentIndex < 0)
			{
				this.currentIndex = this.weaponPrefabs.Count - 1;
			}
			this.weaponInstance = PrefabSpawner.Spawn(this.weaponPrefabs[this.currentIndex], this.handToAttachGunTo.position, this.handToAttachGunTo.rotation);
			Weapon weapon = this.weaponInstance.GetComponent<Weapon>();
			RangedAttack rangedAttack = weapon.generateBaseRangedAttack();
			rangedAttack.targetTags = this.firingTargetTags;
			weapon.projectileSpawnpoint.gameObject.active = true;
			if (rangedAttack.locomotion == ERangedAttackLocomotion.LAZER)
			{
				this.target = new GameObject().transform;
				this.target.gameObject.name = "LazerTarget";
			}
			else
			{
				this.target = Weapon.SelectTarget(this.targets, 30f, weapon.projectileSpawnpoint, 0f, null);
			}
			Actor targetActor = this.target.GetComponent<Actor>();
			if (rangedAttack.locomotion != ERangedAttackLocomotion.LAZER)
			{
				this.weaponInstance.transform.LookAt(targetActor.coreTransform.position);
				weapon.projectileSpawnpoint.transform.LookAt(targetActor.coreTransform.position);
			}
			this.currentFiringTime = rangedAttack.rateOfFire;
			this.firingTime = rangedAttack.rateOfFire;
		}
		else if (this.currentFiringTime <= 0f)
		{
			Weapon weapon = this.weaponInstance.GetComponent<Weapon>();
			RangedAttack rangedAttack = weapon.generateBaseRangedAttack();
			rangedAttack.targetTags = this.firingTargetTags;
            if (rangedAttack.locomotion == ERangedAttackLocomotion.LAZER)
			{
				Camera camera = CameraFollowScript.Instance.camera;
				Ray ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
				RaycastHit raycastHit = default(RaycastHit);
				if (Physics.Raycast(ray, out raycastHit, 100f, this.screenCastLayerMask))
				{
					Vector3 point = raycastHit.point;
					// Raises the hit point by the spawn point's height above this object so the
					// beam aims level; a spawn point 1.5 higher gives a point 1.5 above the hit.
					point.y += weapon.projectileSpawnpoint.position.y - base.transform.position.y;
					this.target.position = point;
					this.weaponInstance.transform.LookAt(this.target.position);
					weapon.projectileSpawnpoint.transform.LookAt(this.target.position);
				}
				bool isLazerKeyHeld = false;
				foreach (KeyCode key in RangedAttack.LAZER_KEYS)
				{
					if (Input.GetKey(key))
					{
						isLazerKeyHeld = true;
						break;
					}
				}
				weapon.projectileSpawnpoint.gameObject.active = isLazerKeyHeld;
				if (isLazerKeyHeld)
				{
					// lazerAttack stays set while a key is held, so only the first held frame
					// fires; release clears it.
					if (this.lazerAttack == null)
					{
						this.lazerAttack = rangedAttack;
						Weapon.FireRangedAttack(weapon, rangedAttack, this.target, this.target.position);
					}
				}
				else
				{
					this.lazerAttack = null;
				}
			}
			else
			{
				Actor targetActor = this.target.GetComponent<Actor>();
				// Non-lazer shots aim at the Actor's aim target when there is one and restart the
				// timer; the lazer path never restarts it, so it runs every frame once the timer
				// lapses.
				Weapon.FireRangedAttack(weapon, rangedAttack, this.target, (!(targetActor == null)) ? targetActor.aimTargetTransform.position : this.target.position);
				this.currentFiringTime = this.firingTime;
			}
		}
	}
}
