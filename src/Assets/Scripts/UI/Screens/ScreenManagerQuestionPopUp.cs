using UnityEngine;

public class ScreenManagerQuestionPopUp : ScreenManagerBase {
	public static void setNextPopUpType(QuestionPopUpType popUpType) {
	}
}
