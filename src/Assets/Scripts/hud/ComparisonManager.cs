/*
 * Shows a stat value next to its difference from a baseline, with an up or down arrow and a green
 * or red difference. setValues works out and stores the result, then updates both labels.
 * enableDisable reuses that stored result, so the arrows stay consistent when the widget is hidden
 * and shown again.
 */
using UnityEngine;

public class ComparisonManager
{
	private GUIEd_Object mainLableVisiblityObj;
	private GUIEd_Object diffLabelVisiblityObj;
	private GUIEd_Object upArrowVisiblityObj;
	private GUIEd_Object downArrowVisiblityObj;

	private GUIEd_Object mainLabelTextObj;
	private GUIEd_Object diffLabelTextObj;

	private bool isLowerBetter;

	/// <summary>
	/// Starts EQUAL, so enableDisable before any setValues shows no arrow.
	/// </summary>
	private ComparisonResult result = ComparisonResult.EQUAL;

	public ComparisonManager(GUIEd_Object mainLabel, GUIEd_Object diffLabel, GUIEd_Object upArrow, GUIEd_Object downArrow, bool isLowerBetter = false)
	{
		mainLableVisiblityObj = mainLabel;
		diffLabelVisiblityObj = diffLabel;

		upArrowVisiblityObj = upArrow;
		downArrowVisiblityObj = downArrow;

		mainLabelTextObj = mainLabel;
		diffLabelTextObj = diffLabel;

		this.isLowerBetter = isLowerBetter;
	}

	public void enableDisable(bool doEnable)
	{
		mainLableVisiblityObj.isVisible = doEnable;
		diffLabelVisiblityObj.isVisible = doEnable;

		upArrowVisiblityObj.isVisible = doEnable && result == ComparisonResult.HIGHER;
		downArrowVisiblityObj.isVisible = doEnable && result == ComparisonResult.LOWER;
	}

	public void setValues(int mainValue, int compareValue, bool isPercent = false)
	{
		// For example, mainValue 10 and compareValue 12 give HIGHER: a green "2" with an up arrow.
		// With isLowerBetter set, the same values give LOWER: red with a down arrow. HIGHER
		// therefore means better, not numerically larger.
		if (compareValue == mainValue)
		{
			result = ComparisonResult.EQUAL;
		}
		else
		{
			// Default to >
			result = (compareValue > mainValue) ? ComparisonResult.HIGHER : ComparisonResult.LOWER;

			// But check if lower is better.
			if (isLowerBetter)
			{
				result = (result == ComparisonResult.HIGHER) ? ComparisonResult.LOWER : ComparisonResult.HIGHER;
			}
		}

		upArrowVisiblityObj.isVisible = result == ComparisonResult.HIGHER;
		downArrowVisiblityObj.isVisible = result == ComparisonResult.LOWER;

		// The main label shows compareValue; mainValue appears only through the difference.
		mainLabelTextObj.textid = compareValue + (isPercent ? "%" : string.Empty);
		mainLabelTextObj.PollTextProperties();

		switch (result)
		{
			case ComparisonResult.EQUAL:
			{
				// An equal value shows grey dashes instead of a zero.
				diffLabelTextObj.bottomLeft = Color.gray;
				diffLabelTextObj.bottomRight = Color.gray;
				diffLabelTextObj.topLeft = Color.gray;
				diffLabelTextObj.topRight = Color.gray;
				diffLabelTextObj.textid = "- - -";
				break;
			}
			case ComparisonResult.HIGHER:
			{
				// The bottom corners are darkened to 80%, giving the text a vertical gradient.
				diffLabelTextObj.bottomLeft = Color.green * 0.8f;
				diffLabelTextObj.bottomRight = Color.green * 0.8f;
				diffLabelTextObj.topLeft = Color.green;
				diffLabelTextObj.topRight = Color.green;
				diffLabelTextObj.textid = Mathf.Abs(mainValue - compareValue) + (isPercent ? "%" : string.Empty);
				break;
			}
			case ComparisonResult.LOWER:
			{
				diffLabelTextObj.bottomLeft = Color.red * 0.8f;
				diffLabelTextObj.bottomRight = Color.red * 0.8f;
				diffLabelTextObj.topLeft = Color.red;
				diffLabelTextObj.topRight = Color.red;
				diffLabelTextObj.textid = Mathf.Abs(mainValue - compareValue) + (isPercent ? "%" : string.Empty);
				break;
			}
		}

		// Both polls are needed so the new text and the corner colours take effect.
		diffLabelTextObj.PollTextProperties();
		diffLabelTextObj.PollVertexColors();
	}
}
