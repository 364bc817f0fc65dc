using UnityEngine;

public class ScreenManagerHUD : ScreenManagerBase {
	private static ScreenManagerHUD _instance;

	public static ScreenManagerHUD Instance {
		get { return _instance; }
	}

	protected override void initialise()
	{
		_instance = this;
		base.initialise();
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void waveComplete()
	{
	}
}
