/*
 * Keeps the registry of armour definitions and the player's ownership of each armour, registered
 * as the ArmourFacade singleton when constructed. The initialise message loads definitions once,
 * moves disabled categories out of the active list, and sorts what remains. It then ties ownership
 * flags to persisted purchase data and marks default armours as owned. Lookups, counts and random
 * unowned picks all work on the active list only.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class ArmourFacade : Neuron
{
    /// <summary>
    /// CurrencyValue thresholds used by getNameOfArmourNotOwned to pick mid-priced and high-priced
    /// armours.
    /// </summary>
    public const int MEDIUM_ARMOUR_MIN_VALUE = 80;
    public const int HIGH_ARMOUR_MIN_VALUE = 190;
    public const string ARMOUR_NAME = "Armour_{0}";

    /// <summary>
    /// The active pool that lookups and counts see. Definitions from disabled categories sit in
    /// armDefsNotUsed until they are added back.
    /// </summary>
    private List<ArmourDefinition> armDefs = new List<ArmourDefinition>();
    private List<ArmourDefinition> armDefsNotUsed = new List<ArmourDefinition>();
    private MonoBehaviour monoToUseForCoroutine;
    private bool hasRetreivedAllArmours;
    private CategoryHandler armoursOwned;

    public ArmourFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        Facades<ArmourFacade>.Register(this);
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        string message = messageItem.getName();

        switch (message)
        {
            case INITIALISE_STRING:
                intialise();
                break;
        }
    }

    /// <summary>
    /// The definitions must be loaded before the handler is built, because the handler is given
    /// every active armour name. Default ownership is applied after that, since IsOwned's setter
    /// writes through the handler.
    /// </summary>
    private void intialise()
    {
        getAllArmours();
        armoursOwned = new CategoryHandler(Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/armoursOwned") as StatNeuron,
                                            getArmourNames(false));

        for (int i = armDefs.Count - 1; i >= 0; i--)
        {
            if (armDefs[i].startingAvalibility == StartingAvalibilty.OWNED_BY_DEFAULT)
            {
                armDefs[i].IsOwned = true;
            }
        }
    }

    /// <summary>
    /// Unknown names log a warning only in debug builds and return null. Names from removed
    /// categories are not found either.
    /// </summary>
    public ArmourDefinition GetArmour(string name)
    {
        if (!hasRetreivedAllArmours)
        {
            getAllArmours();
        }

        foreach (ArmourDefinition armour in armDefs)
        {
            if (armour.armourName == name)
            {
                return armour;
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("ArmourFacade: Armour [" + name + "] cannot be found.");
        }
        return null;
    }

    /// <summary>
    /// Unknown names come back as null entries, so the array always has the same length as the
    /// input.
    /// </summary>
    private ArmourDefinition[] GetList(string[] list)
    {
        List<ArmourDefinition> outList = new List<ArmourDefinition>();

        foreach (string listItem in list)
        {
            outList.Add(GetArmour(listItem));
        }

        return outList.ToArray();
    }

    public string[] getArmourNames(bool doLimitByAvalibleCategories)
    {
        List<string> armourNames = new List<string>();

        List<string> listOfArmourCategories = null;
        if (doLimitByAvalibleCategories)
        {
            // Passing true keeps only armours whose category appears in the player's available
            // categories.
            listOfArmourCategories = new List<string> (Facades<PlayerDataFacade>.Instance.getArmourCategories(true));
        }

        foreach(ArmourDefinition def in armDefs)
        {
            string armourCategory = def.armourCategory;

            if (!doLimitByAvalibleCategories || listOfArmourCategories.Contains(armourCategory))
            {
                armourNames.Add(def.armourName);
            }
        }

        return armourNames.ToArray();
    }

    /// <summary>
    /// Runs only once. Later calls return immediately, even if the resource list has changed.
    /// </summary>
    public void getAllArmours()
    {
        if (hasRetreivedAllArmours)
        {
            return;
        }

        this.armDefs.AddRange(ResourceLoader.Instance.armourDefinitions);

        // Season-two armour is either unlocked for the player or removed from the active pool.
        // Packs one and two are removed when their flags are off.
        if (GameFacade.DO_ENABLE_SEASON_TWO_ARMOURS)
        {
            Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[1]);
        }
        else
        {
            removeCategoryFromPool(Armour.ARMOUR_CATEGORY_STRINGS[1]);
        }

        if (!GameFacade.DO_ENABLE_PACK_TWO_ARMOURS)
        {
            removeCategoryFromPool(Armour.ARMOUR_CATEGORY_STRINGS[3]);
        }

        if (!GameFacade.DO_ENABLE_PACK_ONE_ARMOURS)
        {
            removeCategoryFromPool(Armour.ARMOUR_CATEGORY_STRINGS[2]);
        }

        armDefs.Sort(sortArmours);
        hasRetreivedAllArmours = true;
    }

    /// <summary>
    /// Moves every parked definition of the category back into the active list and sorts again.
    /// </summary>
    private void addCategoryToPool(string armourCategory)
    {
        for (int i = armDefsNotUsed.Count - 1; i >= 0; i--)
        {
            if (armDefsNotUsed[i].armourCategory != armourCategory)
            {
                continue;
            }

            armDefs.Add(armDefsNotUsed[i]);
            armDefsNotUsed.RemoveAt(i);
        }
        armDefs.Sort(sortArmours);
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
    /// </summary>
    private void removeCategoryFromPool(string armourCategory)
    {
        for (int i = armDefs.Count - 1; i >= 0; i--)
        {
            if (armDefs[i].armourCategory != armourCategory)
            {
                continue;
            }

            armDefsNotUsed.Add(armDefs[i]);
            armDefs.RemoveAt(i);
        }
        armDefs.Sort(sortArmours);
    }

    /// <summary>
    /// Picks a random unowned armour whose value is at least 80. A high-powered pick also needs a
    /// value of at least 190, and a normal pick needs a value of at most 190, so an armour worth
    /// exactly 190 fits both. Returns an empty string when nothing qualifies.
    /// </summary>
    public string getNameOfArmourNotOwned(bool doGetHighPoweredArmour)
    {
        List<ArmourDefinition> definitions = new List<ArmourDefinition>(GetList(getArmourNames(false)));

        for (int i = definitions.Count - 1; i >= 0; i--)
        {
            bool canAquire = true;

            if (doGetHighPoweredArmour && definitions[i].CurrencyValue < HIGH_ARMOUR_MIN_VALUE)
            {
                canAquire = false;
            }
            else if (!doGetHighPoweredArmour && definitions[i].CurrencyValue > HIGH_ARMOUR_MIN_VALUE)
            {
                canAquire = false;
            }
            
            if (definitions[i].IsOwned || 
                definitions[i].CurrencyValue < MEDIUM_ARMOUR_MIN_VALUE ||
                !canAquire)
            {
                definitions.RemoveAt(i);
            }
        }

        if (definitions.Count == 0)
        {
            return string.Empty;
        }

        return definitions [UnityEngine.Random.Range(0, definitions.Count)].armourName;
    }
    
    public bool checkAvalibilityFor(string armourName)
    {
        return armoursOwned.getBoolForCategory(armourName);
    }

    public void setAvalibilityFor(string armourName, bool isAvalible)
    {
        armoursOwned.setBoolForCategory(armourName, isAvalible);
    }

    public int NumArmours
    {
        get
        {
            return armDefs.Count;
        }
    }
    
    /// <summary>
    /// Counts only the active pool, so a category that has been removed gives 0.
    /// </summary>
    public int getNumArmoursInCategory(string category)
    {
        int count = 0;
        
        if (armDefs == null)
        {
            return count;
        }
        
        foreach (ArmourDefinition armour in armDefs)
        {
            if (armour.armourCategory == category)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Drops the cached prefabs of active definitions only and leaves spawner caches untouched.
    /// </summary>
    public void clearPrefabs()
    {
        foreach (ArmourDefinition armour in armDefs)
        {
            armour.clearPrefabs();
        }
    }

    public int getNumArmoursOwned()
    {
        int count = 0;

        foreach (ArmourDefinition armour in armDefs)
        {
            if (armour.IsOwned)
            {
                ++count;
            }
        }
        
        return count;
    }

    /// <summary>
    /// The ordering places null categories last. Then default-owned armour comes first, then ally
    /// armour, then category order in ARMOUR_CATEGORY_STRINGS, and finally armourIndexNumber. Two
    /// categories that are not in the array compare as equal.
    /// </summary>
    private static int sortArmours(ArmourDefinition x, ArmourDefinition y)
    {
        string xCategory = x.armourCategory;
        string yCategory = y.armourCategory;
        
        //armours with a null category go last
        if ((xCategory == null && yCategory != null) || (xCategory != null && yCategory == null))
        {
            return xCategory == null ? 1 : -1;
        }
        else if (xCategory == null && yCategory == null)
        {
            return 0;
        }

        bool xIsFreeAtStart = x.startingAvalibility == StartingAvalibilty.OWNED_BY_DEFAULT;
        bool yIsFreeAtStart = y.startingAvalibility == StartingAvalibilty.OWNED_BY_DEFAULT;
        
        if (xIsFreeAtStart != yIsFreeAtStart)
        {
            if (xIsFreeAtStart)
            {
                return -1;
            }
            return 1;
        }

        bool xIsAllyArmour = AllyDefinition.isArmourAllyArmour(x.armourName);
        bool yIsAllyArmour = AllyDefinition.isArmourAllyArmour(y.armourName);
        
        if (xIsAllyArmour != yIsAllyArmour)
        {
            if (xIsAllyArmour)
            {
                return -1;
            }
            return 1;
        }
        
        bool yIsInThisCategory = false;
        bool xIsInThisCategory = false;

        // The first listed category that matches either armour decides the order. For example,
        // seasonTwoArmour is reached before armourPackOne, so seasonTwoArmour sorts first.
        foreach (string category in Armour.ARMOUR_CATEGORY_STRINGS)
        {
            yIsInThisCategory = yCategory == category;
            xIsInThisCategory = xCategory == category;
            
            //two armours in the same category
            if (yIsInThisCategory && xIsInThisCategory)
            {
                if (x.armourIndexNumber < y.armourIndexNumber)
                {
                    return -1;
                }
                else if (x.armourIndexNumber > y.armourIndexNumber)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (yIsInThisCategory || xIsInThisCategory)
            {
                return xIsInThisCategory ? -1 : 1;
            }
        }
        
        return 0;
    }
}
