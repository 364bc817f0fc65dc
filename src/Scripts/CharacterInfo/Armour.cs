/*
 * A component describing one piece of armour: its availability, its category, and the defence and
 * attack modifiers that together give its power level.
 */
using System;
using UnityEngine;

[Serializable]
public class Armour : MonoBehaviour
{
	/// <summary>
	/// These entries are indexed by the integer value of ArmourCategory, so the enum order must
	/// match this array. The facade's sort also uses this order to rank categories.
	/// </summary>
	public static string[] ARMOUR_CATEGORY_STRINGS = {
		"default", "seasonTwoArmour", "armourPackOne", "armourPackTwo", "armourPackThree", "armourPackFour", "armourPackFive", "armourPackSix", "armourPackSeven", "armourPackEight", "armourPackNine", "armourPackTen", "armourPackEleven"
	};
	
	public StartingAvalibilty startingAvalibility;
	public ArmourCategory armourCategory;
	public DefenseProperties defenseProperties;
	public AttackAlteration attackAlterations;
	
	public int currencyValue = 100;
	public int experienceValue = 100;

	public Armour()
	{

	}

	/// <summary>
	/// The power level is the defence score plus the offence score, recalculated on every read.
	/// </summary>
	public float powerLevel
	{
		get
		{
			float value = defenseProperties.getDefenseScore();
			value += attackAlterations.getOffenceScore();

			return value;
		}
	}

	/// <summary>
	/// A category value outside this array's range throws IndexOutOfRangeException.
	/// </summary>
	public string armourCategoryName
	{
		get
		{
			return ARMOUR_CATEGORY_STRINGS[(int)armourCategory];
		}
	}
}
