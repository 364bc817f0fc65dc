/*
 * Throws a grenade by spawning the grenade prefab at the player's core, aiming it, firing its
 * weapon's ranged attack with the player's target tags, then destroying the spawned object
 * straight away, so it serves only as the launch point.
 */
using UnityEngine;
using DeepThought;

public class ExpendableItem_Grenade : ExpenadableItem
{
	private GameObject grenadePrefab;
	
	public ExpendableItem_Grenade() : base()
	{
	}
	
	public override string GetName()
	{
		return "Grenade";
	}
	
	public override void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
		grenadePrefab = Resources.Load( this.GetName() ) as GameObject;
	}
	
	public override void UseItem(Actor playerActor, Transform aimTarget)
	{
		GameObject grenadeInstance = PrefabSpawner.Spawn( grenadePrefab, playerActor.coreTransform.position, playerActor.coreTransform.rotation );
		
		Weapon grenadeWeapon = grenadeInstance.GetComponent<Weapon>();
		if (grenadeWeapon == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("ExpendableItem_Grenade: Grenade has no weapon script. Unable to throw!");
			}
			PrefabSpawner.Destroy( grenadeInstance );
			return;
		}
		
		Vector3 target = Vector3.zero;
		// With no aim target the grenade goes six units ahead at core height, e.g. a player at the
		// origin facing +z with core y 1.5 aims at (0, 1.5, 6).
		if (aimTarget == null)
		{
			target = playerActor.transform.position + (playerActor.transform.forward*6.0f);
			target.y = playerActor.coreTransform.position.y;
		}
		else
		{
			target = aimTarget.position;
		}

        grenadeInstance.transform.LookAt(target);
		RangedAttack rangedAttack = grenadeWeapon.rangedAttack.GetClone();
		// The tags are set on the clone, not on the weapon's own rangedAttack.
		rangedAttack.targetTags = playerActor.firingTargetTags;
		Weapon.FireRangedAttack( grenadeWeapon, rangedAttack, aimTarget, target );
		
		PrefabSpawner.Destroy( grenadeInstance );
		
	}
	
	public override Texture2D GetIcon ()
	{
		return null;
	}
}
