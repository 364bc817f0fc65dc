/*
 * On show, saves each child category of the player's persistantData node, then follows the link in
 * the static PostSaveLink, which callers set beforehand.
 */
using UnityEngine;
using DeepThought;

public class ScreenManagerSavingScreen : ScreenManagerBase {
	public static string PostSaveLink;
	
	protected override void onShow() {
		foreach (Neuron category in Facades<PlayerDataFacade>.Instance.getNeuron("persistantData")) {
			Facades<SaveDataFacade>.Instance.Save(category.getName());
		}
		Facades<FlowFacade>.Instance.FollowLink(PostSaveLink);
	}
}
