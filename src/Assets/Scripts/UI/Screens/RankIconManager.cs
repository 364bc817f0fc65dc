/*
 * Shows the rank icon for a level by loading "Rank/" plus the player-data rank key onto the GUI
 * object.
 */
using UnityEngine;

public class RankIconManager {
	private GUIEd_Object rankIcon;
	
	public RankIconManager(GUIEd_Object rankIcon) {
		this.rankIcon = rankIcon;
	}
	
	public void displayRankIconForLevel(int level) {
		ScreenManagerBase.changeGUIObjectTexture(rankIcon, "Rank/" + Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(level));
	}
}
