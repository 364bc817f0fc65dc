/*
 * One shield slot that shows one of five resistance symbols. The isVisible setter shows or hides
 * the shield and enables only the child icon matching the stored special type. setSpecialType
 * reapplies the setter while visible, so the symbol swaps in place; a type set while hidden takes
 * effect at the next show.
 */
using UnityEngine;

public class ArmourResistanceShieldIcon
{
	public GUIObjectMover movement;

	private ESpecialType specialTypeToDisplay;

	private GUIEd_Object acidIconVisibilityObj;
	private GUIEd_Object fireIconVisibilityObj;
	private GUIEd_Object virusIconVisibilityObj;
	private GUIEd_Object freezeIconVisibilityObj;
	private GUIEd_Object knockbackIconVisibilityObj;

	private GUIEd_Object shieldVisibilityObj;

	public ArmourResistanceShieldIcon(GUIEd_Object shieldObj)
	{
		// Public so ArmourResistanceDisplayManager can position the slot.
		movement = new GUIObjectMover(shieldObj);

		shieldVisibilityObj = shieldObj;

		acidIconVisibilityObj = shieldObj.GetGUIObject("acidIcon");
		fireIconVisibilityObj = shieldObj.GetGUIObject("fireIcon");
		virusIconVisibilityObj = shieldObj.GetGUIObject("virusIcon");
		freezeIconVisibilityObj = shieldObj.GetGUIObject("freezeIcon");
		knockbackIconVisibilityObj = shieldObj.GetGUIObject("knockbackIcon");
	}

	public bool isVisible
	{
		get
		{
			return shieldVisibilityObj.isVisible;
		}
		set
		{
			shieldVisibilityObj.isVisible = value;
			
			//  Update the icons so that only the one matching the special type is shown
			acidIconVisibilityObj.isVisible = value && specialTypeToDisplay == ESpecialType.ACID;
			fireIconVisibilityObj.isVisible = value && specialTypeToDisplay == ESpecialType.FIRE;
			virusIconVisibilityObj.isVisible = value && specialTypeToDisplay == ESpecialType.VIRUS;
			freezeIconVisibilityObj.isVisible = value && specialTypeToDisplay == ESpecialType.FREEZE;
			knockbackIconVisibilityObj.isVisible = value && specialTypeToDisplay == ESpecialType.KNOCK_BACK;
		}
	}

	public void setSpecialType(ESpecialType specialType)
	{
		specialTypeToDisplay = specialType;
		
		if (isVisible)
		{
			isVisible = true;
		}
	}
}
