/*
 * Builds a hidden panel with two buttons that supply boolean values to a ConditionController.
 * Initial stores the controller, draws both buttons under this panel's game object through the
 * controller's UI builder, and attaches a ButtonCondition to each. Each ButtonCondition carries
 * the shared UI buffer, this panel, the _boolean type and the button's label. Initial then hides
 * the panel; Show and Close only toggle the game object, and Pressing passes boolean values on to
 * the controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BooleanConditionController : PanelCondition
{
    public override void Initial(ConditionController mainController)
    {
        // Kept in the inherited field so Pressing can reach the controller's SetValue later.
        this.mainController = mainController;
        namePanel = "Булевские значения";

       GameObject buttonFalse = mainController.ui.UIBuilderCur.DrawButton(
          0.1f, //minWidth
          0.366f, //maxWidth
          0.4f, //minHeight
          0.666f, //maxHeight
          null, //backGround
          Color.grey, //pressedColor
          Color.grey, //selectedColor
          "Ложь", //textString
          gameObject, //parent
          FontStyle.Normal, //fontStyle
          "GamePlay_ConditionsController_SelectedConditions_Boolean_Button_False",//Text_ID
          14, //fontSize
          TextAnchor.MiddleCenter, //textAnchor
          Color.white);//textColor

        GameObject buttonTrue = mainController.ui.UIBuilderCur.DrawButton(
            0.6f, //minWidth
            0.366f, //maxWidth
            0.9f, //minHeight
            0.666f, //maxHeight
            null, //backGround
            Color.grey, //pressedColor
            Color.grey, //selectedColor
            "Истина", //textString
            gameObject, //parent
            FontStyle.Normal, //fontStyle
            "GamePlay_ConditionsController_SelectedConditions_Boolean_Button_True",//Text_ID
            14, //fontSize
            TextAnchor.MiddleCenter, //textAnchor
            Color.white);//textColor

        // Each ButtonCondition gets the button's own label as its value and this panel as its
        // owner; the buffer is passed by ref, so the field itself is handed over rather than its
        // current value.
        buttonFalse.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer,this, ConditionController.TypeValue._boolean, "Ложь");
        buttonTrue.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._boolean, "Истина");
        // Hides the finished panel; it stays hidden until Show is called.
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

    public override void Pressing(ConditionController.TypeValue typeValue,string value)
    {
        // Values of any other type are dropped here, so only _boolean values reach the controller
        // from this panel.
        if(typeValue==ConditionController.TypeValue._boolean)
            mainController.SetValue(typeValue, value);
    }
}
