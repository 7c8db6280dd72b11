using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Field of a condition being built: holds one operand or operator value and shows it in a yellow
/// box with a grey hint until something is written.
/// </summary>
public class ExpressionController : UIController, ISelectedExpression
{
    #region Поля
    private GameObject arrow;
    private Image backGroundGO;
    /// <summary>
    /// Признак сброса введенного оператора
    /// </summary>
    private bool isNotReset;
    /// <summary>
    /// Признак того, что поле относиться к оператору
    /// </summary>
    private bool isOperator;
    /// <summary>
    /// Главный панелькой
    /// </summary>
    private ComplexConditionController mainController;
    /// <summary>
    /// Текстовое поле выражения
    /// </summary>
    private Text textGO;
    /// <summary>
    /// Текстовое объяснение о предназначении операнда или оператора
    /// </summary>
    private GameObject textInfoGO;

    /// <summary>
    /// Выражения
    /// </summary>
    public ConditionController.ValueOperandAndOperator value;
    #endregion
    /// <summary>
    /// Назначить условие, как выбранное
    /// </summary>
    public void Selected()
    {
        // Задаем цвет фону
        backGroundGO.color = Color.grey;
        // Задаем цвет значению
        textGO.color = Color.white;
        // Убираем текстовое пояснение
        textInfoGO.SetActive(false);
        // Задаем стрелочку
        arrow.SetActive(true);
    }
    /// <summary>
    /// Сброс выбранного условия
    /// </summary>
    public void Reset()
    {
        // Убираем стрелочку
        arrow.SetActive(false);
        // Задаем цвет фону
        backGroundGO.color = Color.yellow;
        // Задаем цвет значению
        textGO.color = Color.black;
    }
    /// <summary>
    /// Записать значением
    /// </summary>
    /// <param name="newValue">Записываемое значение</param>
    public void Write(ConditionController.ValueOperandAndOperator newValue)
    {
        // Инициализируем для парса 
        int outNumber;
        // Встроенный блок для бэкспейса
        if (!this.isOperator && this.value.typeValue == ConditionController.TypeValue._integer && this.value.typeValue == newValue.typeValue)
        {
            // Typing digits appends only while the stored value parses as an integer and the
            // incoming one is a digit or Del (empty), so a field holding a variable name is replaced
            // instead of extended.
            if (int.TryParse(value.value, out outNumber) && (newValue.value == string.Empty || int.TryParse(newValue.value, out outNumber)))
            {
                this.textInfoGO.SetActive(false);

                // An empty integer value is the backspace signal: it drops the last digit rather
                // than clearing the field.
                if (newValue.value == string.Empty)
                {
                    StringBuilder sb = new StringBuilder(this.value.value);
                    // Guards against Remove on an empty string, where index -1 would throw.
                    if (sb.Length > 0)
                    {
                        sb.Remove(this.value.value.Length - 1, 1);
                        this.textGO.text = sb.ToString();
                    }
                }
                else
                {
                    this.textGO.text += newValue.value;
                }
                // The stored value follows the displayed text, so both stay equal after each
                // append or backspace.
                this.value.value = this.textGO.text;
                return;
            }
        }
        // фиксим типизацию, если у нас число и оператор
        if (this.isOperator)
        {
            // знаки сравнения всегда вставляются для сравнения, оставляем тип как есть

            if (newValue.typePanel == ConditionController.TypePanels.OperatorsCut || newValue.typePanel == ConditionController.TypePanels.complexOperators)
            {
                // A comparison operator keeps its own type only when the panel is integer;
                // otherwise it takes the panel's current type so the expression stays one type.
                if (this.mainController.typeValue != ConditionController.TypeValue._integer)
                {
                    newValue.typeValue = this.mainController.typeValue;
                }
            }
        }

        // Any other write replaces the whole value and pushes its type to the main panel, which
        // later operator writes read.
        this.value = newValue;
        this.mainController.SetType(this.value.typeValue);
        this.textInfoGO.SetActive(false);
        this.textGO.text = this.value.value;
    }

    #region Методы инициализации
    /// <summary>
    /// Инициализировать выражение
    /// </summary>
    /// <param name="mainController">Главная панелька</param>
    /// <param name="ui">Интерфейс игрового поля</param>
    /// <param name="isOperator">>Тип блока</param>
    /// <param name="nameExpression">Имя выражения</param>
    /// <param name="oparandOneSprite">Спрайт области</param>
    public void Initial(ComplexConditionController mainController, UIGamePlay ui, bool isOperator, string nameExpression, Sprite oparandOneSprite, TextAnchor aligment, GameObject arrow)
    {
        // Инициализируем переменные ui системы 
        base.Initial(ref ui.buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        // Главный контроллер
        this.mainController = mainController;
        // Стрелочка
        this.arrow = arrow;
        // Тип выражения
        this.isOperator = isOperator;
        // Фоновое заполнение
        this.backGroundGO = ui.UIBuilderCur.DrawImage(0, 0, 1, 1, oparandOneSprite, this.gameObject, Color.yellow, false, "GamePlay_ConditionsController_Condition_Operand_BackGround", true, true).GetComponent<Image>();
        // Текстовое поле
        if (!isOperator)
        {
            // Operand text gets a slight inset and leaves room at the bottom; operator text fills
            // the whole box.
            this.textGO = ui.UIBuilderCur.DrawText(0.01f, 0f, 0.99f, 0.9f, string.Empty, this.gameObject, "Untagged", Color.black, FontStyle.Normal, "GamePlay_ConditionsController_Condition_Operand_Text", 17, aligment, false).GetComponent<Text>();
        }
        else
        {
            this.textGO = ui.UIBuilderCur.DrawText(0, 0, 1, 1, string.Empty, this.gameObject, "Untagged", Color.black, FontStyle.Normal, "GamePlay_ConditionsController_Condition_Operand_Text", 17, aligment, false).GetComponent<Text>();
        }

        // Applied after either branch so both operand and operator fields use the code font.
        this.textGO.font = ui.UIBuilderCur.codeFont;
        // Текст подсказка
        this.textInfoGO = ui.UIBuilderCur.DrawText(0, 0, 1, 1, nameExpression, this.gameObject, "Untagged", UIBuilder.darkGrey, FontStyle.Normal, "GamePlay_ConditionsController_Condition_Operand_TextInfo", 14, TextAnchor.MiddleCenter, false);
        // Данные нашего условия
        this.value = new ConditionController.ValueOperandAndOperator(ConditionController.TypePanels.none, ConditionController.TypeValue.none, string.Empty);
        // Помечаем последний сброс, для дальнейшего бэкспэйса
        this.isNotReset = false;
    }
    #endregion

    #region Методы поведения
    /// <summary>
    /// Очистить поле
    /// </summary>
    public void Clear()
    {
        // Убираем стрелочку
        this.arrow.SetActive(false);
        // Убираем наш пример
        this.textGO.text = string.Empty;
        // Ставим текст
        this.textInfoGO.SetActive(true);
        // Сбрасывае значения
        this.value.value = string.Empty;
    }
    /// <summary>
    /// Выбор условия
    /// </summary>
    public override void OnClick()
    {
        // Selection is handled by the main panel, which decides what this field receives next.
        this.mainController.ChoseOperandOrOperator(this, this.isOperator);
    }
    #endregion

}
