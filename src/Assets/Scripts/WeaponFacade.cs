/*
 * Owns the game's weapon pool: on initialise it copies the loaded weapon definitions, moves
 * categories that are switched off into a separate unused list, keeps novelty weapons apart, and
 * binds per-weapon ownership flags to persisted player data. Lookups, name lists, counts and
 * random picks read the pool, with lookups falling back to the novelty list. The pool is kept
 * sorted by weapon number, and several queries return empty or null until initialise has run.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class WeaponFacade : Neuron
{
	/// <summary>
	/// Weapons priced below this are never offered by getNameOfWeaponNotOwned.
	/// </summary>
	public const int MEDIUM_WEAPON_MIN_VALUE = 80;
	/// <summary>
	/// Boundary between medium and high picks in getNameOfWeaponNotOwned; a price of exactly this
	/// value qualifies for both.
	/// </summary>
	public const int HIGH_WEAPON_MIN_VALUE = 190;
	/// <summary>
	/// Format for numbered weapon names; GetWeapon(int) pads the number to two digits.
	/// </summary>
	public const string WEAPON_NAME = "Weapon_{0}";

	private List<WeaponDefinition> wepDefs;
	/// <summary>
	/// Definitions from disabled categories, kept so addCategoryToPool can restore them.
	/// </summary>
	private List<WeaponDefinition> wepDefsNotUsed;
	private List<WeaponDefinition> noveltyWepDefs;
	/// <summary>
	/// Per-weapon owned flags stored under persistantData/purchases/weaponsOwned.
	/// </summary>
	private CategoryHandler weaponsOwned;
	
	public WeaponFacade( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{
        Facades<WeaponFacade>.Register(this);
    }
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
        base.onMessage(messageItem, resultItem);

        string messageName = messageItem.getName();
        switch (messageName)
        {
            case INITIALISE_STRING:
                intialise();
                break;
            default:
                break;
        }
	}
	
	private void intialise()
	{
		wepDefs = new List<WeaponDefinition>(ResourceLoader.Instance.weaponDefinitions);
		wepDefsNotUsed = new List<WeaponDefinition>();
		
		//remove pack one weapons if they havent unlocked them yet
		if (!GameFacade.DO_ENABLE_PACK_ONE_WEAPONS) { 
			removeCategoryFromPool( Weapon.WEAPON_CATEGORY_STRINGS[2] );
		}
		//remove sports weapons if they havent unlocked them yet
		if (!GameFacade.DO_ENABLE_SPORTS_PACK_WEAPONS) { 
			removeCategoryFromPool( Weapon.WEAPON_CATEGORY_STRINGS[4] );
		}
		//remove season two pack weapons if they havent unlocked them yet or if feature isnt on
		if (GameFacade.DO_ENABLE_SEASON_TWO_WEAPONS)
        {
            // With the feature on, the category is also unlocked in the player's data.
            Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[1]);
        }
        else
        {
            removeCategoryFromPool(Weapon.WEAPON_CATEGORY_STRINGS[1]);
        }
        //remove season pack two weapons if they havent unlocked them yet
        if (!GameFacade.DO_ENABLE_PACK_TWO_WEAPONS) { 
			removeCategoryFromPool( Weapon.WEAPON_CATEGORY_STRINGS[3] );
		}
		
		noveltyWepDefs = new List<WeaponDefinition>(ResourceLoader.Instance.noveltyWeaponDefinitions);
		
		// Built after the category filtering, so flags cover only weapons left in the pool, ally
		// weapons excluded.
		weaponsOwned = new CategoryHandler( Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/purchases/weaponsOwned" ) as StatNeuron, getWeaponNames( false ) );
	}
	
	private void addCategoryToPool( string weaponCategory )
	{
		// Backwards loop so RemoveAt does not skip entries; the pool is re-sorted because moved
		// weapons are appended at the end.
		for (int i = wepDefsNotUsed.Count - 1; i >= 0; i--)
		{
			if (wepDefsNotUsed[i].weaponCategoryName != weaponCategory)
			{
				continue;
			}
			
			wepDefs.Add( wepDefsNotUsed[i] );
			wepDefsNotUsed.RemoveAt( i );
		}
		
		wepDefs.Sort( sortWeapons );
	}
	
	private void removeCategoryFromPool( string weaponCategory )
	{
		for (int i = wepDefs.Count - 1; i >= 0; i--)
		{
			if (wepDefs[i].weaponCategoryName != weaponCategory)
			{
				continue;
			}
			
			wepDefsNotUsed.Add( wepDefs[i] );
			wepDefs.RemoveAt( i );
		}
		
		wepDefs.Sort( sortWeapons );
	}
	
	public WeaponDefinition GetWeapon( int id )
	{
		// E.g. 7 becomes "Weapon_07"; 123 keeps all three digits, "Weapon_123".
		return GetWeapon( String.Format( WEAPON_NAME, id.ToString("D2") ));
	}
	
	public WeaponDefinition GetWeapon( string name )
	{
		if (wepDefs == null)
		{
			return null;
		}
		
		// Pool first, then novelty weapons; weapons in disabled categories are not found.
		foreach (WeaponDefinition wepDef in wepDefs)
		{
			if (wepDef.weaponName == name)
			{
				return wepDef;
			}
		}
		
		foreach (WeaponDefinition noveltyWepDef in noveltyWepDefs)
		{
			if (noveltyWepDef.weaponName == name)
			{
				return noveltyWepDef;
			}
		}
		
		if (Debug.isDebugBuild)
		{
			Debug.LogError( "Tried to access nonexistent weapon \"" + name + "\"" );
		}
		
		return null;
	}
	
	public WeaponDefinition[] GetList( string[] weaponNames )
	{
		// The result has one slot per name, null where the lookup fails.
		WeaponDefinition[] list = new WeaponDefinition[weaponNames.Length];
		for (int i = 0; i < weaponNames.Length; i++)
		{
			list[i] = GetWeapon( weaponNames[i] );
		}
		
		return list;
	}
	
	public string[] getWeaponNames( bool doLimitByAvalibleCategories )
	{
        List<string> nameList = new List<string>();
        List<string> avalibleCategories = null;

        if (doLimitByAvalibleCategories)
        {
            // Only categories the player has unlocked, as reported by getWeaponCategories(true).
            avalibleCategories = new List<string>(Facades<PlayerDataFacade>.Instance.getWeaponCategories(true));
        }

		if (wepDefs == null)
		{
			return nameList.ToArray();
		}

        
		foreach (WeaponDefinition wepDef in wepDefs)
		{
			string category = wepDef.weaponCategoryName;
			// Ally weapons never appear in the name list.
			if (category == Weapon.WEAPON_CATEGORY_STRINGS[(int)WeaponCategory.ALLY_WEAPONS])
			{
				continue;
			}

            if (doLimitByAvalibleCategories && !avalibleCategories.Contains(category))
			{
				continue;
			}
			
			nameList.Add( wepDef.weaponName );
		}
		
		return nameList.ToArray();
	}
	
	public string getNameOfWeaponNotOwned( bool doGetHighPoweredWeapon )
	{
		List<WeaponDefinition> avalibleWeapons = new List<WeaponDefinition>( GetList( getWeaponNames( false ) ) );
		for (int i = avalibleWeapons.Count - 1; i >= 0; i--)
		{
			// A weapon survives only if it is not marked available, costs at least 80 and falls in
			// the band: high picks need 190 or more, others at most 190. E.g. prices 50, 100, 190
			// and 250 leave 100 and 190 for medium, 190 and 250 for high.
			if (avalibleWeapons[i].IsAvailible ||
				avalibleWeapons[i].currencyValue < MEDIUM_WEAPON_MIN_VALUE ||
				(doGetHighPoweredWeapon && avalibleWeapons[i].currencyValue < HIGH_WEAPON_MIN_VALUE) ||
				(doGetHighPoweredWeapon == false && avalibleWeapons[i].currencyValue > HIGH_WEAPON_MIN_VALUE))
			{
				avalibleWeapons.RemoveAt( i );
			}
		}
		
		if (avalibleWeapons.Count == 0)
		{
			return string.Empty;
		}
		
		return avalibleWeapons[UnityEngine.Random.Range( 0, avalibleWeapons.Count )].weaponName;
	}
	
	public string getNameOfRandomNoveltyWeapon()
	{
		return noveltyWepDefs[UnityEngine.Random.Range( 0, noveltyWepDefs.Count )].weaponName;
	}
	
	public bool checkAvalibilityFor( string weaponName )
	{
		return weaponsOwned.getBoolForCategory( weaponName );
	}
	
	public void setAvalibilityFor( string weaponName, bool isAvalible )
	{
		weaponsOwned.setBoolForCategory( weaponName, isAvalible );
	}
	
	public int getNumWeaponsOwned()
	{
		int numOwned = 0;
		// Counts across the whole pool, ally weapons included, unlike numWeapons.
		foreach (WeaponDefinition wep in wepDefs)
		{
			if (wep.IsAvailible)
			{
				numOwned++;
			}
		}
		
		return numOwned;
	}
	
	public int numWeapons
	{
		get
		{
			if (wepDefs == null)
			{
				return 0;
			}
			
			// Excludes ally weapons, via getWeaponNames.
			return (getWeaponNames( false )).Length;
		}
	}
	
	public int getNumWeaponsInCategory( string category )
	{
		int numWeaponsInCetegory = 0;
		if (wepDefs == null)
		{
			return numWeaponsInCetegory;
		}
		
		foreach (WeaponDefinition wep in wepDefs)
		{
			if (wep.weaponCategoryName == category)
			{
				numWeaponsInCetegory++;
			}
		}
		
		return numWeaponsInCetegory;
	}
	
	public void clearPrefabs()
	{
		foreach (WeaponDefinition wep in wepDefs)
		{
			wep.clearPrefabs( false );
		}
	}

	/// <summary>
	/// Ascending by number; List.Sort is not stable, so weapons with equal numbers may swap places.
	/// </summary>
	private static int sortWeapons( WeaponDefinition x, WeaponDefinition y )
	{
		if (x.number < y.number)
		{
			return -1;
		}
		
		if (x.number > y.number)
		{
			return 1;
		}
		
		return 0;
	}
}
