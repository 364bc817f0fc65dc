/*
 * Slides a boss health panel down from above the screen and back out again, and shows remaining
 * health as two mirrored rows of chevrons. showBossHud stores the boss and starts the SHOWING
 * slide. update is called every frame: it lerps the root's y offset with Time.deltaTime, and while
 * the panel is not hidden it refreshes the chevrons. Once the boss is null or out of health,
 * update starts hiding the panel.
 */
using UnityEngine;

public class BossHudManager
{
	/// <summary>
	/// The constructor looks up children Chevron01 to Chevron27 on each side, using two-digit
	/// names.
	/// </summary>
	private const int NUM_CHEVRONS = 27;
	private const float MOVE_IN_TIME = 1.0f;
	private const float MOVE_OUT_TIME = 0.5f;
	private const float TOP_GAP_DECIMAL = 0.0208f;

	private const string LEFT_CHEVRON_PATH = "LeftChevrons/Chevron{0}";
	private const string RIGHT_CHEVRON_PATH = "RightChevrons/Chevron{0}";

	private GUIEd_Object bossHUDRoot;
	private GUIEd_Object bossNameLabel;
	private GUIEd_Object[] leftHealthChevrons;
	private GUIEd_Object[] rightHealthChevrons;

	private Actor boss;

	private float timer;
	private float startY;
	private float endY;

	private BossHUDState state = BossHUDState.HIDDEN;

	public BossHudManager(GUIEd_Object bossHUDRoot)
	{
		this.bossHUDRoot = bossHUDRoot;
		bossNameLabel = bossHUDRoot.GetGUIObject("BossNameLabel");

		leftHealthChevrons = new GUIEd_Object[NUM_CHEVRONS];
		rightHealthChevrons = new GUIEd_Object[NUM_CHEVRONS];

		for (int i = 1; i <= NUM_CHEVRONS; i++)
		{
			leftHealthChevrons[i - 1] = bossHUDRoot.GetGUIObject(string.Format(LEFT_CHEVRON_PATH, i.ToString("D2")));
			rightHealthChevrons[i - 1] = bossHUDRoot.GetGUIObject(string.Format(RIGHT_CHEVRON_PATH, i.ToString("D2")));
		}
	}

	/// <summary>
	/// Call when the HUD is shown, so we don't show the behaviour
	/// in case the player paused and is resuming.
	/// </summary>
	public void onHUDShown()
	{
		bossHUDRoot.isActive = false;
	}

	public void showBossHud(Actor newBoss)
	{
		bossHUDRoot.isActive = true;
		state = BossHUDState.SHOWING;

		// The panel starts one full panel height above the top edge and settles 2.08% of the
		// screen height below it.
		startY = -bossHUDRoot.heightAsPixels;
		endY = Facades<GUILayoutFacade>.Instance.ScreenHeight * TOP_GAP_DECIMAL;

		timer = 0f;

		bossHUDRoot.yOffsetAsPixels = startY;
		bossHUDRoot.PollBounds();

		boss = newBoss;

		bossNameLabel.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(string.Format("NamedVillains.{0}", boss.name.Replace("(Clone)", string.Empty)));
	}

	public void hideBossHUD()
	{
		// Keeps a repeat call from restarting the fade-out timer.
		if ((state == BossHUDState.HIDDEN) || (state == BossHUDState.HIDING))
		{
			return;
		}

		state = BossHUDState.HIDING;
		timer = 0f;
	}

	public void update()
	{
		if (state == BossHUDState.HIDDEN)
		{
			return;
		}

		switch (state)
		{
			case BossHUDState.SHOWING:
			{
				timer += Time.deltaTime;
				
				float percentageMoveIn = Mathf.Clamp01(timer / MOVE_IN_TIME);
				
				bossHUDRoot.yOffsetAsPixels = Mathf.Lerp(startY, endY, percentageMoveIn);
				bossHUDRoot.PollBounds();

				if (percentageMoveIn >= 1.0f)
				{
					state = BossHUDState.SHOWN;
				}
				break;
			}
			case BossHUDState.HIDING:
			{
				timer += Time.deltaTime;
				
				float percentageMoveOut = Mathf.Clamp01(timer / MOVE_OUT_TIME);

				bossHUDRoot.yOffsetAsPixels = Mathf.Lerp(endY, startY, percentageMoveOut);
				bossHUDRoot.PollBounds();

				if (percentageMoveOut >= 1.0f)
				{
					state = BossHUDState.HIDDEN;
					bossHUDRoot.isActive = false;
					// Returns early so the chevrons are not touched on the frame the panel is
					// deactivated.
					return;
				}
			break;
			}
		}

		// Also runs during the slides and in SHOWN, so a boss dying at any point sends the panel
		// out.
		if ((boss == null) || (boss.currentHealth <= 0))
		{
			hideBossHUD();
			return;
		}

		// Update chevrons
		float healthPercentage = (float) boss.currentHealth / boss.startingHealth;
		// With 50% health, RoundToInt(13.5) is 14 and the index is 13, so chevrons 13 to 26 show.
		// Lower indices disappear first as health drops.
		int activeChevronToShowIndex = NUM_CHEVRONS - Mathf.RoundToInt(healthPercentage * NUM_CHEVRONS);

		for (int i = 0; i < NUM_CHEVRONS; i++)
		{
			bool show = i >= activeChevronToShowIndex;
			
			// Writes only on change, so unchanged chevrons are not reassigned every frame.
			if (leftHealthChevrons[i].isActive != show)
			{
				leftHealthChevrons[i].isActive = show;
			}

			if (rightHealthChevrons[i].isActive != show)
			{
				rightHealthChevrons[i].isActive = show;
			}
		}
	}
}
