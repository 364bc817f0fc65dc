/*
 * Fills one achievement row from an Achievement. The localised title and description are looked up
 * by the achievement's name. A completed achievement gets a green tint, a tick and no progress; an
 * incomplete one gets translucent black, a lock and a rounded percentage. The tick and lock
 * objects are null-checked, so a row layout may omit them.
 */
using UnityEngine;

public class AchievementBar
{
	GUIEd_Object lockObj;

	GUIEd_Object achBarEd;

	GUIEd_Object percentTextObj;
	GUIEd_Object tickIconVisibilityObj;
	GUIEd_Object titleTextObj;
	GUIEd_Object subTitleTextObj;
	GUIEd_Object progressTextObj;

	VisibilityGroup barVisibilityGroup;

	GUIObject achBar;

	/// <summary>
	/// Each top and bottom pair is identical, so the bars render flat. Keeping separate fields lets
	/// the two rows of corners differ.
	/// </summary>
	Color completeColourOne = new Color(61f / 255, 131f / 255, 48f / 255, 1f);
	Color completeColourTwo = new Color(61f / 255, 131f / 255, 48f / 255, 1f);

	/// <summary>
	/// Black at alpha 178/255, about 70% opaque.
	/// </summary>
	Color incompleteColourOne = new Color(0f, 0f, 0f, 178f / 255);
	Color incompleteColourTwo = new Color(0f, 0f, 0f, 178f / 255);

	
	public AchievementBar(GUIEd_Object achievementBarRoot)
	{

		achBarEd = achievementBarRoot;
		achBar = achievementBarRoot._object;

		barVisibilityGroup = new VisibilityGroup(achievementBarRoot);

		titleTextObj = achievementBarRoot.GetGUIObject("AchNameLabel");
		progressTextObj = achievementBarRoot.GetGUIObject("ProgressLabel");
		subTitleTextObj = achievementBarRoot.GetGUIObject("AchDescriptionLabel");
		percentTextObj = achievementBarRoot.GetGUIObject("percentLbl");
		lockObj = achievementBarRoot.GetGUIObject("iconBG/locked");
		tickIconVisibilityObj = achievementBarRoot.GetGUIObject("tickIcon");
	}

	public void displayAchievement(Achievement achToDisplay)
	{
		titleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Achievement/" + achToDisplay.Name);
		titleTextObj.PollTextProperties();

		// The description key is the title key with "Description" appended.
		subTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Achievement/" + achToDisplay.Name + "Description");
		subTitleTextObj.PollTextProperties();

		if (achToDisplay.HasCompleted)
		{
			// A single space is used to clear the label.
			progressTextObj.textid = " ";
			progressTextObj.PollTextProperties();

			percentTextObj.isVisible = false;
			
			achBarEd.topLeft = completeColourOne;
			achBarEd.topRight = completeColourOne;
			achBarEd.bottomLeft = completeColourTwo;
			achBarEd.bottomRight = completeColourTwo;
			
			if (tickIconVisibilityObj != null)
				tickIconVisibilityObj.isVisible = true;

			if (lockObj != null)
				lockObj.isVisible = false;
		}
		else
		{
			// Progress is scaled as a fraction, so 0.456 shows as "46".
			progressTextObj.textid = Mathf.RoundToInt(achToDisplay.Progress * 100.0f).ToString();
			progressTextObj.PollTextProperties();


			percentTextObj.isVisible = true;

			achBarEd.topLeft = incompleteColourOne;
			achBarEd.topRight = incompleteColourOne;
			achBarEd.bottomLeft = incompleteColourTwo;
			achBarEd.bottomRight = incompleteColourTwo;

			if (tickIconVisibilityObj != null)
				tickIconVisibilityObj.isVisible = false;

			if (lockObj != null)
				lockObj.isVisible = true;
		}
		
		// Required for the new corner colours to appear.
		achBarEd.PollVertexColors();
	}

	public void enableDisable(bool doEnable)
	{
		barVisibilityGroup.isVisible = doEnable;
	}
}
