/*
 * Builds a fixed panel of rangefinder readings: a compass with four absolute directions and a
 * pointer with four directions relative to the robot. Initial creates every button once and gives
 * each one, through ButtonCondition, an integer type and a dotted value that names the sensor and
 * the direction. The panel is then hidden until Show. Show and Close only toggle the GameObject,
 * because nothing here depends on the current player. Pressing passes integer selections on to the
 * ConditionController and drops anything else.
 */
using UnityEngine;
using UnityEngine.UI;


public class RangeFinderConditionController : PanelCondition {

    public RangeFinderConditionController()
    {
    }

    /// <summary>
    /// Must run once before Show. It stores the controller that Pressing later uses and builds all
    /// child objects under this panel's GameObject.
    /// </summary>
    public override void Initial(ConditionController mainController)
    {
        this.mainController = mainController;

        #region Заголовок

        var titleText = this.mainController.ui.UIBuilderCur.DrawText(0.5f, 0.8554115f, 1f, 0.951f, "Дальномер", base.gameObject, "Untagged",
            Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_Title", 24, TextAnchor.MiddleCenter, false);

        GameObject buttonLocal = this.mainController.ui.UIBuilderCur.DrawText(0, 0.749f, 0.4963996f, 0.9440281f ,"Локальный дальномер", 
            base.gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RelativelyTitle", 24,  TextAnchor.MiddleCenter );

        #region Колонтикул

        namePanel = "Дальномеры";
        #endregion

        #endregion

        #region Обработка компаса

        // The right panel, spanning about 0.53 to 0.97 of the width, holds the compass of absolute
        // directions.
        GameObject rightPanel = mainController.ui.UIBuilderCur.DrawPanel(0.5284811f, 0.05575351f, 0.9686694f, 0.717837f, base.gameObject, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RightPanel");

        // The compass image fills the centre cell of a 3x3 grid (0.333 to 0.666 on both axes). The
        // four buttons below take the middle cells of the edges around it.
        mainController.ui.UIBuilderCur.DrawImage(0.333f, 0.333f, 0.666f, 0.666f, UIBuilder.getSpriteByName("Compas"),
            rightPanel, Color.white, true, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_Compas", false, false);
        
        GameObject north = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0.666f, 0.666f, 1f, null, Color.grey, Color.grey, "Север", rightPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RightPanel_North", 14, TextAnchor.MiddleCenter, Color.white);

        // As drawn here, East takes the left-middle cell and West the right-middle cell. The value
        // strings follow the button labels, not the cell positions.
        GameObject east = mainController.ui.UIBuilderCur.DrawButton(0f, 0.333f, 0.333f, 0.6666f, null, Color.grey, Color.grey, "Восток", rightPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RightPanel_East", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject west = mainController.ui.UIBuilderCur.DrawButton(0.666f, 0.333f, 1f, 0.666f, null, Color.grey, Color.grey, "Запад", rightPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RightPanel_West", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject south = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0f, 0.666f, 0.333f, null, Color.grey, Color.grey, "Юг", rightPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_RightPanel_South", 14, TextAnchor.MiddleCenter, Color.white);


        // Each value joins the sensor name and the direction with a dot, for example
        // Дальномер.Север for north. All four are typed as integers, so Pressing lets them
        // through.
        north.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Дальномер.Север");
        east.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Дальномер.Восток");
        west.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Дальномер.Запад");
        south.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Дальномер.Юг");


        #endregion

        #region Обработка относительного компаса

        // The left panel repeats the right panel's 3x3 layout for directions relative to the
        // robot, with an orange pointer in the centre instead of a compass.
        GameObject leftPanel = mainController.ui.UIBuilderCur.DrawPanel(0.03274645f, 0.05575351f, 0.4556498f, 0.717837f, base.gameObject, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_LeftPanel");

        mainController.ui.UIBuilderCur.DrawImage(0.4087701f, 0.3680303f, 0.596415f, 0.6368081f, UIBuilder.getSpriteByName("Ukazatel-kompasa"),
            leftPanel, UIBuilder.orange, true, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_Arrow", false, false);

        GameObject forward = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0.666f, 0.666f, 1f, null, Color.grey, Color.grey, "Впереди", leftPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_LeftPanel_Forward", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject left = mainController.ui.UIBuilderCur.DrawButton(0f, 0.333f, 0.333f, 0.666f, null, Color.grey, Color.grey, "Слева", leftPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_LeftPanel_Left", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject right = mainController.ui.UIBuilderCur.DrawButton(0.666f, 0.333f, 1f, 0.666f, null, Color.grey, Color.grey, "Справа", leftPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_LeftPanel_Right", 14, TextAnchor.MiddleCenter, Color.white);

        GameObject backward = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0f, 0.666f, 0.333f, null, Color.grey, Color.grey, "Сзади", leftPanel,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_RangeFinder_LeftPanel_Backward", 14, TextAnchor.MiddleCenter, Color.white);


        // Relative readings use the Локальный_Дальномер prefix, which keeps them distinct from the
        // absolute readings that share the same layout.
        forward.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Локальный_Дальномер.Впереди");
        left.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Локальный_Дальномер.Слева");
        right.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Локальный_Дальномер.Справа");
        backward.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Локальный_Дальномер.Сзади");

        #endregion


        // The panel starts hidden. Its content is not rebuilt after this point.
        this.Close();
    }

    /// <summary>
    /// No redraw is needed, because nothing built in Initial depends on the current game state.
    /// </summary>
    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only integer selections are forwarded. Every button in this panel is created with the
    /// integer type, and a value of any other type is dropped without effect.
    /// </summary>
    public override void Pressing(ConditionController.TypeValue typeValue, string value)
    {
        if (typeValue == ConditionController.TypeValue._integer)
        {
            mainController.SetValue(typeValue, value);
        }
    }
}
