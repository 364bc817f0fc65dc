/*
 * Pickup that stores its prefab name as the player's item on contact. Using that item later
 * applies a clone of its SpecialEffect to the user and, unless the effect is auto-targeting, to
 * each active ally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEffectPickup : MonoBehaviour
{
    public SpecialEffect specialEffect;
    [NonSerialized]
    public string itemName = string.Empty;

    void Start()
    {
        // Unity names instantiated copies "<prefab>(Clone)"; removing the suffix gives the name
        // PickupManager.useStoredItem compares. The name must contain "(Clone)": otherwise IndexOf
        // returns -1 and Remove throws.
        int charIndex = name.IndexOf("(Clone)");
        itemName = name.Remove(charIndex);
    }

    void OnTriggerEnter(Collider other)
	{
		// There is no Actor check here, so any trigger collider collects it.
		PickupManager.Instance.setItemStored(itemName);

		if(Facades<GameFacade>.Instance != null)
		{
			Facades<GameFacade>.Instance.pickupCollected();;
		}

		if(Facades<PlayerDataFacade>.Instance != null)
		{
			Facades<PlayerDataFacade>.Instance.changeCurrency(3);
		}
                
		PickupManager.Instance.placePickup();
			
        if(GUISounds.Instance != null)
			GUISounds.Instance.PlaySound("hud_pick_up");
		
		PrefabSpawner.Destroy(gameObject);
		if(Facades<GameFacade>.Instance != null)
		{
			Facades<GameFacade>.Instance.displayItemNotification(itemName);
		}
	}

    public void useItem(GameObject user)
    {
		Actor actor = user.GetComponent<Actor>();
        if (actor == null)
        {
            return;
        }
		// Each recipient gets the result of its own clone() call.
		actor.gainSpecialEffect(specialEffect.clone());

        if (specialEffect.specialType == ESpecialType.AUTO_TARGETING)
            return;

        List<AllyDefinition> allies = AllyManager.Instance.getAllAllies();

        foreach(var allyDef in allies)
        {
            var allyInstance = allyDef.getCurrentInstance();
            if (allyInstance != null && allyInstance.active)
            {
                var allyActor = allyInstance.GetComponent<Actor>();
                if (allyActor != null)
                {
                    allyActor.gainSpecialEffect(specialEffect.clone());
                }
            }
        }
    }

}
