/*
 * Base for condition panels: subclasses build their UI in Initial, toggle it with Show and Close,
 * and receive chosen values through Pressing.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PanelCondition : MonoBehaviour
{
    protected ConditionController mainController;
    public string namePanel;

    public abstract void Show();

    public abstract void Close();

    public abstract void Initial(ConditionController mainController);

    public abstract void Pressing(ConditionController.TypeValue typeValue,string value);
}
