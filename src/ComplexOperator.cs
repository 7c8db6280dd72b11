/*
 * Yellow clickable block that joins conditions with "или" or "и". Clicking it shows the arrow,
 * greys the background and asks ConditionController to open the operator panel. SetTypeOperator
 * then stores the choice and relabels the block. GetString turns the choice into "||" or "&&", and
 * Show reads those strings back.
 */
using Assets.Scripts.Game_States.Game_Play.View.Controllers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class ComplexOperator : UIController
{
    private GameObject arrow;
    private Image backGroundGO;
    private TypeOperator currentTypeOperator;
    public ConditionController mainController;
    private Text textGO;

    public void Initial(ConditionController mainController, Sprite operatorSprite, GameObject arrow)
    {
        base.Initial(ref mainController.ui.buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        this.mainController = mainController;
        this.arrow = arrow;
        backGroundGO = mainController.ui.UIBuilderCur.DrawImage(0, 0, 1, 1, operatorSprite, this.gameObject, Color.yellow, false, "GamePlay_ConditionsController_Operator_BackGround",true,true).GetComponent<Image>();
        textGO = mainController.ui.UIBuilderCur.DrawText(0f, 0f, 1f, 1f, "или/и", gameObject, "Untagged", UIBuilder.darkGrey, FontStyle.Normal, "GamePlay_ConditionsController_Operator_Text", 17, TextAnchor.MiddleCenter, false).GetComponent<Text>(); // Получение текста из UIBuilderCur
        textGO.font = mainController.ui.UIBuilderCur.codeFont; // Устанавливается определенный шрифт
        currentTypeOperator = TypeOperator.none;
    }

    /// <summary>
    /// Full once either operator has been chosen.
    /// </summary>
    public bool IsFull()
    {
        if (currentTypeOperator == TypeOperator.none)
            return false;
        return true;
    }

    /// <summary>
    /// Returns an empty string while no operator is chosen.
    /// </summary>
    public string GetString()
    {
        string resultString = string.Empty; // Создаем выходную строку

        // Выбор в какую сторону идти
        switch (currentTypeOperator)
        {
            case TypeOperator.none:
                break;
            case TypeOperator.or:
                resultString += "||";
                break;
            case TypeOperator.and:
                resultString += "&&";
                break;
        }
        return resultString;
    }

    /// <summary>
    /// Drops the choice and restores the placeholder label, unlike ResetSelected, which keeps the
    /// choice.
    /// </summary>
    public void Reset()
    {
        textGO.text = "или/и";
        currentTypeOperator = TypeOperator.none;
        backGroundGO.color = Color.yellow;
        textGO.color = UIBuilder.darkGrey;
        arrow.SetActive(false);
    }

    /// <summary>
    /// Removes only the selected look; the label turns black once an operator is chosen and dark
    /// grey while it is still the placeholder.
    /// </summary>
    public void ResetSelected()
    {
        arrow.SetActive(false);
        backGroundGO.color = Color.yellow;
        if (currentTypeOperator != TypeOperator.none)
            textGO.color = Color.black;
        else
            textGO.color = UIBuilder.darkGrey;
    }

    public override void OnClick()
    {
        arrow.SetActive(true);
        backGroundGO.color = Color.grey;
        textGO.color = Color.white;
        mainController.ShowPanelComplexOperator();
    }

    /// <summary>
    /// Any choice, none included, hides the arrow, restores the yellow background and turns the
    /// label grey.
    /// </summary>
    public void SetTypeOperator(TypeOperator newTypeOperator)
    {
        arrow.SetActive(false);
        currentTypeOperator = newTypeOperator;
        switch (currentTypeOperator)
        {
            case TypeOperator.none:
                textGO.text = "или/и";
                break;
            case TypeOperator.or:
                textGO.text = "или";
                break;
            case TypeOperator.and:
                textGO.text = "и";
                break;
        }
        backGroundGO.color = Color.yellow;
        textGO.color = Color.grey;
    }

    public enum TypeOperator
    {
        none,
        or,
        and
    }

    /// <summary>
    /// Any string other than "||" or "&amp;&amp;" leaves the current choice and look unchanged.
    /// </summary>
    public void Show(string newValue)
    {
        switch(newValue)
        {
            case "||":
                SetTypeOperator(TypeOperator.or);
                break;
            case "&&":
                SetTypeOperator(TypeOperator.and);
                break;
        }
    }
}
