/*
 * Calls in an air strike: each use spawns the strike prefab above the player's aim target, checks
 * that it carries both the strike behaviour and a Weapon, and hands control to the behaviour's
 * Deploy; if either is missing, the spawned object is destroyed.
 */
using UnityEngine;
using DeepThought;

public class ExpendableItem_Strike : ExpenadableItem
{
	private GameObject strikePrefab;
	
	public ExpendableItem_Strike() : base()
	{
	}
	
	public override string GetName()
	{
		return "Strike";
	}
	
	public override void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
		strikePrefab = Resources.Load( this.GetName() ) as GameObject;
	}
	
	public override void UseItem(Actor playerActor, Transform aimTarget)
	{
		// The strike starts 20 units up, shifted 5 units back on x and z, e.g. an aim point at
		// (10, 0, 10) spawns it at (5, 20, 5).
		Vector3 spawnOffset = new Vector3( -5.0f, 20.0f, -5.0f );
		GameObject strikeInstance = PrefabSpawner.Spawn( strikePrefab, playerActor.aimTargetTransform.position + spawnOffset, playerActor.aimTargetTransform.rotation );

		ExpendableItem_StrikeMono strike = strikeInstance.GetComponent<ExpendableItem_StrikeMono>();
		if (strike == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("ExpendableItem_Strike: Strike has no strike monobehaviour script. Unable to deploy!");
			}
			PrefabSpawner.Destroy( strikeInstance );
			return;
		}
		
		// The Weapon is required because the strike behaviour reads its ranged attack while
		// firing.
		Weapon strikeWeapon = strikeInstance.GetComponent<Weapon>();
		if (strikeWeapon == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("ExpendableItem_Strike: Strike has no weapon script. Unable to deploy!");
			}
			PrefabSpawner.Destroy( strikeInstance );
			return;
		}
		
		strike.Deploy( playerActor );
	}
	
	public override Texture2D GetIcon ()
	{
		return null;
	}
}
