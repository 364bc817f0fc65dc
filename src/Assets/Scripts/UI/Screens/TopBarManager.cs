/*
 * Finds the top bar's currency label once; each updateCurrency call writes the player's currency
 * into it as plain text.
 */
using UnityEngine;

public class TopBarManager {
	private GUIEd_Object currencyLabel;
	
	public TopBarManager(GUIEd_Object titleBar) {
		currencyLabel = titleBar.GetGUIObject("CurrencyLabel");
	}
	
	public void updateCurrency() {
		currencyLabel.textid = Facades<PlayerDataFacade>.Instance.getCurrency().ToString();
		currencyLabel.PollTextProperties();
	}
}
