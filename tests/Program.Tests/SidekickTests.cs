/*
 * SidekickScene.Show builds the ally selection scene: a profile, a carousel with a camera tether
 * and five named positions, and the selection screen with a shadow prefab. It then loads the brain
 * and the menu screens and moves the flow to SidekickSelect. The tests check the models and labels
 * shown, cycling with the arrow keys, and what pressing the continue point saves and which docks
 * it opens.
 */
using UnityEngine;
using Xunit;

public static class SidekickScene
{
	private static readonly string[] POSITIONS = { "PositionZero", "PositionOne", "PositionTwo", "PositionThree", "PositionFour" };

	public static void Show()
	{
		ProfileScene.Build();
		GameObject carousel = new GameObject("SidekickSelect");
		carousel.AddComponent<SidekickSelect>();
		Transform tether = new GameObject("CameraTether").transform;
		tether.parent = carousel.transform;
		new GameObject("Camera").AddComponent<Camera>().transform.parent = tether;
		for (int i = 0; i < POSITIONS.Length; i++)
		{
			Transform position = new GameObject(POSITIONS[i]).transform;
			position.parent = carousel.transform;
			// Positions run along x = -4, -2, 0, 2, 4 at z = 5, turned 160, 170, 180, 190 and 200
			// degrees about y.
			position.position = new Vector3(i * 2f - 4f, 0f, 5f);
			position.rotation = Quaternion.Euler(0f, 180f + i * 10f - 20f, 0f);
		}
		ScreenManagerSideKickSelect screen = ScreenScene.Add<ScreenManagerSideKickSelect>("SidekickSelect");
		screen.shadowPrefab = new GameObject("Shadow");
		screen.shadowPrefab.AddComponent<ShadowFollow>();
		Brain.Load();
		ScreenScene.Load("MenuScreens");
		ScreenScene.At("SidekickSelect");
	}

}

public class SidekickTests
{
	private static string Text(string path)
	{
		return ScreenScene.Object("SidekickSelect", path).getText("textid");
	}

	private static bool Active(string path)
	{
		return ScreenScene.Object("SidekickSelect", path).active;
	}

	private static GameObject ModelAt(string positionName)
	{
		// With a null name any HD clone matches. Otherwise the model must sit exactly at that
		// position.
		Transform position = positionName == null ? null : GameObject.Find(positionName).transform;
		foreach (GameObject model in Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (model.name.EndsWith("_HD(Clone)") && (position == null || model.transform.position == position.position))
				return model;
		}
		return null;
	}

	[Fact]
	public void AlliesAreShownAndCycledTheChoiceIsStoredAndSavedAndTheButtonsFollowTheSignedOutState()
	{
		SidekickScene.Show();
		ScreenScene.Add<ScreenManagerSavingScreen>("SavingScreen");
		Engine.Run(0.3f);

		Assert.Equal("Breeze_HD(Clone)", ModelAt("PositionTwo").name);
		Assert.Equal("Furno_HD(Clone)", ModelAt("PositionOne").name);
		// The labels and buttons follow a signed-out player: invite and delete show only their
		// locked variants.
		Assert.Equal("[2/2]", Text("wingmanCount"));
		Assert.Equal("7", Text("SpeedLabel"));
		Assert.False(Active("inviteButton"));
		Assert.True(Active("inviteLockedButton"));
		Assert.False(Active("DeleteButton"));
		Assert.True(Active("DeleteLockedButton"));

		Resources.Register("Shadow", new GameObject("ModelShadow").AddComponent<ShadowFollow>().gameObject);
		// A shadow is attached to the model at PositionZero. After the carousel turns it is
		// expected to be deactivated.
		ObjectPositionManager.addShadow(ModelAt("PositionZero"));
		GameObject modelShadow = GameObject.Find("ModelShadow(Clone)");
		// Left, right, right, each held for one step and followed by half a second of animation,
		// ends with Furno selected.
		foreach (KeyCode key in new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightArrow })
		{
			Input.SetKey(key, true);
			Engine.Step();
			Input.SetKey(key, false);
			Engine.Run(0.5f);
		}
		Assert.False(modelShadow.activeSelf);

		Assert.Equal("Furno", Facades<PlayerDataFacade>.Instance.currentAllyName);
		Assert.Equal("[1/2]", Text("wingmanCount"));
		Assert.Equal("19", Text("SpeedLabel"));
		Assert.Equal("Furno_HD(Clone)", ModelAt("PositionTwo").name);
		Assert.Equal(GameObject.Find("PositionZero").transform.rotation, ModelAt("PositionZero").transform.rotation);

		// Pressing (900, 700) saves. PlayerPrefs must then hold the last ally, the teammatesTried
		// statistic and the earnings, purchases and levels categories, and the flow must move on
		// to the building screen.
		ScreenScene.Press(900f, 700f);
		Assert.Equal("Play", ScreenManagerSavingScreen.PostSaveLink);
		Assert.Contains("lastAlly=\"Furno\"", PlayerPrefs.GetString("persistantData/settings"));
		Assert.Contains("teammatesTried=%1%", PlayerPrefs.GetString("persistantData/achievementsAndStatistics"));
		foreach (string category in new[] { "earnings", "purchases", "levels" })
			Assert.True(PlayerPrefs.HasKey("persistantData/" + category));
		Assert.False(ScreenScene.Dock("SidekickSelect").active);
		Assert.False(ScreenScene.Dock("SavingScreen").active);
		Assert.True(ScreenScene.Dock("BuildingScreen").active);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LeavingWithTheSameAllyWhileTheyLoadFollowsPlayAndLeavesNoAllyBehind()
	{
		SidekickScene.Show();
		Engine.Step();

		// The press comes only one step after showing. After 0.3 seconds no HD model may remain in
		// the scene.
		ScreenScene.Press(900f, 700f);
		Engine.Run(0.3f);

		Assert.True(ScreenScene.Dock("BuildingScreen").active);
		Assert.Null(ModelAt(null));
		Assert.Empty(Engine.Errors);
	}
}
