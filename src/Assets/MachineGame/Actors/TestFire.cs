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
		int num = 0;
		GameObject obj = null;
		do
		{
			if (obj != null)
			{
				this.weaponPrefabs.Add(obj);
			}
			num++;
			string path = "Weapon_" + num.ToString("D2");
			obj = (GameObject)Resources.Load(path);
		}
		while (obj != null);
	}

	private void Update()
	{
		this.currentFiringTime -= Time.deltaTime;
		if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.Return) || this.weaponInstance == null)
		{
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
			Weapon component = this.weaponInstance.GetComponent<Weapon>();
			RangedAttack rangedAttack = component.generateBaseRangedAttack();
			rangedAttack.targetTags = this.firingTargetTags;
			component.projectileSpawnpoint.gameObject.active = true;
			if (rangedAttack.locomotion == ERangedAttackLocomotion.LAZER)
			{
				this.target = new GameObject().transform;
				this.target.gameObject.name = "LazerTarget";
			}
			else
			{
				this.target = Weapon.SelectTarget(this.targets, 30f, component.projectileSpawnpoint, 0f, null);
			}
			Actor component2 = this.target.GetComponent<Actor>();
			if (rangedAttack.locomotion != ERangedAttackLocomotion.LAZER)
			{
				this.weaponInstance.transform.LookAt(component2.coreTransform.position);
				component.projectileSpawnpoint.transform.LookAt(component2.coreTransform.position);
			}
			this.currentFiringTime = rangedAttack.rateOfFire;
			this.firingTime = rangedAttack.rateOfFire;
		}
		else if (this.currentFiringTime <= 0f)
		{
			Weapon component3 = this.weaponInstance.GetComponent<Weapon>();
			RangedAttack rangedAttack2 = component3.generateBaseRangedAttack();
			rangedAttack2.targetTags = this.firingTargetTags;
            if (rangedAttack2.locomotion == ERangedAttackLocomotion.LAZER)
			{
				Camera camera = CameraFollowScript.Instance.camera;
				Ray ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
				RaycastHit raycastHit = default(RaycastHit);
				if (Physics.Raycast(ray, out raycastHit, 100f, this.screenCastLayerMask))
				{
					Vector3 point = raycastHit.point;
					point.y += component3.projectileSpawnpoint.position.y - base.transform.position.y;
					this.target.position = point;
					this.weaponInstance.transform.LookAt(this.target.position);
					component3.projectileSpawnpoint.transform.LookAt(this.target.position);
				}
				bool flag = false;
				foreach (KeyCode key in RangedAttack.LAZER_KEYS)
				{
					if (Input.GetKey(key))
					{
						flag = true;
						break;
					}
				}
				component3.projectileSpawnpoint.gameObject.active = flag;
				if (flag)
				{
					if (this.lazerAttack == null)
					{
						this.lazerAttack = rangedAttack2;
						Weapon.FireRangedAttack(component3, rangedAttack2, this.target, this.target.position);
					}
				}
				else
				{
					this.lazerAttack = null;
				}
			}
			else
			{
				Actor component4 = this.target.GetComponent<Actor>();
				Weapon.FireRangedAttack(component3, rangedAttack2, this.target, (!(component4 == null)) ? component4.aimTargetTransform.position : this.target.position);
				this.currentFiringTime = this.firingTime;
			}
		}
	}
}
