using UnityEngine;

public class ScreenManagerUpgradeScreen : ScreenManagerBase
{
	private static string currentPage;

	public static void SetCurrentPage(string page)
	{
		currentPage = page;
	}
}
