using UnityEngine;

/// <summary>
/// Value or operator button of a condition panel; a click forwards its type and value to the panel.
/// </summary>
public class ButtonCondition : UIController
{
    #region Поля
    private PanelCondition panelController;
    /// <summary>
    /// Параметры кнопки
    /// </summary>
    ConditionController.TypeValue typeValue;
    ///<summary>
    ///Значение
    ///</summary>
    string value;
    #endregion
    #region Методы инициализации
    /// <summary>
    /// Инициализировать поиск и картинки панельки
    /// </summary>
    /// <param name="buffer">Буферная система проекта</param>
    /// <param name="panelController">Панелька условия</param>
    /// <param name="typeValue">Тип кнопки</param>
    /// <param name="value">Значение в кнопке</param>
    public void Initial(ref IBuffer buffer, PanelCondition panelController, ConditionController.TypeValue typeValue, string value)
    {
        // Registered for clicks only, with no keyboard input or key events.
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        // Добавляем панельку
        this.panelController = panelController;
        // Тип кнопки
        this.typeValue = typeValue;
        // Значение
        this.value = value;
    }
    #endregion
    #region Методы поведения контроллера
    /// <summary>
    /// Событие нажатия на кнопку
    /// </summary>
    public override void OnClick()
    {
        // The panel decides where the value is written, for example into the selected expression
        // field.
        this.panelController.Pressing(typeValue, value);
    }
    #endregion
}
