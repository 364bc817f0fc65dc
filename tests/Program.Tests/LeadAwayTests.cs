/*
 * Checks the lead-away message screen, which can appear at the end of a game to offer an upgrade.
 * Build starts a profile, sets up a camera rig holding a Camera and a light, registers a Zib
 * prefab that the screen mounts under that rig, adds the lead-away screen manager, loads the
 * GameScreens layout for the City level and moves the flow to Game. gameEnded reports whether a
 * message is due. The tests then open the screen through the LeadAway link or through
 * waveComplete, and press its buttons.
 */
using UnityEngine;
using Xunit;

public class LeadAwayTests
{
	private static void Build()
	{
		ProfileScene.Build();
		GameObject camAndPosition = new GameObject("CamAndPosition");
		new GameObject("Camera").AddComponent<Camera>().transform.parent = camAndPosition.transform;
		new GameObject("Underlight").AddComponent<Light>().transform.parent = camAndPosition.transform;
		ResourceLoader.Instance.camAndPosition = camAndPosition;
		Transform part = new GameObject("Zib").transform;
		Resources.Register("Zib", part.gameObject);
		// Builds the chain Zib/root/middleSpine/head/headTip with each bone 0.5 above its parent,
		// so headTip sits 2 units above Zib in local space.
		foreach (string partName in "root/middleSpine/head/headTip".Split('/'))
		{
			Transform child = new GameObject(partName).transform;
			child.parent = part;
			child.localPosition = Vector3.up * 0.5f;
			part = child;
		}
		ScreenScene.Add<ScreenManagerLeadAwayScreen>("LeadAwayScreen");
		Brain.Load();
		ScreenScene.Load("GameScreens");
		Facades<GameFacade>.Instance.setLevelName("City");
		ScreenScene.At("Game");
	}

	private static string Text(string path)
	{
		return ScreenScene.Object("LeadAwayScreen", path).getText("textid");
	}

	[Fact]
	public void AfterRepeatedLossesAHintIsShownByZibAndRefusingGoesOnToTheEndOfTheWave()
	{
		Build();
		// Demo mode is on only for the loss loop and is reset straight after, because the static
		// flag would otherwise carry into later tests.
		GameFacade.IS_DEMO_MODE = true;
		bool hasMessage = false;
		// Loses up to three times and stops at the first loss that yields a message.
		for (int loss = 0; loss < 3 && !hasMessage; loss++)
			hasMessage = ScreenManagerLeadAwayScreen.gameEnded(false);
		GameFacade.IS_DEMO_MODE = false;
		Assert.True(hasMessage);

		Facades<FlowFacade>.Instance.FollowLink("LeadAway");
		Engine.Step();

		// The hint text can be either of two candidates, so both are accepted.
		Assert.Contains(Text("contentPanel/textPanelBG/instructText"), new string[] { "Keep moving: standing still makes you an easy target.", "Your ally fights beside you. Choose one that suits your armour." });
		Assert.Equal("Upgrade", Text("AcceptButton/Label"));
		Assert.Equal("No thanks", Text("RefuseButton/Label"));
		Assert.Equal("Message", Text("titleBar/TitleLabel"));
		Assert.Equal("zibBG", ScreenScene.Object("LeadAwayScreen", "contentPanel/leadawayImg").getText("image"));
		Transform camera = GameObject.Find("CamAndPosition(Clone)").transform;
		Transform zib = camera.Find("Zib(Clone)");
		// The screen places Zib so that its headTip ends up 0.5 below the camera rig's position.
		Assert.Equal(camera.position + new Vector3(0f, -0.5f, 0f), zib.Find("root/middleSpine/head/headTip").position);
		Assert.Equal(new Rect(136f, 232f, 384f, 384f), camera.GetComponentInChildren<Camera>().pixelRect);

		// This press refuses the offer: the screen closes, the HUD comes back and Zib is
		// deactivated.
		ScreenScene.Press(300f, 620f);
		Assert.False(ScreenScene.Dock("LeadAwayScreen").active);
		Assert.True(ScreenScene.Dock("HUD").active);
		Assert.False(zib.gameObject.activeInHierarchy);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OwningEveryFirstPackStopsTheUpgradeMessages()
	{
		Build();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		player.unlockLevelCategory("levelPackOne");
		// Index 2 of each category list is unlocked along with levelPackOne, and with all three
		// owned, nine wins in a row never produce a message.
		player.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
		player.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]);

		for (int win = 0; win < 9; win++)
			Assert.False(ScreenManagerLeadAwayScreen.gameEnded(true));
	}

	[Fact]
	public void AfterAPreviewWaveAcceptingWithoutTheStoreShowsTheUnableToConnectPopUpAndClosingItReturnsWithThe3DViewOn()
	{
		Build();
		ScreenScene.Add<ScreenManagerFadeIn>("FadeIn");
		ScreenScene.Add<ScreenManagerHUD>("HUD");
		ScreenScene.Add<ScreenManagerQuestionPopUp>("QuestionPopUp");
		Engine.Step();
		// Because isLevelPreview is set, waveComplete opens the lead-away screen with the
		// preview-over text.
		Facades<GameFacade>.Instance.isLevelPreview = true;
		ScreenManagerHUD.Instance.waveComplete();
		Engine.Step();
		Assert.Equal("The preview is over. Upgrade to play on.", Text("contentPanel/textPanelBG/instructText"));
		Camera heroCam = GameObject.Find("CamAndPosition(Clone)").GetComponentInChildren<Camera>();

		// Accepting records LeadAway as the previous location. With no store available, the
		// question pop-up reports the failure, while the hero camera and the building screen stay
		// off.
		ScreenScene.Press(600f, 620f);
		Assert.Equal("LeadAway", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.Equal("Unable to connect to the shop. Please try again later.", ScreenScene.Object("QuestionPopUp", "QuestionLabel").getText("textid"));
		Assert.False(heroCam.gameObject.activeInHierarchy);
		Assert.False(ScreenScene.Dock("BuildingScreen").active);

		// Closing the pop-up goes back to the lead-away screen with its camera enabled and active
		// again and the same text.
		ScreenScene.Press(500f, 430f);
		Assert.False(ScreenScene.Dock("QuestionPopUp").active);
		Assert.True(ScreenScene.Dock("LeadAwayScreen").active);
		Assert.True(heroCam.enabled && heroCam.gameObject.activeInHierarchy);
		Assert.Equal("The preview is over. Upgrade to play on.", Text("contentPanel/textPanelBG/instructText"));
		Assert.Empty(Engine.Errors);
	}
}
