/*
 * Walks the menu flow starting from the intro menu. It steps between locked and unlocked levels,
 * goes through sidekick select and the building screen into a level, shows the coming-soon pop-up
 * in demo mode, and reaches an upgrade page through the building screen. Boot steps once at the
 * intro menu so the menu is laid out, and Text reads a widget's text by dock and path.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	// The menu screens of the host's first scene (host/Program.cs BuildMenuScreens), over the profile's content.
	private static void Boot()
	{
		BuildingScene.Content();
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = false;

		Host.BuildMenuScreens();
		Brain.Load();
		ScreenScene.Load("MenuScreens");
		ScreenScene.At("IntroMenu");
		Engine.Step();
	}

	private static string Text(string dockName, string path)
	{
		return ScreenScene.Object(dockName, path).getText("textid");
	}

	[Fact]
	public void IntroMenuRefusesALockedLevelAndLeadsAnUnlockedOneThroughTheSidekickAndBuildingScreensIntoTheLevel()
	{
		Boot();
		// Two presses at one point step forward through the levels and two at another step back.
		// Pressing the third point on a locked level leaves the intro menu open.
		ScreenScene.Press(790f, 330f);
		Assert.Equal("Stadium", Text("IntroMenu", "LevelLabel"));
		Assert.True(ScreenScene.Object("IntroMenu", "LockedIcon").active);
		ScreenScene.Press(500f, 630f);
		Assert.True(ScreenScene.Dock("IntroMenu").active);
		ScreenScene.Press(790f, 330f);
		Assert.Equal("Shopping Mall", Text("IntroMenu", "LevelLabel"));
		Assert.True(ScreenScene.Object("IntroMenu", "LockedIcon").active);
		ScreenScene.Press(500f, 630f);
		Assert.True(ScreenScene.Dock("IntroMenu").active);

		ScreenScene.Press(230f, 330f);
		ScreenScene.Press(230f, 330f);
		Assert.Equal("City", Text("IntroMenu", "LevelLabel"));
		Assert.False(ScreenScene.Object("IntroMenu", "LockedIcon").active);
		// City is unlocked, so the same press opens sidekick select with the invite incentive
		// showing.
		ScreenScene.Press(500f, 630f);
		Assert.True(ScreenScene.Dock("SidekickSelect").active);
		Assert.True(ScreenScene.Object("IncentivePopUp", "Incentives/SidekickSelectInviteButton").active);
		Engine.Run(0.3f);
		// The continue press on the building screen shows the disabled label while the level loads
		// over the next 2 seconds.
		ScreenScene.Press(900f, 700f);
		Assert.Equal("Continue", Text("BuildingScreen", "ContinueButtonDisabled/Label"));
		Engine.Run(2f);

		Assert.Equal("Level_City", Application.loadedLevelName);
		Assert.Equal("City", Facades<GameFacade>.Instance.getCurrentLevelName());
		Assert.True(ScreenScene.Dock("HUD").active);
		// Console output is captured around one Step to catch the achievement log. It is restored
		// before the assertion, so Console.Out is back even when the assertion fails.
		System.IO.TextWriter output = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		// A value of 4 teammates tried completes TeamPlayer.
		Facades<StatisticsFacade>.Instance.modifyStat("Global", "teammatesTried", 4f);
		Engine.Step();
		System.Console.SetOut(output);
		Assert.Contains("Achievement TeamPlayer Completed", log.ToString());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SidekickComingSoonPopUpClosesBackToTheSidekickScreenWhichRefreshes()
	{
		Boot();
		Facades<FlowFacade>.Instance.FollowLink("SidekickSelect");
		Engine.Run(0.3f);
		// In demo mode the press shows "Coming soon!" instead of going on, and the flag is cleared
		// right after the pop-up closes.
		GameFacade.IS_DEMO_MODE = true;
		ScreenScene.Press(770f, 630f);
		Assert.Equal("Coming soon!", Text("QuestionPopUp", "QuestionLabel"));
		ScreenScene.Press(500f, 430f);
		GameFacade.IS_DEMO_MODE = false;

		Assert.False(ScreenScene.Dock("QuestionPopUp").active);
		Assert.True(ScreenScene.Dock("SidekickSelect").active);
		Assert.False(ScreenScene.Object("SidekickSelect", "inviteLockedButton").active);
		Assert.Equal("[2/2]", Text("SidekickSelect", "wingmanCount"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpgradePageShowsThePageAskedForAfterTheContinueTapAndItsButtonGoesBackToTheMenu()
	{
		Boot();
		// The Loading scene is redefined to add the upgrade screen, and the page is picked before
		// the building screen loads it.
		Application.RegisterScene("Loading", () => ScreenScene.Add<ScreenManagerUpgradeScreen>("UpgradeScreen"));
		ScreenScene.At("LeadAway");
		ScreenManagerUpgradeScreen.SetCurrentPage("LevelPackOne");
		ScreenManagerBuildingScreen.setForMenuLoad("Upgrade");
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
		Engine.Run(1f);
		ScreenScene.Press(500f, 700f);

		Assert.True(ScreenScene.Dock("UpgradeScreen").active);
		Assert.Equal("Level Pack One", Text("UpgradeScreen", "titleBar/TitleLabel"));
		ScreenScene.Press(500f, 700f);
		Assert.True(ScreenScene.Dock("IntroMenu").active);
		Assert.Empty(Engine.Errors);
	}
}
