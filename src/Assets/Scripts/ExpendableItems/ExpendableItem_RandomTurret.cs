/*
 * Deploys a turret base armed with a random weapon: each use spawns the base in front of the
 * player, strips whatever sits under its WeaponPosition child, attaches a randomly chosen weapon
 * there and initialises the turret's Actor.
 */
using UnityEngine;
using DeepThought;

public class ExpendableItem_RandomTurret : ExpenadableItem
{
	private GameObject turretPrefab;
	
	public ExpendableItem_RandomTurret() : base()
	{
	}
	
	public override string GetName()
	{
		return "TurretBase";
	}
	
	public override void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
		turretPrefab = Resources.Load( this.GetName() ) as GameObject;
	}
	
	public override void UseItem(Actor playerActor, Transform aimTarget)
	{		
		GameObject turretInstance = PrefabSpawner.Spawn( turretPrefab, playerActor.transform.position + (playerActor.transform.forward*2.0f), playerActor.transform.rotation );
		Transform weaponHardpoint = turretInstance.transform.Find( "WeaponPosition" );

		// If the prefab has no WeaponPosition child, the turret is initialised with whatever it
		// came with.
		if (weaponHardpoint != null)
		{
			if (weaponHardpoint.childCount > 0)
			{
				//Destroy any children (the weapon on the turretBase)
				for (int i = weaponHardpoint.childCount - 1; i >= 0; i--)
				{
					GameObject wep = weaponHardpoint.GetChild( i ).gameObject;
					PrefabSpawner.Destroy( wep );
				}
			}
			
			// Names come from the whole weapon pool regardless of unlocked categories, minus ally
			// weapons; integer Random.Range excludes the upper bound, so the index stays inside
			// the array.
			string[] avalibleWeaponNames = Facades<WeaponFacade>.Instance.getWeaponNames( false );
			WeaponDefinition wepDef = Facades<WeaponFacade>.Instance.GetWeapon( avalibleWeaponNames[Random.Range( 0, avalibleWeaponNames.Length )] );
			GameObject weapon = wepDef.getInstance();
			weapon.transform.position = weaponHardpoint.position;
			weapon.transform.rotation = weaponHardpoint.rotation;
			weapon.transform.localScale = Vector3.one;
			// The weapon is posed at world scale one first; assigning the parent afterwards keeps
			// that world pose, so it lines up with the hardpoint.
			weapon.transform.parent = weaponHardpoint;
		}
		
		Actor turretActor = turretInstance.GetComponent<Actor>();
		turretActor.init();
	}
	public override Texture2D GetIcon ()
	{
		return null;
	}
}
