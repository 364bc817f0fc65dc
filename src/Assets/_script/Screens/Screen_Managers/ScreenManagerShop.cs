/*
 * Shop screen that compares the equipped armour with the one browsed in ArmourViewManager, using
 * labels and arrows for armour, power and speed plus a resistance bar. Button handlers only move
 * the view's selection. updateScreen polls the view each frame and refreshes the test-fire weapon
 * or the comparison only when the selected name changes. TestFireManager may be absent; when
 * present, it is told whether the shop is being viewed.
 */
using UnityEngine;

public class ScreenManagerShop : ScreenManagerBase {
	
	private ComparisonManager armourComparison;
	private ComparisonManager powerComparison;
	private ComparisonManager speedComparison;
	private ArmourResistanceDisplayManager resistanceDisplay;
	
	private string displayedArmourName;
	private string displayedWeaponName;
	
	//-------------------------------------------------------------------------
	protected override void initialise()
	{
		armourComparison = createComparison( "Armour" );
		powerComparison = createComparison( "Power" );
		speedComparison = createComparison( "Speed" );
		resistanceDisplay = new ArmourResistanceDisplayManager( _screen.GetGUIObject( "resistanceBar" ) );
		
		base.initialise();
	}
	
	//-------------------------------------------------------------------------
	private ComparisonManager createComparison( string statName )
	{
		// Each comparison binds four objects named after the stat, so Armour gives ArmourLabel,
		// ArmourDiffLabel, ArmourUpArrow and ArmourDownArrow.
		return new ComparisonManager( _screen.GetGUIObject( statName + "Label" ), _screen.GetGUIObject( statName + "DiffLabel" ),
			_screen.GetGUIObject( statName + "UpArrow" ), _screen.GetGUIObject( statName + "DownArrow" ) );
	}
	
	//-------------------------------------------------------------------------
	protected override void onShow()
	{
		// Clearing the cached name makes the next update rebuild the comparison, even if the same
		// armour is still selected.
		displayedArmourName = null;
		ArmourViewManager.Instance.refreshArmours();
		if( TestFireManager.Instance != null ) {
			TestFireManager.Instance.IsBeingViewed = true;
		}
	}
	
	//-------------------------------------------------------------------------
	protected override void onHide()
	{
		if( TestFireManager.Instance != null ) {
			TestFireManager.Instance.IsBeingViewed = false;
		}
	}
	
	//-------------------------------------------------------------------------
	protected override void updateScreen()
	{
		// The cached weapon name advances only while a test-fire manager exists, so a manager that
		// appears later still gets refreshed for the current weapon.
		if( ArmourViewManager.Instance.CurrentWeaponName != displayedWeaponName && TestFireManager.Instance != null ) {
			displayedWeaponName = ArmourViewManager.Instance.CurrentWeaponName;
			TestFireManager.Instance.refreshWeapon();
		}
		
		// The early return limits armour lookups and comparison updates to frames where the
		// browsed armour changed.
		if( ArmourViewManager.Instance.CurrentArmourName == displayedArmourName ) {
			return;
		}
		displayedArmourName = ArmourViewManager.Instance.CurrentArmourName;
		
		ArmourDefinition equippedArmour = Facades<ArmourFacade>.Instance.GetArmour( Facades<PlayerDataFacade>.Instance.currentArmour );
		ArmourDefinition selectedArmour = Facades<ArmourFacade>.Instance.GetArmour( displayedArmourName );
		
		armourComparison.setValues( equippedArmour.armourValue, selectedArmour.armourValue );
		powerComparison.setValues( equippedArmour.powerValue, selectedArmour.powerValue );
		speedComparison.setValues( equippedArmour.speedValue, selectedArmour.speedValue );
		resistanceDisplay.displayArmourResistances( selectedArmour.defenseProperties.specialResistances );
	}
	
	//-------------------------------------------------------------------------
	private void onArmourLeftPressed()
	{
		ArmourViewManager.Instance.moveArmourLeft();
	}
	
	//-------------------------------------------------------------------------
	private void onArmourRightPressed()
	{
		ArmourViewManager.Instance.moveArmourRight();
	}
	
	//-------------------------------------------------------------------------
	private void onWeaponLeftPressed()
	{
		ArmourViewManager.Instance.moveWeaponLeft();
	}
	
	//-------------------------------------------------------------------------
	private void onWeaponRightPressed()
	{
		ArmourViewManager.Instance.moveWeaponRight();
	}
}
