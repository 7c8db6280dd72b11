/*
 * Builds a scanner condition panel: a left panel of four direction buttons around a compass arrow,
 * and a right panel, hidden until a direction is picked, holding object-type and distance buttons.
 * A direction click stores its word in currentDirection, reveals the right panel and the arrow
 * label, and highlights only that button. Pressing joins the scanner name, the stored direction
 * and a value, and sends the result to the main controller. Initial must run before Show, Close or
 * any click, since they all use the objects it creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectorConditionController : PanelCondition
{
    /// <summary>
    /// Holds the caption of the last clicked direction button, and Pressing reads it. It stays null
    /// until a click, and Pressing would then build "Сканер.." followed by the value.
    /// </summary>
    public string currentDirection;
    private GameObject labelNext;

    private GameObject butObject; //тип объекта "врага" — enum
    private GameObject butDistance; //дистанция до объекта - int
    private GameObject butForward; //впереди
    private GameObject butLeft; //слева
    private GameObject butRight; //справа
    private GameObject butBackWard; //сзади

    private GameObject panelLeft;
    private GameObject panelRight;

    public override void Initial(ConditionController mainController)
    {
        this.mainController = mainController;

        //Заголовок
        var label = mainController.ui.UIBuilderCur.DrawText(0, 0.8f, 1, 1, "Сканер", gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Title", 30);

        //добавляем поле
        namePanel = "Сканер";

        //панель с левой кнопками
        panelLeft = mainController.ui.UIBuilderCur.DrawPanel(0, 0, 0.475f, 0.8f, this.gameObject, "GamePlay_ConditionsController_SelectedConditions_Detector_LeftPanel");

        //стрелка
        mainController.ui.UIBuilderCur.DrawImage(0.4087701f, 0.3680303f, 0.596415f, 0.6368081f, UIBuilder.getSpriteByName("Ukazatel-kompasa"), panelLeft, UIBuilder.orange,
            true, "GamePlay_ConditionsController_SelectedConditions_Detector_Arrow");

        //впереди
        butForward = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0.666f, 0.666f, 1, null, Color.grey, Color.grey, "Впереди", panelLeft,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Forward", textColor: Color.white);

        //влево
        butLeft = mainController.ui.UIBuilderCur.DrawButton(0, 0.333f, 0.333f, 0.666f, null, Color.grey, Color.grey, "Слева", panelLeft,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Left", textColor: Color.white);

        //вправо
        butRight = mainController.ui.UIBuilderCur.DrawButton(0.666f, 0.333f, 1, 0.666f, null, Color.grey, Color.grey, "Справа", panelLeft,
           FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Right", textColor: Color.white);

        //назад
        butBackWard = mainController.ui.UIBuilderCur.DrawButton(0.333f, 0f, 0.666f, 0.333f, null, Color.grey, Color.grey, "Сзади", panelLeft,
          FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Backwards", textColor: Color.white);

        //Панель с правой кнопками
        panelRight = mainController.ui.UIBuilderCur.DrawPanel(0.525f, 0, 1, 0.8f, this.gameObject, "GamePlay_ConditionsController_SelectedConditions_Detector_RightPanel");

        //-->
        labelNext = mainController.ui.UIBuilderCur.DrawText(0.525f, 0, 1, 0.8f, "-->", gameObject, string.Empty, Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_LabelNext", 40);
        // The arrow label stays hidden until a direction is chosen, matching the hidden right
        // panel.
        labelNext.SetActive(false);

        //тип объекта
        butObject = mainController.ui.UIBuilderCur.DrawButton(0.2f, 0.15f, 0.8f, 0.45f, null, Color.grey, Color.grey, "Тип объекта", panelRight,
           FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Object", textColor: Color.white);

        //расстояние до объекта
        butDistance = mainController.ui.UIBuilderCur.DrawButton(0.2f, 0.55f, 0.8f, 0.85f, null, Color.grey, Color.grey, "Расстояние до объекта", panelRight,
            FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Detector_Distance", textColor: Color.white);

        // Each right-panel button gets the shared UI buffer by ref, this panel and its value kind:
        // the enum object type here, and an integer for distance below.
        butObject.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._enumTypeObject, "объект");
        butDistance.AddComponent<ButtonCondition>().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "расстояние_до");

        //добавим листенеры на кнопки направлений
        panelRight.SetActive(false);

        // Every direction listener keeps the same order: store the direction, show the right
        // panel, grey out all buttons, then highlight its own. The reset must come before the
        // highlight, or it would wipe the new selection.
        butForward.GetComponent<Button>().onClick.AddListener(() =>
        {
            currentDirection = "Впереди";
            ActivePanelRight();
            ResetSelected();
            UIBuilder.SetColorButton(butForward.GetComponent<Button>(), Color.white);
            butForward.GetComponentInChildren<Text>().color = Color.black;
        });

        butLeft.GetComponent<Button>().onClick.AddListener(() =>
        {
            currentDirection = "Слева";
            ActivePanelRight();
            ResetSelected();
            UIBuilder.SetColorButton(butLeft.GetComponent<Button>(), Color.white);
            butLeft.GetComponentInChildren<Text>().color = Color.black;
        });

        butRight.GetComponent<Button>().onClick.AddListener(() =>
        {
            currentDirection = "Справа";
            ActivePanelRight();
            ResetSelected();
            UIBuilder.SetColorButton(butRight.GetComponent<Button>(), Color.white);
            butRight.GetComponentInChildren<Text>().color = Color.black;
        });
        butBackWard.GetComponent<Button>().onClick.AddListener(() =>
        {
            currentDirection = "Сзади";
            ActivePanelRight();
            ResetSelected();
            UIBuilder.SetColorButton(butBackWard.GetComponent<Button>(), Color.white);
            butBackWard.GetComponentInChildren<Text>().color = Color.black;
        });

        // Starts the panel hidden, so it appears only once Show is called.
        Close();
    }

    /// <summary>
    /// Restores all six buttons to grey with white text. currentDirection is left untouched, so the
    /// previous direction survives a reset.
    /// </summary>
    private void ResetSelected()
    {
        UIBuilder.SetColorButton(butForward.GetComponent<Button>(), Color.grey);
        butForward.GetComponentInChildren<Text>().color = Color.white;

        UIBuilder.SetColorButton(butLeft.GetComponent<Button>(), Color.grey);
        butLeft.GetComponentInChildren<Text>().color = Color.white;

        UIBuilder.SetColorButton(butRight.GetComponent<Button>(), Color.grey);
        butRight.GetComponentInChildren<Text>().color = Color.white;

        UIBuilder.SetColorButton(butBackWard.GetComponent<Button>(), Color.grey);
        butBackWard.GetComponentInChildren<Text>().color = Color.white;

        ///Правая панель
        UIBuilder.SetColorButton(butObject.GetComponent<Button>(), Color.grey);
        butObject.GetComponentInChildren<Text>().color = Color.white;

        UIBuilder.SetColorButton(butDistance.GetComponent<Button>(), Color.grey);
        butDistance.GetComponentInChildren<Text>().color = Color.white;
    }

    /// <summary>
    /// Shows the right panel together with the arrow label.
    /// </summary>
    private void ActivePanelRight()
    {
        labelNext.SetActive(true);
        panelRight.SetActive(true);
    }

    /// <summary>
    /// Each opening hides the right panel and arrow and clears highlights, so a direction must be
    /// clicked again before a value can be chosen.
    /// </summary>
    public override void Show()
    {
        this.gameObject.SetActive(true);
        labelNext.SetActive(false);
        panelRight.SetActive(false);

        ResetSelected();
    }

    /// <summary>
    /// Hides the panel and clears highlights, so a reopened panel starts unselected.
    /// </summary>
    public override void Close()
    {
        this.gameObject.SetActive(false);
        labelNext.SetActive(false);

        ResetSelected();
    }

    public override void Pressing(ConditionController.TypeValue typeValue, string value)
    {
        // Example: after clicking "Слева", a value of "5" becomes "Сканер.Слева.5", which is
        // passed on with its value kind unchanged.
        string result = "Сканер." + currentDirection + "." + value;

        mainController.SetValue(typeValue, result);  
    }
}
