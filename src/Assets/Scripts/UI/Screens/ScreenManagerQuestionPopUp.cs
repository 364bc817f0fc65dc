/*
 * Shows a question pop-up whose text comes from a static pop-up type, which callers must set
 * before the screen shows because every instance shares it.
 */
using UnityEngine;

public class ScreenManagerQuestionPopUp : ScreenManagerBase {
	private static QuestionPopUpType nextPopUpType;
	
	private GUIEd_Object questionLabel;
	
	public static void setNextPopUpType(QuestionPopUpType popUpType) {
		nextPopUpType = popUpType;
	}
	
	protected override void initialise() {
		questionLabel = _screen.GetGUIObject("QuestionLabel");
		base.initialise();
	}
	
	protected override void onShow() {
		// The key is "QuestionPopUp/" plus the enum member name, so a member named X looks up
		// "QuestionPopUp/X".
		questionLabel.textid = Facades<LocalisationFacade>.Instance.GetString("QuestionPopUp/" + nextPopUpType);
	}
	
	private void OnClosePressed() {
		Facades<FlowFacade>.Instance.FollowLink("Close");
	}
}
