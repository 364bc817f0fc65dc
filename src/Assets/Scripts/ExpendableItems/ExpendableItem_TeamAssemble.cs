/*
 * Calls allies until four are out: it counts the spawned ones, drops them from the list, and
 * spawns random picks from the rest.
 */
using UnityEngine;
using DeepThought;
using System.Collections.Generic;

public class ExpendableItem_TeamAssemble : ExpenadableItem
{
	public ExpendableItem_TeamAssemble() : base()
	{
	}
	
	public override string GetName()
	{
		return "TeamAssemble";
	}
	
	public override void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
	}
	
	public override void UseItem( Actor playerActor, Transform aimTarget )
	{
        int numMinutemen = 0;
        List<AllyDefinition> minutemen = AllyManager.Instance.getAllAllies();
        // Walking backwards keeps RemoveAt from skipping the next entry.
        for (int i = minutemen.Count - 1; i >= 0; i--)
        {
            if (minutemen[i].IsSpawned)
            {
                numMinutemen++;
                minutemen.RemoveAt(i);
            }
        }

        if (numMinutemen >= 4)
        {
            return;
        }

        // E.g. one ally out and five waiting gives min(3, 5) = 3 spawns; removing each pick
        // prevents spawning the same ally twice.
        int numToSpawn = Mathf.Min(4 - numMinutemen, minutemen.Count);
        for (int i = 0; i < numToSpawn; i++)
		{
            AllyDefinition def = minutemen[Random.Range(0, minutemen.Count)];
            AllyManager.Instance.Spawn(def.allyName);
            minutemen.Remove(def);
		}
	}
	
	public override Texture2D GetIcon ()
	{
		return null;
	}
}
