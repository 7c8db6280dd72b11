/*
 * Builds a hidden panel of three buttons for joining conditions with a complex operator. Initial
 * stores the controller and draws Or, And and Cancel buttons under this panel's game object
 * through the controller's UI builder. It wires each click straight to SaveComplexOperator with
 * or, and, or none, then hides the panel. Show and Close only toggle the game object's active
 * state, and Pressing forwards any typed value to the controller's SetValue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ComplexOperatorsConditionController : PanelCondition
{
     public override void Initial(ConditionController mainController)
    {
        this.mainController = mainController;
        namePanel = "Операторы";
        GameObject buttonOr = mainController.ui.UIBuilderCur.DrawButton(
           0.15f, //minWidth
           0.366f, //maxWidth
           0.4f, //minHeight
           0.666f, //maxHeight
           null, //backGround
           Color.grey, //pressedColor
           Color.grey, //selectedColor
           "Или", //textString
           gameObject, //parent
           FontStyle.Normal, //fontStyle
           "GamePlay_ConditionsController_SelectedConditions_ComplexOperators_Or",//Text_ID
           22, //fontSize
           TextAnchor.MiddleCenter, //textAnchor
           Color.white);//textColor

        GameObject buttonAnd = mainController.ui.UIBuilderCur.DrawButton(
            0.45f, //minWidth
            0.366f, //maxWidth
            0.7f, //minHeight
            0.666f, //maxHeight
            null, //backGround
            Color.grey, //pressedColor
            Color.grey, //selectedColor
            "И", //textString
            gameObject, //parent
            FontStyle.Normal, //fontStyle
            "GamePlay_ConditionsController_SelectedConditions_ComplexOperators_And",//Text_ID
            22, //fontSize
            TextAnchor.MiddleCenter, //textAnchor
            Color.white);//textColor

        GameObject buttonCancel = mainController.ui.UIBuilderCur.DrawButton(
            0.75f, //minWidth
            0.166f, //maxWidth
            0.95f, //minHeight
            0.466f, //maxHeight
            null, //backGround
            Color.grey, //pressedColor
            Color.grey, //selectedColor
            "Отменить", //textString
            gameObject, //parent
            FontStyle.Normal, //fontStyle
            "GamePlay_ConditionsController_SelectedConditions_ComplexOperators_Cancel",//Text_ID
            22, //fontSize
            TextAnchor.MiddleCenter, //textAnchor
            Color.white);//textColor


        // Unlike the boolean panel, these buttons use no ButtonCondition and never go through
        // Pressing; each listener calls the mainController passed to Initial directly.
        buttonOr.GetComponent<Button>().onClick.AddListener(()=> { mainController.SaveComplexOperator(ComplexOperator.TypeOperator.or); });
        buttonAnd.GetComponent<Button>().onClick.AddListener(() => { mainController.SaveComplexOperator(ComplexOperator.TypeOperator.and); });
        // Cancel has no separate action; it saves the operator none through the same method as Or
        // and And.
        buttonCancel.GetComponent<Button>().onClick.AddListener(() => { mainController.SaveComplexOperator(ComplexOperator.TypeOperator.none); });

        // Hides the panel once its buttons are wired, so it appears only after Show is called.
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

    public override void Pressing(ConditionController.TypeValue typeValue, string value)
    {
        // There is no type check here, so every value type that reaches this panel is forwarded,
        // whereas the boolean panel passes on only _boolean.
        mainController.SetValue(typeValue, value);
    }
}
