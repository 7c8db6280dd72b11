/*
 * Builds the full comparison-operator panel with six buttons (<, >, <=, >=, != and ==) and
 * forwards each press to the ConditionController as an _integer value. Initial stores the
 * controller, draws the buttons in two columns and three rows, and hides the panel. Show and Close
 * toggle the game object. != and == are tagged _integer here but _boolean in the two-button
 * operator panel. So the same operator text reaches SetValue with a different type depending on
 * which panel sent it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OperatorsFullConditionController : PanelCondition {
    public OperatorsFullConditionController()
    {
    }
	public override void Initial(ConditionController mainController){
		this.mainController = mainController;
		namePanel = "Операторы";
		
		// By the second and fourth arguments, the band 0.7–1 holds < and >, 0.366–0.666 holds <=
		// and >=, and 0.033–0.333 holds != and ==. The two columns are 0–0.3 and 0.5–0.8.
		mainController.ui.UIBuilderCur.DrawButton(0f, 0.7f, 0.3f, 1f, null, Color.grey, Color.grey, "<", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_StrictlyLess", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "<");
			
		mainController.ui.UIBuilderCur.DrawButton(0f, 0.366f, 0.3f, 0.666f, null, Color.grey, Color.grey, "<=", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Less", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "<=");

		// The string sent is the operator text itself, not the object name, so SetValue receives
		// ">=" from this button.
		mainController.ui.UIBuilderCur.DrawButton(0.5f, 0.366f, 0.8f, 0.666f, null, Color.grey, Color.grey, ">=", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_StrictlyGreater", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, ">=");
			
		mainController.ui.UIBuilderCur.DrawButton(0.5f, 0.7f, 0.8f, 1f, null, Color.grey, Color.grey, ">", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Greater", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, ">");	


		mainController.ui.UIBuilderCur.DrawButton(0f, 0.033f, 0.3f, 0.333f, null, Color.grey, Color.grey, "!=", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_NotEqual", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "!=");

		mainController.ui.UIBuilderCur.DrawButton(0.5f, 0.033f, 0.8f, 0.333f, null, Color.grey, Color.grey, "==", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Equal", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "==");
		Close();
    }
	
public override void Show()
    {
        gameObject.SetActive(true);
    }
	
public override void Close()
    {
        gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Passes on only _integer presses, the type every button in this panel carries.
	/// </summary>
	public override void Pressing (ConditionController.TypeValue typeValue, string value)
	{
		if (typeValue == ConditionController.TypeValue._integer) {
				mainController.SetValue (typeValue, value);
		}
	}
}
