/*
 * Lays out shield icons for the player's resistances, centred in a background bar. The constructor
 * collects child objects shieldIcon01, shieldIcon02 and so on until the first missing number.
 * displayArmourResistances positions and shows one icon per special effect and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmourResistanceDisplayManager
{
	private const float ICON_GAP = 0f;

	private List<ArmourResistanceShieldIcon> shieldIcons;

	private GUIObject iconGUIObject;
	private GUIObject armourShieldDisplayBackgroundGUIObject;

	private bool isVisible;

	public ArmourResistanceDisplayManager(GUIEd_Object armourShieldDisplayBackgroundObj)
	{
		armourShieldDisplayBackgroundGUIObject = armourShieldDisplayBackgroundObj._object;

		shieldIcons = new List<ArmourResistanceShieldIcon>();

		GUIEd_Object shieldObj = null;
		int shieldIndex = 0;

		// Collect the shield icons
		do
		{
			// On the first pass shieldObj is still null, so collection starts at shieldIcon01. A
			// gap in the numbering ends it.
			if (shieldObj != null)
			{
				shieldIcons.Add(new ArmourResistanceShieldIcon(shieldObj));

				// The first icon's width is used as the width of every icon.
				if (iconGUIObject == null)
					iconGUIObject = shieldObj._object;
			}

			shieldIndex++;

			shieldObj = armourShieldDisplayBackgroundObj.GetGUIObject("shieldIcon" + shieldIndex.ToString("D2"));

		} while (shieldObj != null);
	}


	// Read out the special list from the player system and display them out on screen
	public void displayArmourResistances(SpecialEffect[] specialList)
	{
		List<SpecialEffect> validSpecials = new List<SpecialEffect>();
		validSpecials.AddRange(specialList);

		float iconWidth = iconGUIObject.screenBounds.width;
		float barWidth = armourShieldDisplayBackgroundGUIObject.screenBounds.width;

		float iconGap = ICON_GAP * (Screen.width / 640.0f);

		// For example, 3 effects with 40-pixel icons and no gap span 120. On a 200-pixel bar the
		// offset is 40, placing the icons at 40, 80 and 120.
		float totalIconWidth = validSpecials.Count * iconWidth + (validSpecials.Count - 1) * iconGap;

		float centreAlignmentOffset = (barWidth - totalIconWidth) * 0.5f;

		for (int i = 0; i < shieldIcons.Count; ++i)
		{
			// Effects beyond the number of collected icons are not shown.
			if (i < validSpecials.Count)
			{
				float offset = centreAlignmentOffset + i * (iconWidth + iconGap);
				shieldIcons[i].movement.setPosition(new Vector2(offset, 0.0f));
				shieldIcons[i].setSpecialType(validSpecials[i].specialType);
				shieldIcons[i].isVisible = true;
			}
			else
			{
				shieldIcons[i].isVisible = false;
			}
		}
	}

	// Hide the bar.
	public void hide()
	{
		for (int i = 0; i < shieldIcons.Count; ++i)
		{
			shieldIcons[i].isVisible = false;
		}
	}
}
