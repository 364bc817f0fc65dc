/*
 * Builds the registry of consumable items, keyed by each item's name, and backs every item's owned
 * count with a child property created on this neuron. Use and gain requests look items up by that
 * key and log a warning in debug builds when the key is unknown. The facade registers itself so
 * other code can reach it through Facades.
 */
using System.Collections.Generic;
using DeepThought;

public class ExpendableItemFacade : Neuron
{
	/// <summary>
	/// gainItem stops at this cap, so an item can be held at most once at a time.
	/// </summary>
	public const int MAX_QUANTITY = 1;
	
	private Dictionary<string, ExpenadableItem> items;
	
	public ExpendableItemFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		AddItem( new ExpendableItem_Grenade() );
		AddItem( new ExpendableItem_Turret() );
		AddItem( new ExpendableItem_FireTurret() );
		AddItem( new ExpendableItem_MissileTurret() );
		AddItem(new ExpendableItem_TeamAssemble());

		Facades<ExpendableItemFacade>.Register( this );
	}
	
	public void addBounusExpendableItems()
	{
		// The Strike item registers under this same name, so a second call returns here rather
		// than adding the bonus items twice, which Dictionary.Add would reject with an exception.
		if ( tryGetNeuron("Strike") != null )
		{
			return;
		}

		AddItem(new ExpendableItem_Strike());
		AddItem(new ExpendableItem_RandomTurret());		
	}

	private void AddItem(ExpenadableItem item)
	{
		// The item's name doubles as the property name, with "0" as the default count.
		Neuron numberOwnedNeuron = this.VerifyProperty( item.GetName(), "0" );
		item.Init(numberOwnedNeuron );
		
		if (items == null)
		{
			items = new Dictionary<string, ExpenadableItem>();
		}
		items.Add( item.GetName(), item );
	}

	public void ClearAllItems()
	{
		foreach (ExpenadableItem item in items.Values)
		{
			item.numberOwned = 0;
		}
	}

	public void UseItem( string itemKey, Actor playerActor, UnityEngine.Transform aimTarget )
	{
		if (!items.ContainsKey( itemKey ))
		{
			if (UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("ExpendableItemFacade: Unable to find item ["+itemKey+"]");
			}
			return;
		}
			
		items[itemKey].UseItem( playerActor, aimTarget );
	}
	
	public void gainItem( string itemKey )
	{
		if (!items.ContainsKey( itemKey ))
		{
			if (UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("ExpendableItemFacade: Unable to find item ["+itemKey+"]");
			}
			return;
		}

        if ( items[itemKey].numberOwned < MAX_QUANTITY )
		{
			items[itemKey].numberOwned++;
		}
		
	}
	
	public List<ExpenadableItem> getItems()
	{
		if (GameFacade.IS_LOW_MEMORY_MODE)
			return new List<ExpenadableItem>();

		// In low memory mode the list comes back empty, so callers see no items at all.
		return new List<ExpenadableItem>( items.Values );
	}
}
