/*
 * Drives the in-game HUD and the shop screen through loaded screen layouts and checks three
 * behaviours: the boss intro splat followed by the boss health bar, the on-screen thumb stick
 * steering the player, and the shop's armour comparison panel. ShowHud builds a fresh profile, the
 * fade-in and HUD screen managers and a follow camera, loads GameScreens, switches the HUD dock on
 * and steps once so the HUD is laid out before a test touches it. Widgets are read by dock name
 * and slash-separated path, and each test ends by requiring Engine.Errors to be empty.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
	private static ScreenManagerHUD ShowHud()
	{
		ProfileScene.Start();
		ScreenScene.Add<ScreenManagerFadeIn>("FadeIn");
		new GameObject("Camera").AddComponent<CameraFollowScript>();
		ScreenManagerHUD hud = ScreenScene.Add<ScreenManagerHUD>("HUD");
		ScreenScene.Load("GameScreens");
		ScreenScene.Dock("HUD").active = true;
		Engine.Step();
		return hud;
	}

	private static int ActiveChevrons()
	{
		int active = 0;
		foreach (GUIObject chevron in ScreenScene.Object("HUD", "BossHUD/LeftChevrons"))
			active += chevron.active ? 1 : 0;
		return active;
	}

	[Fact]
	public void BossSplatRunsThenTheBossHudSlidesInAndLightsChevronsForItsHealth()
	{
		ScreenManagerHUD hud = ShowHud();
		Actor boss = CombatScene.MakeActor<Actor>("Enemy", Weapon.ENEMY_LAYER, Vector3.zero);
		// The boss name label is expected to read "Pyrox", so the HUD has to drop the "(Clone)"
		// suffix set here.
		boss.name = "Pyrox(Clone)";
		Engine.Step();
		// Health is set after the Step to a third of starting health (300 of 900), and the test
		// expects 9 lit chevrons for that ratio.
		boss.startingHealth = 900;
		boss.currentHealth = 300;
		GUIObject bossHud = ScreenScene.Object("HUD", "BossHUD");
		GUIObject splatName = ScreenScene.Object("HUD", "BossSplat/BossNameLabel");

		hud.showBoss(boss);
		// In the first second the splat shows the name and the time scale drops to 0.001; by five
		// seconds in, the scale is back to 1.
		Engine.Run(1f);
		Assert.Equal("Pyrox", splatName.getText("textid"));
		Assert.Equal(0.001f, Time.timeScale);
		Engine.Run(4f);
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(1f);

		Assert.True(bossHud.active);
		Assert.Equal("Pyrox", ScreenScene.Object("HUD", "BossHUD/BossNameLabel").getText("textid"));
		// Once the bar has slid in, its y should be 2.08% of the 768-pixel screen height, about
		// 15.97 pixels.
		Assert.Equal(768f * 0.0208f, bossHud.bounds.rect.y, 2);
		Assert.Equal(9, ActiveChevrons());
		// Zero health hides the boss HUD within 0.6 seconds.
		boss.currentHealth = 0;
		Engine.Run(0.6f);
		Assert.False(bossHud.active);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThumbStickDragFromWhereTheTouchStartedGivesThePlayerADirection()
	{
		ShowHud();
		PlayerController player = CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero);
		Touch touch = new Touch();
		// Finger 3 lands at (150, 150) and moves to (250, 250) on the next frame, so the drag
		// measured from the landing point is (100, 100).
		touch.fingerId = 3;
		touch.position = new Vector2(150f, 150f);
		Input.SetTouches(touch);
		Engine.Step();
		touch.position = new Vector2(250f, 250f);
		Input.SetTouches(touch);
		Engine.Step();

		// The (100, 100) drag normalises to about (0.7071, 0.7071), with screen x going to world x
		// and screen y to world z, which leaves y at 0.
		Assert.Equal(0.7071f, player.desiredFacingDirection.x, 3);
		Assert.Equal(0f, player.desiredFacingDirection.y);
		Assert.Equal(0.7071f, player.desiredFacingDirection.z, 3);
		// With no touches the facing direction falls back to zero.
		Input.SetTouches();
		Engine.Step();
		Assert.Equal(Vector3.zero, player.desiredFacingDirection);
	}

	[Fact]
	public void ShopComparesTheSelectedArmourWithTheEquippedOneAndShowsItsResistances()
	{
		ShopTests.Build();
		ArmourDefinition selected = Facades<ArmourFacade>.Instance.GetArmour("Armour_07");
		// A negative power value should show the down arrow for power.
		selected.powerValue = -3;
		// Two resistances: the first stays default-constructed and the second is acid, so two
		// shields show and the third stays hidden.
		selected.defenseProperties.specialResistances = new SpecialEffect[] { new SpecialEffect(), new SpecialEffect() };
		selected.defenseProperties.specialResistances[1].specialType = ESpecialType.ACID;
		ScreenScene.Add<ScreenManagerShop>("Shop");
		ScreenScene.Load("MenuScreens");
		ScreenScene.Dock("Shop").active = true;
		Engine.Run(0.5f);

		ScreenScene.Press(630f, 330f);

		Assert.Equal("Armour_07", ArmourViewManager.Instance.CurrentArmourName);
		// ProfileScene.Armour sets speedValue to the number parsed from the name, so Armour_07
		// shows speed 7.
		Assert.Equal("7", ScreenScene.Object("Shop", "SpeedLabel").getText("textid"));
		Assert.Equal("2", ScreenScene.Object("Shop", "SpeedDiffLabel").getText("textid"));
		Assert.True(ScreenScene.Object("Shop", "SpeedUpArrow").visible);
		Assert.False(ScreenScene.Object("Shop", "SpeedDownArrow").visible);
		Assert.True(ScreenScene.Object("Shop", "PowerDownArrow").visible);
		Assert.Equal("- - -", ScreenScene.Object("Shop", "ArmourDiffLabel").getText("textid"));
		// The default-constructed first resistance is expected to show the fire icon and not the
		// acid one.
		Assert.True(ScreenScene.Object("Shop", "resistanceBar/shieldIcon01/fireIcon").visible);
		Assert.False(ScreenScene.Object("Shop", "resistanceBar/shieldIcon01/acidIcon").visible);
		Assert.True(ScreenScene.Object("Shop", "resistanceBar/shieldIcon02/acidIcon").visible);
		Assert.Equal(100f, ScreenScene.Object("Shop", "resistanceBar/shieldIcon02").bounds.rect.x);
		Assert.False(ScreenScene.Object("Shop", "resistanceBar/shieldIcon03").visible);
		Assert.Empty(Engine.Errors);
	}
}
