/*
 * Level chooser that cycles a level number through 1 to numLevels with left and right presses,
 * showing the level's localised name and a lock icon. Play does nothing on a locked level.
 * Otherwise it sets up a non-preview game at wave 1, queues the level's scene for the building
 * screen and moves on to sidekick selection.
 */
using UnityEngine;

public class ScreenManagerIntroMenu : ScreenManagerBase {
	
	private GUIEd_Object levelLabel;
	private GUIEd_Object lockedIcon;
	
	private int currentLevelNumber = 1;
	
	//-------------------------------------------------------------------------
	protected override void initialise()
	{
		levelLabel = _screen.GetGUIObject( "LevelLabel" );
		lockedIcon = _screen.GetGUIObject( "LockedIcon" );
		
		base.initialise();
	}
	
	//-------------------------------------------------------------------------
	protected override void onShow()
	{
		string levelName = Facades<LevelSettingsFacade>.Instance.getLevelName( currentLevelNumber );
		levelLabel.textid = Facades<LocalisationFacade>.Instance.GetString( "Level/" + levelName );
		lockedIcon.isActive = isLevelLocked( levelName );
	}
	
	//-------------------------------------------------------------------------
	private bool isLevelLocked( string levelName )
	{
		string levelCategory = Facades<LevelSettingsFacade>.Instance.getLevelSettings( levelName ).levelCategory;
		// A level is locked when the progress check says so, or when its category is missing from
		// the player's categories, where IndexOf returns -1.
		return Facades<LevelSettingsFacade>.Instance.getIsLevelLocked( levelName, Facades<PlayerDataFacade>.Instance.getGameProgressDecimal() )
			|| System.Array.IndexOf( Facades<PlayerDataFacade>.Instance.getLevelCategories( true ), levelCategory ) < 0;
	}
	
	//-------------------------------------------------------------------------
	private void onLeftPressed()
	{
		// Wraps from 1 to the last level, so with 4 levels, 1 goes to 4.
		currentLevelNumber = currentLevelNumber > 1 ? currentLevelNumber - 1 : Facades<LevelSettingsFacade>.Instance.numLevels;
		onShow();
	}
	
	//-------------------------------------------------------------------------
	private void onRightPressed()
	{
		// Modulo then +1 wraps the top level back to 1: with 4 levels, 4 gives 4 % 4 + 1 = 1, and
		// 2 gives 3.
		currentLevelNumber = currentLevelNumber % Facades<LevelSettingsFacade>.Instance.numLevels + 1;
		onShow();
	}
	
	//-------------------------------------------------------------------------
	private void onPlayPressed()
	{
		string levelName = Facades<LevelSettingsFacade>.Instance.getLevelName( currentLevelNumber );
		if( isLevelLocked( levelName ) ) {
			return;
		}
		
		Facades<GameFacade>.Instance.isLevelPreview = false;
		Facades<GameFacade>.Instance.setLevelName( levelName );
		Facades<GameFacade>.Instance.setWaveNumber( 1 );
		ScreenManagerBuildingScreen.setForLevelLoad( Facades<LevelSettingsFacade>.Instance.getLevelSettings( levelName ).sceneId );
		Facades<FlowFacade>.Instance.FollowLink( "SidekickSelect" );
	}
}
