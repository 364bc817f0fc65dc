using UnityEngine;

public class ScreenManagerHUD : ScreenManagerBase {
	public static bool DO_MOVE_HUD_IN;
	private static ScreenManagerHUD _instance;

	public static ScreenManagerHUD Instance {
		get { return _instance; }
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
		bossHud.onHUDShown();
		bossIntro.onHudShow();
		controlStick.enableDisable(true);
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
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.desiredFacingDirection = new Vector3(stickDirection.x, 0.0f, -stickDirection.y);
		}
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

	public void waveComplete()
	{
		if (ScreenManagerLeadAwayScreen.gameEnded(true))
		{
			Facades<FlowFacade>.Instance.FollowLink("LeadAway");
		}
	}
}
