/*
 * Builds a keypad of ten digit buttons and a delete button inside this panel's game object, and
 * passes their presses on to the shared ConditionController. Initial must run first. It stores the
 * controller that Pressing later uses and draws every button through the controller's UI builder.
 * It tags each button with a ButtonCondition holding a reference to the UI buffer, this panel, the
 * _integer type and the string to send, then hides the panel. Show and Close only toggle the game
 * object's active state, so the panel stays hidden until Show is called.
 */
#region API
using UnityEngine;
using UnityEngine.UI;
#endregion
/// <summary>
/// mainController and namePanel are inherited from PanelCondition and are both set in Initial.
/// </summary>
public class NumbersPanelCondition : PanelCondition{
public NumbersPanelCondition()
    {
    }
/// <summary>
/// mainController is assigned before any button is drawn, because every DrawButton call goes
/// through mainController.ui. The digit keys form a 3-by-3 grid. By the first and third arguments
/// the columns span 0.05–0.25, 0.4–0.6 and 0.75–0.95. The rows step by 0.232 in the second and
/// fourth arguments: 1 at 0.304–0.454, 4 at 0.536–0.686 and 7 at 0.768–0.918.
/// </summary>
public override void Initial(ConditionController mainController){
		this.mainController = mainController;
		namePanel = "Числа";
		// 0 sits alone in the middle column of the lowest band, 0.08–0.23, which it shares with
		// Del.
		mainController.ui.UIBuilderCur.DrawButton(0.4f, 0.08000001f, 0.6f, 0.23f, null, Color.grey, Color.grey, "0", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_0", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "0");
		mainController.ui.UIBuilderCur.DrawButton(0.05f, 0.304f, 0.250528f, 0.454f, null, Color.grey, Color.grey, "1", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_1", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "1");
		mainController.ui.UIBuilderCur.DrawButton(0.4f, 0.304f, 0.6f, 0.454f, null, Color.grey, Color.grey, "2", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_2", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "2");

		mainController.ui.UIBuilderCur.DrawButton(0.75f, 0.304f, 0.95f, 0.454f, null, Color.grey, Color.grey, "3", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_3", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "3");
		mainController.ui.UIBuilderCur.DrawButton(0.05f, 0.536f, 0.250528f, 0.686f, null, Color.grey, Color.grey, "4", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_4", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "4");
		mainController.ui.UIBuilderCur.DrawButton(0.4f, 0.536f, 0.6f, 0.686f, null, Color.grey, Color.grey, "5", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_5", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "5");

		mainController.ui.UIBuilderCur.DrawButton(0.75f, 0.536f, 0.95f, 0.686f, null, Color.grey, Color.grey, "6", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_6", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "6");
		mainController.ui.UIBuilderCur.DrawButton(0.05f, 0.768f, 0.250528f, 0.918f, null, Color.grey, Color.grey, "7", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_7", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "7");
		mainController.ui.UIBuilderCur.DrawButton(0.4f, 0.768f, 0.6f, 0.918f, null, Color.grey, Color.grey, "8", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_8", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "8");
		mainController.ui.UIBuilderCur.DrawButton(0.75f, 0.768f, 0.95f, 0.918f, null, Color.grey, Color.grey, "9", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_9", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "9");
		// Del is tagged _integer like the digits, so it passes Pressing's filter. Its value is
		// string.Empty, which is the only thing SetValue receives that tells it apart from a
		// digit.
		mainController.ui.UIBuilderCur.DrawButton(0.75f, 0.08000001f, 0.95f, 0.23f, null, Color.grey, Color.grey, "Del", gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_Delete", 20, TextAnchor.MiddleCenter, Color.white).AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, string.Empty);
		// Hides the freshly built panel, so a caller must use Show to display it.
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
	/// Forwards a press only when its type is _integer, which every button built here carries; a
	/// press of any other type is dropped silently.
	/// </summary>
	public override void Pressing (ConditionController.TypeValue typeValue, string value)
	{
		if (typeValue == ConditionController.TypeValue._integer) {
				mainController.SetValue (typeValue, value);
		}
	}
}
