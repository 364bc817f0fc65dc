/*
 * Shows the upgrade screen with a title looked up as "Upgrade/" plus the static current page.
 * SetCurrentPage must be called before the screen is shown. The back button follows the flow's
 * Exit link.
 */
using UnityEngine;

public class ScreenManagerUpgradeScreen : ScreenManagerBase
{
	private static string currentPage;

	private GUIEd_Object pageTitle;

	public static void SetCurrentPage(string page)
	{
		currentPage = page;
	}

	protected override void initialise()
	{
		pageTitle = _screen.GetGUIObject("titleBar/TitleLabel");
		base.initialise();
	}

	protected override void onShow()
	{
		pageTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/" + currentPage);
	}

	public void onBackButtonPressed()
	{
		Facades<FlowFacade>.Instance.FollowLink("Exit");
	}
}
