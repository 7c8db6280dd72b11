/*
 * Offers six object types as a fixed two-row, three-column grid of buttons, each of which reports
 * an enum-typed value through ButtonCondition when pressed. Initial builds the title and both rows
 * once and hides the panel. Show and Close only toggle visibility, and Pressing hands the chosen
 * type and string to the ConditionController without filtering.
 */
using UnityEngine;
using UnityEngine.UI;


public class TypesObjectEnumConditionController : PanelCondition
{

    public TypesObjectEnumConditionController()
    {
    }

    /// <summary>
    /// Must run before Show, since it stores the controller that Pressing relies on.
    /// </summary>
    public override void Initial(ConditionController mainController)
    {
        this.mainController = mainController;

        #region Заголовок

        var titleText = this.mainController.ui.UIBuilderCur.DrawText(0.0f, 0.7f, 1f, 1f, "Типы объектов", base.gameObject, "Untagged",
            Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Title", 30, TextAnchor.MiddleCenter, false);

        #region Колонтикул

        namePanel = "Типы объектов";
        #endregion

        #endregion

        #region Первый ряд

        // Columns are 0.3 wide with 0.025 gaps, giving 0.025–0.325, 0.35–0.65 and 0.675–0.975. The
        // first row spans 0.45–0.75 vertically.
        GameObject mine = mainController.ui.UIBuilderCur.DrawButton(0.025f, 0.45f, 0.325f, 0.75f, null, Color.grey, Color.grey, "Мина", base.gameObject,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Trap", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject barrier = mainController.ui.UIBuilderCur.DrawButton(0.35f, 0.45f, 0.65f, 0.75f, null, Color.grey, Color.grey, "Барьер", base.gameObject,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Barrier", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject teleport = mainController.ui.UIBuilderCur.DrawButton(0.675f, 0.45f, 0.975f, 0.75f, null, Color.grey, Color.grey, "Телепорт", base.gameObject,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Teleport", 14, TextAnchor.MiddleCenter, Color.white);

        // Each value string equals the button's visible label, so changing a label without
        // changing its value here makes the two differ.
        mine.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Мина");
        barrier.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Барьер");
        teleport.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Телепорт");

        #endregion

        #region Второй ряд

        // The second row reuses the same three columns, placed lower at 0.05–0.35.
        GameObject switchTrap = mainController.ui.UIBuilderCur.DrawButton(0.025f, 0.05f, 0.325f, 0.35f, null, Color.grey, Color.grey, "Переключатель", base.gameObject,
           FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Switch", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject parasit = mainController.ui.UIBuilderCur.DrawButton(0.35f, 0.05f, 0.65f, 0.35f, null, Color.grey, Color.grey, "Паразит", base.gameObject,
          FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Parasite", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject crystal = mainController.ui.UIBuilderCur.DrawButton(0.675f, 0.05f, 0.975f, 0.35f, null, Color.grey, Color.grey, "Кристаллы", base.gameObject,
          FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_TypesObject_Crystals", 14, TextAnchor.MiddleCenter, Color.white);

        switchTrap.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Переключатель");
        parasit.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Паразит");
        crystal.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "Кристаллы");

        #endregion

        // The panel starts hidden, and Show later reveals the grid that is already built.
        this.Close();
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
    /// Forwards the type unchanged. Every button in this panel is created as _enumTypeObject.
    /// </summary>
    public override void Pressing(ConditionController.TypeValue typeValue, string value)
    {
        mainController.SetValue(typeValue, value);
    }


}
