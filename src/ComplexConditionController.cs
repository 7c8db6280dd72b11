/*
 * Drives the editor for one comparison made of two operands and an operator, each held in its own
 * ExpressionController panel created in Initial. typeValue decides which input panels
 * ChoseOperandOrOperator asks the owning ConditionController to offer for the selected operand or
 * operator, and SetType clears the other expressions when that type changes. GetString renders the
 * finished comparison as code, putting the player name in front of dotted values, while
 * GetStringStatus returns the raw text. Show works the other way: it parses a stored comparison,
 * infers its type from the first operand and writes the three parts back into the panels. Initial
 * must run first, since every other method reads the three panels it creates.
 */
using Assets.Scripts.Game_States.Game_Play.View.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComplexConditionController : MonoBehaviour
{
    /// <summary>
    /// Panel last chosen for input; SetType leaves this one uncleared.
    /// </summary>
    private ExpressionController currentExpression;
    private ConditionController mainController;
    private ExpressionController operandOne;
    private ExpressionController operandTwo;
    private ExpressionController operatorMain;
    /// <summary>
    /// Value kind of the comparison; none after Initial and Reset, and it controls which panels
    /// ChoseOperandOrOperator offers.
    /// </summary>
    public ConditionController.TypeValue typeValue;

    public void Initial(ConditionController mainController, Sprite oparandOneSprite, Sprite oparandTwoSprite, Sprite operatorSprite, GameObject arrowOne, GameObject arrowTwo, GameObject arrowThree)
    {
        this.mainController = mainController;
        GameObject gopanelOne = mainController.ui.UIBuilderCur.DrawPanel(0.0077f, 0.02863502f, 0.4492222f, 0.971365f, gameObject, "GamePlay_ConditionsController_ComplexCondition_Panel_One");
        operandOne = gopanelOne.AddComponent<ExpressionController>();
        operandOne.Initial(this, mainController.ui, false, "Операнд 1", oparandOneSprite, TextAnchor.MiddleCenter, arrowOne);
        GameObject gopanelTwo = mainController.ui.UIBuilderCur.DrawPanel(0.554f, 0.03863502f, 0.9903889f, 0.971365f, gameObject, "GamePlay_ConditionsController_ComplexCondition_Panel_Two");
        operandTwo = gopanelTwo.AddComponent<ExpressionController>();
        operandTwo.Initial(this, mainController.ui, false, "Операнд 2", oparandTwoSprite, TextAnchor.MiddleCenter, arrowTwo);
        GameObject operatorGo = mainController.ui.UIBuilderCur.DrawPanel(0.462f, 0f, 0.541f, 1f, gameObject, "GamePlay_ConditionsController_Operator_Panel");
        operatorMain = operatorGo.AddComponent<ExpressionController>();
        operatorMain.Initial(this, mainController.ui, true, "Оператор", operatorSprite, TextAnchor.MiddleCenter, arrowThree);
        this.typeValue = ConditionController.TypeValue.none;
    }

    /// <summary>
    /// A changed type clears every expression except the one being edited; setting the same type
    /// again changes nothing.
    /// </summary>
    public void SetType(ConditionController.TypeValue typeValue)
    {
        if (this.typeValue != typeValue)
        {
            if (currentExpression != operandOne) operandOne.Clear();
            if (currentExpression != operandTwo) operandTwo.Clear();
            if (currentExpression != operatorMain) operatorMain.Clear();
            this.typeValue = typeValue;
        }
    }

    /// <summary>
    /// Remembers the chosen expression and asks the main controller to open the panels allowed for
    /// it. Operands of a _boolean comparison get an empty list. For the operator, none and _integer
    /// allow OperatorsFull, while _boolean and _enumTypeObject allow only OperatorsCut.
    /// </summary>
    public void ChoseOperandOrOperator(ExpressionController currentExpression, bool isOperator)
    {
        this.currentExpression = currentExpression;
        List<ConditionController.TypePanels> awaitedPanels = new List<ConditionController.TypePanels>();
        if (!isOperator)
            switch (this.typeValue)
            {
                // With no type yet, operands may come from every source, object kinds included;
                // once the type is _integer, object kinds are no longer offered.
                case ConditionController.TypeValue.none:
                    awaitedPanels.Add(ConditionController.TypePanels.numbers);
                    awaitedPanels.Add(ConditionController.TypePanels.detector);
                    awaitedPanels.Add(ConditionController.TypePanels.parametrs);
                    awaitedPanels.Add(ConditionController.TypePanels.RangeFinders);
                    awaitedPanels.Add(ConditionController.TypePanels.enumTypeObject);
                    awaitedPanels.Add(ConditionController.TypePanels.variables);
                    break;
                case ConditionController.TypeValue._integer:
                    awaitedPanels.Add(ConditionController.TypePanels.numbers);
                    awaitedPanels.Add(ConditionController.TypePanels.detector);
                    awaitedPanels.Add(ConditionController.TypePanels.parametrs);
                    awaitedPanels.Add(ConditionController.TypePanels.RangeFinders);
                    awaitedPanels.Add(ConditionController.TypePanels.variables);
                    break;
                case ConditionController.TypeValue._boolean:
                    break;
                case ConditionController.TypeValue._enumTypeObject:
                    awaitedPanels.Add(ConditionController.TypePanels.enumTypeObject);
                    awaitedPanels.Add(ConditionController.TypePanels.detector);
                    break;
            }
        else
            switch (this.typeValue)
            {
                case ConditionController.TypeValue.none:
                case ConditionController.TypeValue._integer:
                    awaitedPanels.Add(ConditionController.TypePanels.OperatorsFull);
                    break;
                case ConditionController.TypeValue._boolean:
                    awaitedPanels.Add(ConditionController.TypePanels.OperatorsCut);
                    break;
                case ConditionController.TypeValue._enumTypeObject:
                    awaitedPanels.Add(ConditionController.TypePanels.OperatorsCut);
                    break;
            }

        mainController.SelectedExpression(currentExpression, awaitedPanels);
    }

    /// <summary>
    /// The six object kinds count as plain values, not variables; any other single word is treated
    /// as a variable name.
    /// </summary>
    private bool IsVariables(string data)
    {
        bool res = false;
        switch (data)
        {
            case "Мина":
            case "Барьер":
            case "Телепорт":
            case "Переключатель":
            case "Паразит":
            case "Кристаллы":
                res = false;
                break;
            default:
                res = true;
                break;
        }

        return res;
    }

    /// <summary>
    /// Builds "first op second" as code. An integer operand is written as it is. A dot-free operand
    /// is written as it is when the comparison is of object type, or when it is not one of the six
    /// object kinds. Anything else gets namePlayer and a dot in front. Example with namePlayer
    /// "Bot": "Дальномер.X" becomes "Bot.Дальномер.X" and "5" stays "5". "Мина" stays "Мина" under
    /// _enumTypeObject but becomes "Bot.Мина" under _integer.
    /// </summary>
    public string GetString(string namePlayer)
    {
        string resultString = string.Empty;

        string firstValue = operandOne.value.value;
        string secondValue = operandTwo.value.value;
        string op = operatorMain.value.value;
        int a;

        if (!int.TryParse(firstValue, out a))
        {
            if (typeValue == ConditionController.TypeValue._enumTypeObject && firstValue.Split('.').Length == 1)
                resultString += firstValue;
            else if ((firstValue.Split('.').Length == 1) && IsVariables(firstValue))
                resultString += operandOne.value.value;
            else
                resultString += namePlayer + "." + firstValue;
        }
        else
            resultString += firstValue;

        resultString += " " + op + " ";

        // The second operand follows the same rules as the first.
        if (!int.TryParse(secondValue, out a))
        {
            if (typeValue == ConditionController.TypeValue._enumTypeObject && secondValue.Split('.').Length == 1)
                resultString += secondValue;
            else if ((secondValue.Split('.').Length == 1) && IsVariables(secondValue))
                resultString += operandTwo.value.value;
            else
                resultString += namePlayer + "." + secondValue;
        }
        else
            resultString += secondValue;
        return resultString;
    }

    /// <summary>
    /// Raw text of the three parts, with no player prefix and no integer or object checks.
    /// </summary>
    public string GetStringStatus()
    {
        string resultString = string.Empty;

        string firstValue = operandOne.value.value;
        string secondValue = operandTwo.value.value;
        string op = operatorMain.value.value;

        resultString += firstValue;
        resultString += " " + op + " ";
        resultString += secondValue;
        return resultString;
    }

    /// <summary>
    /// True only when both operands and the operator all hold text.
    /// </summary>
    public bool IsFull()
    {
        bool flag = true;
        string firstValue = operandOne.value.value;
        string secondValue = operandTwo.value.value;
        string op = operatorMain.value.value;
        if (firstValue == string.Empty) flag = false;
        if (secondValue == string.Empty) flag = false;
        if (op == string.Empty) flag = false;
        return flag;
    }

    /// <summary>
    /// If all three parts are empty, operand one is selected. Otherwise each empty part is selected
    /// in turn (operand one, operand two, operator), so the last empty one becomes
    /// currentExpression and makes the last panel request. Example: with only the operator filled,
    /// operand one and then operand two are chosen, leaving operand two selected. With all three
    /// filled, nothing is selected.
    /// </summary>
    public void SelectedEmptyExpression()
    {
        bool flag = true;
        string firstValue = operandOne.value.value;
        string secondValue = operandTwo.value.value;
        string op = operatorMain.value.value;
        if (firstValue != string.Empty) flag = false;
        if (secondValue != string.Empty) flag = false;
        if (op != string.Empty) flag = false;
        if (flag)
            ChoseOperandOrOperator(operandOne, false);
        else
        {
            if (firstValue == string.Empty)
                ChoseOperandOrOperator(operandOne, false);
            if (secondValue == string.Empty)
                ChoseOperandOrOperator(operandTwo, false);
            if (op == string.Empty)
                ChoseOperandOrOperator(operatorMain, true);
        }
    }

    /// <summary>
    /// Unlike SetType, this also clears the expression currently being edited.
    /// </summary>
    public void Reset()
    {
        typeValue = ConditionController.TypeValue.none;
        operandOne.Reset();
        operandOne.Clear();
        operandTwo.Reset();
        operandTwo.Clear();
        operatorMain.Reset();
        operatorMain.Clear();
    }

    /// <summary>
    /// Loads a stored comparison into the panels. The type comes from the first operand only. A
    /// leading integer gives _integer, and a single "Истина" or "Ложь" gives _boolean. A single
    /// object kind gives _enumTypeObject, and any other single word gives _integer.
    /// </summary>
    public void Show(string oneCondition, string _operator, string twoCondition)
    {
        ConditionController.TypeValue _typeValue = ConditionController.TypeValue.none;
        // Splits into at most three parts, so "Bot.Сканер.Слева.объект" gives owner, device and
        // "Слева.объект": further dots stay in the third part.
        string[] oneConditionArray = oneCondition.Split("." .ToArray(), 3);
        string[] twoConditionArray = twoCondition.Split("." .ToArray(), 3);
        int oneConditionLength = oneConditionArray.Length;
        int twoConditionLength = twoConditionArray.Length;
        string conditionOperator = _operator;
        bool selectedPlayer = false;
        int tryInt;

        if (int.TryParse(oneConditionArray[0], out tryInt))
        {
            _typeValue = ConditionController.TypeValue._integer;
        }
        else if (oneConditionArray.Length == 1)
        {
            if (oneConditionArray[0] == "Ложь" || oneConditionArray[0] == "Истина")
                _typeValue = ConditionController.TypeValue._boolean;
            else
                switch (oneConditionArray[0])
                {
                    case "Мина":
                    case "Барьер":
                    case "Телепорт":
                    case "Переключатель":
                    case "Паразит":
                    case "Кристаллы":
                        _typeValue = ConditionController.TypeValue._enumTypeObject;
                        break;
                    default:
                        _typeValue = ConditionController.TypeValue._integer;
                        break;
                }
        }
        else
        {
            // For dotted values the second part names the device. A scanner value ending in
            // ".объект" is of object type, and one ending in ".расстояние_до" is an integer; both
            // range finder kinds give integers. Other dotted forms keep none.
            if (oneConditionArray[1] == ("Сканер"))
            {
                if (oneConditionArray[2].EndsWith(".объект"))
                {
                    _typeValue = ConditionController.TypeValue._enumTypeObject;
                    selectedPlayer = true;
                }

                if (oneConditionArray[2].EndsWith(".расстояние_до"))
                {
                    _typeValue = ConditionController.TypeValue._integer;
                    selectedPlayer = true;
                }

            }

            if (oneConditionArray[1] == ("Дальномер"))
            {
                _typeValue = ConditionController.TypeValue._integer;
                selectedPlayer = true;
            }

            if (oneConditionArray[1] == ("Локальный_Дальномер"))
            {
                _typeValue = ConditionController.TypeValue._integer;
                selectedPlayer = true;
            }

            // A first part of "Здоровье", "Заряд", "Истина" or "Ложь" gives _integer, replacing
            // any type set by the device checks above.
            if (oneConditionArray[0] == ("Здоровье") || oneConditionArray[0] == ("Заряд"))
                _typeValue = ConditionController.TypeValue._integer;

            if (oneConditionArray[0] == ("Ложь") || oneConditionArray[0] == ("Истина"))
                _typeValue = ConditionController.TypeValue._integer;
        }


        // For dotted values the first part is dropped and the rest rejoined. For example,
        // "Bot.Сканер.Слева.объект" becomes "Сканер.Слева.объект", which GetString later prefixes
        // with the player name again.
        if (oneConditionArray.Length > 1)
        {
            oneCondition = string.Empty;
            for (int i = 1; i < oneConditionArray.Length; i++)
            {
                if (i != 1)
                    oneCondition += '.';
                oneCondition += oneConditionArray[i];
            }
        }

        // The second operand is trimmed the same way, but its content never affects the inferred
        // type.
        if (twoConditionArray.Length > 1)
        {
            twoCondition = string.Empty;
            for (int i = 1; i < twoConditionArray.Length; i++)
            {
                if (i != 1)
                    twoCondition += '.';
                twoCondition += twoConditionArray[i];
            }
        }

        // The type is assigned directly rather than through SetType, so no panel is cleared before
        // the three values are written.
        typeValue = _typeValue;

        operatorMain.Write(new ConditionController.ValueOperandAndOperator(ConditionController.TypePanels.none, _typeValue, _operator));
        operandOne.Write(new ConditionController.ValueOperandAndOperator(ConditionController.TypePanels.none, _typeValue, oneCondition));
        operandTwo.Write(new ConditionController.ValueOperandAndOperator(ConditionController.TypePanels.none, _typeValue, twoCondition));
    }
}
