/*
 * Pickup that grants a random expendable item when an Actor touches it. It then has PickupManager
 * place the next pickup and removes itself.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class ItemPickup : MonoBehaviour
{
	public string itemName = string.Empty;
	
	private void OnEnable()
	{
		// Without the item facade, the item is fixed to "TurretGun". With an empty item list,
		// itemName keeps whatever it already held.
		if(Facades<ExpendableItemFacade>.Instance == null)
		{
			itemName = "TurretGun";
			return;
		}
		List<ExpenadableItem> items = Facades<ExpendableItemFacade>.Instance.getItems();
		if(items.Count > 0)
		{
			ExpenadableItem item = items[Random.Range(0, items.Count)];
			itemName = item.GetName();
		}
	}


	private void OnTriggerEnter(Collider other)
	{
		Actor actor = other.gameObject.GetComponent<Actor>();
		if(actor == null)
			return;
		
		if(itemName.Length > 0)
		{
			PickupManager.Instance.setItemStored(itemName);
			if(Facades<GameFacade>.Instance != null)
			{
				Facades<GameFacade>.Instance.displayItemNotification(itemName);
			}
			if(Facades<TrackingFacade>.Instance != null)
			{
				Facades<TrackingFacade>.Instance.LogCustomMetric(itemName);
			}
		}
		
		// The pickup count and 5 currency are granted even when no item name is set.
		if(Facades<GameFacade>.Instance != null)
		{
			Facades<GameFacade>.Instance.pickupCollected();
		}
		
		if(Facades<PlayerDataFacade>.Instance != null)
		{
			Facades<PlayerDataFacade>.Instance.changeCurrency(5);
		}


		if(GUISounds.Instance != null)
			GUISounds.Instance.PlaySound("hud_pick_up");
		
		// Runs before Destroy, so this still-active pickup blocks spawn points within 1 unit of it
		// inside placePickup.
		PickupManager.Instance.placePickup();
		
		
		
		PrefabSpawner.Destroy(gameObject);
	}
}
