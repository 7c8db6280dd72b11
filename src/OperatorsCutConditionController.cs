/*
 * Builds a two-button operator panel offering only != and ==, both tagged _boolean, and forwards
 * their presses to the ConditionController. Initial stores the controller, draws the buttons and
 * leaves the panel hidden until Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class OperatorsCutConditionController : PanelCondition {
    public OperatorsCutConditionController()
    {
    }
	public override void Initial(ConditionController mainController){
		this.mainController = mainController;
		namePanel = "Операторы";

		// Both buttons sit in the 0.366–0.666 band, the same band the middle row uses in the full
		// operator panel.
		mainController.ui.UIBuilderCur.DrawButton(0f, 0.366f, 0.3f, 0.666f, null, Color.grey, Color.grey, "!=", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsCut_Button_NotEqual", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._boolean, "!=");

		mainController.ui.UIBuilderCur.DrawButton(0.5f, 0.366f, 0.8f, 0.666f, null, Color.grey, Color.grey, "==", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_OperatorsCut_Button_Equal", 22, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._boolean, "==");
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
	/// Accepts only _boolean presses, while the number panel accepts only _integer ones.
	/// </summary>
	public override void Pressing (ConditionController.TypeValue typeValue, string value)
	{
		if (typeValue == ConditionController.TypeValue._boolean) {
				mainController.SetValue (typeValue, value);
		}
	}
}
