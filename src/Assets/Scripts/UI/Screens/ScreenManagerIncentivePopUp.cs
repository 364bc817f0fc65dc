/*
 * A pop-up that shows only the incentives the player has not clicked yet. Its instance is stored
 * on initialise so RefreshDisplay can run onShow again from elsewhere.
 */
using UnityEngine;
using DeepThought;

public class ScreenManagerIncentivePopUp : ScreenManagerBase {
	private static ScreenManagerIncentivePopUp _instance;
	
	public static void RefreshDisplay() {
		if (_instance != null) {
			_instance.onShow();
		}
	}
	
	protected override void initialise() {
		_instance = this;
		base.initialise();
	}
	
	protected override void onShow() {
		foreach (Neuron incentive in _screen.GetGUIObject("Incentives")._object) {
			GUIObject incentiveObj = incentive as GUIObject;
			if (incentiveObj != null) {
				// Each child GUI object is active only while its incentive name has not been
				// clicked.
				incentiveObj.active = !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(incentive.getName());
			}
		}
	}
	
	private void OnClosePressed() {
		screenDock.active = false;
	}
}
