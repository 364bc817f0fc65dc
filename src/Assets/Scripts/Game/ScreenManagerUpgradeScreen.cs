using UnityEngine;

public class ScreenManagerUpgradeScreen : ScreenManagerBase
{
	public static void SetCurrentPage(string page)
	{
	}
}
