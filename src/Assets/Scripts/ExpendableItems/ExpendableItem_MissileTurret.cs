/*
 * Deploys a missile turret: Init loads the "TurretMissile" prefab from Resources, and each use
 * spawns it two units in front of the player, with the player's rotation, and initialises its
 * Actor.
 */
using UnityEngine;
using DeepThought;

public class ExpendableItem_MissileTurret : ExpenadableItem
{
	private GameObject turretPrefab;

	public ExpendableItem_MissileTurret() : base()
	{
	}
	
	public override string GetName()
	{
		return "TurretMissile";
	}
	
	public override void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
		turretPrefab = Resources.Load( this.GetName() ) as GameObject;
	}
	
	public override void UseItem(Actor playerActor, Transform aimTarget)
	{		
		// Placement uses the player's root transform, not its core transform.
		GameObject turretInstance = PrefabSpawner.Spawn( turretPrefab, playerActor.transform.position + (playerActor.transform.forward*2.0f), playerActor.transform.rotation );
		Actor turretActor = turretInstance.GetComponent<Actor>();
		turretActor.init();
	}
	public override Texture2D GetIcon ()
	{
		return null;
	}
}
