using UnityEngine;

public class ScreenManagerQuestionPopUp : ScreenManagerBase {
	private static QuestionPopUpType nextPopUpType;
	
	public static void setNextPopUpType(QuestionPopUpType popUpType) {
		nextPopUpType = popUpType;
	}
}
