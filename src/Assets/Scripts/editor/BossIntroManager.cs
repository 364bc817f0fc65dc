/*
 * Plays a slow-motion boss introduction. showBossSplat drops Time.timeScale almost to zero, snaps
 * the camera onto the boss and turns the boss toward the camera. update then steps a stage machine
 * from MOVING_TO_BOSS through SHOWING and SHOWN to HIDING and HIDDEN, using
 * AudioFacade.REAL_DELTA_TIME rather than scaled time. In SHOWING and HIDING it drives the x of
 * the "_Wipe" vector on the swipe material and types out the localised boss name. onHudShow must
 * run before update or stop, because it fetches the material both of them write to.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossIntroManager
{
	public BossSplatDisplayStage displayStage;

	private const string DEFAULT_BOSS_INTRO_ANIM = "flex";
	private const string BLACK_TEXTURE_RESOURCES_LOCATION = "black";
	private const string BOSS_SWIPE_RESOURCE_NAME = "bossNameSplat";
	private const float BOSS_TIME_SCALE = 0.001f;
	private const float BOSS_SPLAT_MOVE_TO_BOSS_TIME = 0.5f;
	private const float BOSS_SPLAT_REVEAL_TIME = 0.25f;
	private const float BOSS_SPLAT_DISPLAY_TIME = 3.0f;
	private const float BOSS_SPLAT_FADE_TIME = 0.50f;
	
	/// <summary>
	/// Keys are object names without the "(Clone)" suffix. Values are passed to playSpecialAnim.
	/// isBoss accepts only these keys.
	/// </summary>
	private Dictionary<string,string> bossNameAndSpecialAnim;

	/// <summary>
	/// Counts down in MOVING_TO_BOSS and SHOWN. Counts up from zero in SHOWING and HIDING.
	/// </summary>
	private float bossTimer;

	private Vector3 cameraDistanceDecimal;

	private Vector4 bossSwipe;

	private string localisedBossName;

	private Material bossSwipeMaterial;

	private GUIEd_Object bossSwipeObj;
	private GUIEd_Object bossNameLabel;

	private GameObject bossObject;
	
	public BossIntroManager(GUIEd_Screen hudScreen)
	{
		displayStage = BossSplatDisplayStage.HIDDEN;

		Dictionary<string,string> theBossNameAndSpecialAnim = new Dictionary<string, string>();
		theBossNameAndSpecialAnim.Add("Pyrox", "pyrox_eat_hotdogs_stomp_heroes");
		theBossNameAndSpecialAnim.Add("Scarox", "scarox_crushed_hero_burgers");
		theBossNameAndSpecialAnim.Add("Bruizer", "bruizer_rip_arms_off");
		theBossNameAndSpecialAnim.Add("DragonBolt", "idle");
		bossNameAndSpecialAnim = theBossNameAndSpecialAnim;

		// Passed unchanged on every camera teleport, so the framing stays the same each frame.
		cameraDistanceDecimal = new Vector3(0.8f, 0.3f, 1.0f);

		// Only x varies as the wipe amount; y is kept at 1 and z, w stay zero.
		bossSwipe = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);

		localisedBossName = string.Empty;

		bossSwipeObj = hudScreen.GetGUIObject("BossSplat");
		bossNameLabel = hudScreen.GetGUIObject("BossSplat/BossNameLabel");
	}

	public void onHudShow()
	{
		ScreenManagerBase.changeGUIObjectTexture(bossSwipeObj, BOSS_SWIPE_RESOURCE_NAME);
		// Cached here and written by stop and update, so neither may run before this method.
		bossSwipeMaterial = bossSwipeObj._object.imageData.material;

		bossSwipe.x = 0.0f;
		bossSwipe.y = 1.0f;
		bossSwipeMaterial.SetVector("_Wipe", bossSwipe);

		bossNameLabel.textid = " ";
		bossNameLabel.PollTextProperties();

		displayStage = BossSplatDisplayStage.HIDDEN;
	}

	public void onHudHide()
	{
		ScreenManagerBase.changeGUIObjectTexture(bossSwipeObj, BLACK_TEXTURE_RESOURCES_LOCATION);
	}

	public bool isBoss(GameObject bossObject)
	{
		// Spawned instances carry "(Clone)", so "Pyrox(Clone)" matches the "Pyrox" key.
		return bossNameAndSpecialAnim.ContainsKey(bossObject.name.Replace("(Clone)", string.Empty));
	}

	public void showBossSplat(GameObject bossObject)
	{
		this.bossObject = bossObject;

		localisedBossName = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(string.Format("NamedVillains.{0}", bossObject.name.Replace("(Clone)", string.Empty)));

		bossNameLabel.textid = " ";
		bossNameLabel.PollTextProperties();

		displayStage = BossSplatDisplayStage.MOVING_TO_BOSS;

		bossTimer = BOSS_SPLAT_MOVE_TO_BOSS_TIME;

		// Gameplay is nearly frozen from here, so the stage timers advance by
		// AudioFacade.REAL_DELTA_TIME rather than Time.deltaTime.
		Time.timeScale = BOSS_TIME_SCALE;

		CameraFollowScript.Instance.teleportCameraToFocusOnPosition(bossObject.transform.position, cameraDistanceDecimal);

		// Uses the camera's x and z but the boss's own y, so LookAt only turns the boss about its
		// vertical axis.
		Vector3 playerPositionRetargeted = CameraFollowScript.Instance.transform.position;
		playerPositionRetargeted.y = bossObject.transform.position.y;

		bossObject.transform.LookAt(playerPositionRetargeted);

		ScreenManagerFadeIn.Instance.fadeIn();
	}

	public void hideBossSplat()
	{
		displayStage = BossSplatDisplayStage.HIDING;
		// Reset to zero because HIDING counts up toward BOSS_SPLAT_FADE_TIME.
		bossTimer = 0;
	}

	public void stop()
	{
		bossNameLabel.textid = " ";
		bossNameLabel.PollTextProperties();

		displayStage = BossSplatDisplayStage.HIDDEN;
		bossTimer = 0;

		bossSwipe.x = 0.0f;
		bossSwipe.y = 1.0f;
		bossSwipeMaterial.SetVector("_Wipe", bossSwipe);

		// Only undoes the boss slow-motion, so a time scale set by other code is left alone.
		if (Time.timeScale == BOSS_TIME_SCALE)
		{
			Time.timeScale = 1;
		}
	}

	public void update()
	{
		// Re-teleports every frame while the splat is active, keeping the camera on the boss even
		// if it moves.
		if ((displayStage != BossSplatDisplayStage.HIDDEN) && (displayStage != BossSplatDisplayStage.MOVING_TO_PLAYER))
		{
			CameraFollowScript.Instance.teleportCameraToFocusOnPosition(bossObject.transform.position, cameraDistanceDecimal);
		}

		switch (displayStage)
		{
			case BossSplatDisplayStage.HIDDEN:
			{
				break;
			}
			case BossSplatDisplayStage.SHOWN:
			{
				bossTimer -= AudioFacade.REAL_DELTA_TIME;

				if (bossTimer <= 0.0f)
				{
					hideBossSplat();
				}
				break;
			}
			case BossSplatDisplayStage.MOVING_TO_BOSS:
			{
				bossTimer -= AudioFacade.REAL_DELTA_TIME;

				if (bossTimer <= 0.0f)
				{
					bossTimer = 0.0f;
					displayStage = BossSplatDisplayStage.SHOWING;
				}

				break;
			}
			case BossSplatDisplayStage.SHOWING:
			case BossSplatDisplayStage.HIDING:
			{
				bossTimer += AudioFacade.REAL_DELTA_TIME;

				// For example, SHOWING with bossTimer 0.125 gives 0.125/0.25 = 0.5, and HIDING
				// with bossTimer 0.25 gives 1 - 0.25/0.5 = 0.5.
				float percentageMoveIn = (displayStage == BossSplatDisplayStage.SHOWING) ?
						Mathf.Clamp01(bossTimer / BOSS_SPLAT_REVEAL_TIME) : 1 - Mathf.Clamp01(bossTimer / BOSS_SPLAT_FADE_TIME);

				bossSwipe.x = percentageMoveIn;
				bossSwipeMaterial.SetVector("_Wipe", bossSwipe);

				// The name finishes when the wipe is two-thirds done. A 10-character name at 0.4
				// shows floor(10 × 0.6) = 6 characters. Zero characters becomes a space, the same
				// value used elsewhere to clear the label.
				int charsToShow = Mathf.FloorToInt(localisedBossName.Length * Mathf.Clamp01(percentageMoveIn * 1.5f));
				bossNameLabel.textid = charsToShow == 0 ? " " : localisedBossName.Substring(0, charsToShow);
				bossNameLabel.PollTextProperties();

				// At full reveal the splat holds for BOSS_SPLAT_DISPLAY_TIME seconds. The boss
				// plays its listed animation, or "flex" if the name has no entry.
				if (percentageMoveIn >= 1.0f)
				{
					displayStage = BossSplatDisplayStage.SHOWN;
					bossTimer = BOSS_SPLAT_DISPLAY_TIME;

					AnimationControls bossAnimationControls = bossObject.GetComponent<AnimationControls>();

					if (bossAnimationControls != null)
					{
						string bossAnimationName = DEFAULT_BOSS_INTRO_ANIM;

						string formattedBossName = bossObject.name.Replace("(Clone)", string.Empty);

						if (bossNameAndSpecialAnim.ContainsKey(formattedBossName))
						{
							bossAnimationName = bossNameAndSpecialAnim[formattedBossName];
						}

						bossAnimationControls.playSpecialAnim(bossAnimationName);
					}
				}

				// Fully wiped out ends the intro and sets the time scale back to 1
				// unconditionally.
				if (percentageMoveIn <= 0.0f)
				{
					displayStage = BossSplatDisplayStage.HIDDEN;
					Time.timeScale = 1;
				}

				break;
			}
		}
	}
}
