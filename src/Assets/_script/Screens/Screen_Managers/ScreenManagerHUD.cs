/*
 * In-game HUD that links the boss bar, the boss intro splat and a control stick to the player and
 * the wave system. Each update turns the stick direction into the player's facing and passes
 * presses outside the stick to the player as positions. Showing the HUD first checks whether play
 * has ended; if not, it re-arms its parts and reactivates waves. waveComplete records level
 * progress and per-wave counts in StatisticsFacade, then advances the wave number.
 */
using UnityEngine;

public class ScreenManagerHUD : ScreenManagerBase {
	public static bool DO_MOVE_HUD_IN;
	private static ScreenManagerHUD _instance;

	public static ScreenManagerHUD Instance {
		get { return _instance; }
	}

	public bool IsShown {
		get { return isVisible; }
	}

	private BossHudManager bossHud;
	private BossIntroManager bossIntro;
	private ControlStickManager controlStick;

	protected override void initialise()
	{
		_instance = this;
		bossHud = new BossHudManager(_screen.GetGUIObject("BossHUD"));
		bossIntro = new BossIntroManager(_screen);
		controlStick = new ControlStickManager(_screen.GetGUIObject("ControlArea")._object, _screen.GetGUIObject("ControlArea/Stick")._object);
		base.initialise();
	}

	protected override void onShow()
	{
		// An ended play has already followed a link away, so the HUD parts are not re-armed.
		if (endPlayIfOver())
		{
			return;
		}
		bossHud.onHUDShown();
		bossIntro.onHudShow();
		controlStick.enableDisable(true);
		if (EnemyWaveManager.Instance != null)
		{
			EnemyWaveManager.Instance.isActive = true;
		}
	}

	protected override void onHide()
	{
		bossIntro.onHudHide();
	}

	protected override void updateScreen()
	{
		bossHud.update();
		bossIntro.update();
		Vector2 stickDirection = controlStick.update();
		Vector2 pressPosition;
		if (PlayerController.Instance != null)
		{
			// Stick y becomes negative world z on the flat plane, and the facing's y stays 0.
			PlayerController.Instance.desiredFacingDirection = new Vector3(stickDirection.x, 0.0f, -stickDirection.y);
			if (controlStick.getPressOutsideStick(out pressPosition))
			{
				PlayerController.Instance.pressAt(pressPosition);
			}
		}
	}

	void onItemButtonPressed()
	{
		PickupManager.Instance.useStoredItem(PlayerController.Instance.gameObject);
	}

	public void showBoss(Actor boss)
	{
		bossHud.showBossHud(boss);
		bossIntro.showBossSplat(boss.gameObject);
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void actorSpawned(Actor actor)
	{
		if (bossIntro.isBoss(actor.gameObject))
		{
			showBoss(actor);
		}
	}

	// A play that is over (the hero dead, or the last wave won) goes back to the menu, as a finished preview does
	public static bool endPlayIfOver()
	{
		GameFacade game = Facades<GameFacade>.Instance;
		PlayerController hero = PlayerController.Instance;
		// Play continues while there is no hero, or while the hero lives and the wave number has
		// not passed the level's wave count; with 5 waves, wave 6 counts as over.
		if (hero == null || !hero.IsDead && game.currentWaveNumber <= Facades<LevelSettingsFacade>.Instance.getLevelSettings(game.getCurrentLevelName()).numberOfWaves)
		{
			return false;
		}
		ScreenManagerBuildingScreen.setForMenuLoad("Exit");
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
		return true;
	}

	public void waveComplete()
	{
		GameFacade game = Facades<GameFacade>.Instance;
		string levelName = game.getCurrentLevelName();
		float progress = 0.0f;
		// Sums completion values for wave indices 0 up to currentWaveNumber-1, so wave 3 adds
		// indices 0, 1 and 2.
		for (int i = 0; i < game.currentWaveNumber; i++)
		{
			progress += Facades<LevelSettingsFacade>.Instance.getWaveSettings(levelName, i).completionValue;
		}
		Statistic levelProgress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress");
		// Adds only the gain over the stored value, so progress never drops: a stored 0.6 with a
		// new 0.4 adds 0.
		levelProgress.modifyStat(Mathf.Max(0.0f, progress - levelProgress.StatValue));
		// Counts completions per wave under a two-digit key, so wave 3 becomes wave03.
		Facades<StatisticsFacade>.Instance.modifyStat(levelName, "wave" + game.currentWaveNumber.ToString("D2"), 1.0f);

		// gameEnded runs while currentWaveNumber still names the finished wave, before it is
		// advanced.
		bool isLeadAwayShown = ScreenManagerLeadAwayScreen.gameEnded(true);
		game.setWaveNumber(game.currentWaveNumber + 1);
		if (isLeadAwayShown)
		{
			Facades<FlowFacade>.Instance.FollowLink("LeadAway");
		}
	}
}
