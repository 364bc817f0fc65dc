using UnityEngine;

public class ScreenManagerSavingScreen : ScreenManagerBase {
	public static string PostSaveLink;
}
