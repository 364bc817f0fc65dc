using UnityEngine;

public class ScreenManagerIncentivePopUp : ScreenManagerBase {
	public static void RefreshDisplay() {
	}
}
