using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Подсказки UIBuilder, их показывает PopUpWindow.
/// </summary>
public partial class UIBuilder
{
    /// <summary>
    /// Показывает text над target, пока на нём указатель (тексты: dictionaryTitles).
    /// </summary>
    public static void AddUpTitle(GameObject target, string text)
    {
        AddTrigger(target, EventTriggerType.PointerEnter, data => PopUpWindow.ShowUpWindowObject(target, text));
        AddTrigger(target, EventTriggerType.PointerExit, data => PopUpWindow.CloseUpWindowObject());
    }
}
