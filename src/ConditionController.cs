/*
 * Builds and runs a condition editor window in which up to two three-part expression rows, joined
 * by one connecting operator, are assembled into one condition string. `Initial` draws every
 * frame, arrow, value panel and button through `UIBuilderCur` and fills the lists and dictionaries
 * that every other method indexes, so it must run first. `SelectedExpression` marks an operand and
 * opens the value panels it allows. `SetValue` writes a chosen value into that operand and moves
 * the selection to the next empty row. `IsFull`, `GetString` and `GetStringStatus` then read the
 * result. The selected operand, the allowed panel list and `CurrentPanel` are shared state that
 * these calls read and update in turn.
 */
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Conditions.PanelsCondition;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Index 0 of the row list is always the upper row and index 1 the lower row, and the operator list
/// holds one element, because `Initial` adds them in that order. Every method below indexes them
/// directly and so throws if `Initial` has not run.
/// </summary>
public class ConditionController : MonoBehaviour
{
    //общие компоненты для всех вариаций выражения
    public Text textCondition;

    public GameObject textMainTitle;
    public GameObject textPrevTitle;
    public GameObject textNextTitle;
    /// <summary>
    /// Supplies the `UIBuilderCur` drawing helper that `Initial` uses for every element; it is
    /// overwritten by the argument passed to `Initial`.
    /// </summary>
    public UIGamePlay ui;

    //словарь всех панелек, которые изпользеутся в системе условий
    private Dictionary<TypePanels, Button> arrayButtons;
    /// <summary>
    /// One content panel per `TypePanels` key except `none`, all stacked in the same area so that
    /// only one is visible at a time; the button map above it holds only the six keys that have
    /// category buttons.
    /// </summary>
    private Dictionary<TypePanels, PanelCondition> arrayPanels;

    //двухуровневые выражения, которые потом объединяются в одну конечно строку
    private List<ComplexConditionController> complexConditionControllers;

    //компоненты для целой панели, выполняет функцию заменого одному условию
    private List<ComplexOperator> complexOperators;

    //перечень доступных панек для операнда, которые представляются в виде кнопок
    private List<TypePanels> currentAccessPanels;

    //текущий номер панельки
    private int currentIndexPanel;

    /// <summary>
    /// Target of every `SetValue` write; it stays null until the first `SelectedExpression`, so a
    /// value written before then throws.
    /// </summary>
    private ISelectedExpression currentSelectedOperand;

    //Элементы окна для операндов и операторов
    private Image frameOpranadeUpLeft;
    /// <summary>
    /// The lower operand frames and the second operator frame below are toggled as a group by
    /// `SetActiveTwoOperands` whenever the second row appears or disappears.
    /// </summary>
    private Image frameOpranadeUpRight;
    private Image frameOpranadeDownLeft;
    private Image frameOpranadeDownRight;
    private Image frameOperatorOne;
    private Image frameOperatorTwo;
    /// <summary>
    /// Frame sized to exactly match the panel of the connecting operator, so it outlines that
    /// control.
    /// </summary>
    private Image frameOperatorComplex;
    private Image framePole;
    private Image frameBackground;
    private GameObject panelConditions;

    //панелька для выбора выражения
    private GameObject panelSelectedConditions;

    /// <summary>
    /// Receives `ConditionClose` from both the Apply and the Cancel handlers.
    /// </summary>
    private UIWindowConstructController parentController;
    /// <summary>
    /// Holds the shared background and arrow objects that `SetActiveObject` finds by name and
    /// toggles together with this window.
    /// </summary>
    private GameObject parentMain;
    /// <summary>
    /// Tags each value written in `SetValue` with the panel it came from. Until `ShowPanel` first
    /// runs it holds the enum default, `none`.
    /// </summary>
    private TypePanels CurrentPanel { get; set; }

    /// <summary>
    /// Moves the selection to a new operand. The previous operand and the connecting operator lose
    /// their highlight first, so only one element appears selected at a time.
    /// </summary>
    public void SelectedExpression(ISelectedExpression pressOperand,
                                   List<TypePanels> accessPanels)
    {
        if (this.currentSelectedOperand != null)
        {
            // Skipped on the first call, when no operand has been selected yet.
            this.currentSelectedOperand.Reset();
        }
        // Clears any highlight on the connecting operator, since an operand selection replaces an
        // operator selection.
        this.complexOperators[0]
            .ResetSelected();
        this.currentSelectedOperand = pressOperand;
        this.currentSelectedOperand.Selected();
        // Opens the panels the new operand allows and colours the category buttons from that list.
        this.ShowPanels(accessPanels);
        
    }

    /// <summary>
    /// Shows or hides this window together with two siblings under `parentMain`. `Transform.Find`
    /// returns null for a missing child, so renaming either object makes this throw.
    /// </summary>
    public void SetActiveObject(bool active)
    {
        this.gameObject.SetActive(active);
        this.parentMain
            .transform.Find("GamePlay_Condition_BackgroundMain")
            .gameObject.SetActive(active);
        this.parentMain
            .transform.Find("GamePlay_Condition_Romb_Arrow")
            .gameObject.SetActive(active);
    }
    
    /// <summary>
    /// Must run once before any other method. It creates every visual element and controller, fills
    /// the row, operator, panel and button collections, and wires the button handlers. The
    /// `parentController` receives close requests and `parentMain` owns the background objects that
    /// `SetActiveObject` toggles.
    /// </summary>
    public void Initial(UIGamePlay ui,
        UIWindowConstructController parentController, GameObject parentMain)
    {
       
        this.parentController = parentController;
        this.ui = ui;
        this.parentMain = parentMain;

        //Добавляем рамку
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame");

        // A dark grey fill covering most of the window, below the outer frame.
        ui.UIBuilderCur.DrawImage(0.09879231f, 0.001710395f, 0.9035134f, 0.774f, UIBuilder.getSpriteByName("Bolshaya_zalivka"), this.gameObject, new Color(0.2f, 0.2f, 0.2f),
            true, "GamePlay_Condition_Background_Down");

        //ставим стрелки
        var uLeft = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("UL_Arrow"), this.gameObject, Color.white,
            true, "GamePlay_Condition_UL_Arrow");
        // Each arrow image spans the whole window (0,0 to 1,1), so its sprite alone decides where
        // it appears.
        var ulRight = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("UR_Arrow"), this.gameObject,Color.white,
            true, "GamePlay_Condition_UR_Arrow");
        var Ds = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
           UIBuilder.getSpriteByName("S_Arrow"), this.gameObject, Color.white,
           true, "GamePlay_Condition_DL_Arrow");
        var dr = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
           UIBuilder.getSpriteByName("S_Arrow"), this.gameObject, Color.white,
           true, "GamePlay_Condition_DR_Arrow");
        //Left line
        var us = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("US_Arrow"), this.gameObject,Color.white,
            true, "GamePlay_Condition_US_Arrow");
        // Tilts the left connecting line by -42.22 degrees so it runs diagonally.
        us.transform.localEulerAngles = new Vector3(0, 0, -42.22f);

        //Right line
        var ds = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("S_Arrow"), this.gameObject,Color.white,
            true, "GamePlay_Condition_DS_Arrow");
        var s = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("S_Arrow"), this.gameObject, Color.white,
            true, "GamePlay_Condition_S_Arrow");

        // The arrow images cover the whole window. Turning off raycast targeting lets clicks pass
        // through them to the rows and buttons beneath; otherwise the last drawn arrow would catch
        // every click.
        uLeft.GetComponent<Image>().raycastTarget = false;
        ulRight.GetComponent<Image>().raycastTarget = false;
        Ds.GetComponent<Image>().raycastTarget = false;
        dr.GetComponent<Image>().raycastTarget = false;
        us.GetComponent<Image>().raycastTarget = false;
        ds.GetComponent<Image>().raycastTarget = false;
        s.GetComponent<Image>().raycastTarget = false;

        // The four operand frames match the two row panels drawn below. The upper ones share the y
        // range 0.839–0.901 and the lower ones 0.720–0.781. The left frames span x 0.109–0.460 and
        // the right ones x 0.5395–0.889, so each row panel at x 0.109–0.889 sits inside its pair
        // of frames.
        this.frameOpranadeUpLeft = ui.UIBuilderCur.DrawImage(0.109f, 0.8391883f, 0.4604867f, 0.9007633f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_UL", false, false)
                .GetComponent<Image>();
        this.frameOpranadeUpRight = ui.UIBuilderCur.DrawImage(0.5395f, 0.8391883f, 0.889f, 0.9007633f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_UR", false, false)
                .GetComponent<Image>();
        this.frameOpranadeDownLeft = ui.UIBuilderCur.DrawImage(0.109f, 0.7198603f, 0.4604867f, 0.7814353f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_DL", false, false)
                .GetComponent<Image>();
        this.frameOpranadeDownRight = ui.UIBuilderCur.DrawImage(0.5395f, 0.7198603f, 0.889f, 0.7814353f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_DR", false, false)
                .GetComponent<Image>();
        // The operator frames fill the narrow gap at x 0.469–0.531 between the left and right
        // operand frames of each row.
        this.frameOperatorOne = ui.UIBuilderCur.DrawImage(0.4692567f, 0.8391883f, 0.5307433f, 0.9007633f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_US", false, false)
                .GetComponent<Image>();
        this.frameOperatorTwo = ui.UIBuilderCur.DrawImage(0.4692567f, 0.7198603f, 0.5307433f, 0.7814353f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_DS", false, false)
                .GetComponent<Image>();
        this.frameOperatorComplex = ui.UIBuilderCur.DrawImage(0.4081278f, 0.785f, 0.5905815f, 0.8356235f,
            UIBuilder.getSpriteByName("Operand_ramka"), this.gameObject, Color.white,
            true, "GamePlay_Condition_Frame_S", false, false)
                .GetComponent<Image>();


        // Sliced mode stretches the frame sprite while keeping its borders, so the same
        // `Operand_ramka` sprite fits frames of different widths.
        this.frameOperatorOne.type = Image.Type.Sliced;
        this.frameOperatorTwo.type = Image.Type.Sliced;
        this.frameOperatorComplex.type = Image.Type.Sliced;

        this.frameOpranadeUpLeft.type = Image.Type.Sliced;
        this.frameOpranadeUpRight.type = Image.Type.Sliced;
        this.frameOpranadeDownLeft.type = Image.Type.Sliced;
        this.frameOpranadeDownRight.type = Image.Type.Sliced;

        // Rows and operators are added in fixed order, and the rest of the class relies on that
        // order through indices 0 and 1.
        this.complexConditionControllers =
            new List<ComplexConditionController>();
        this.complexOperators = new List<ComplexOperator>();

        //добавляем первое выражение
        GameObject complexConditionOne = ui.UIBuilderCur.DrawPanel(
            x1: 0.109f,
            y1: 0.8391883f,
            x2: 0.889f,
            y2: 0.9007633f,
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_ComplexConditions_ComplexConditionOne"
        );
        // The lower row uses the same x range as the upper row but the lower y range, so it lines
        // up with the lower frames.
        GameObject complexConditionTwo = ui.UIBuilderCur.DrawPanel(
            x1: 0.109f,
            y1: 0.7198603f,
            x2: 0.889f,
            y2: 0.7814353f,
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_ComplexConditions_ComplexConditionTwo"
        );
        ComplexConditionController complexConditionOneController =
            complexConditionOne.AddComponent<ComplexConditionController>();
        // The upper row receives the two upper arrows and the diagonal left line. The lower row
        // below receives the other three arrows.
        complexConditionOneController.Initial(this,
            UIBuilder.getSpriteByName("Operand_zalivka"),
            UIBuilder.getSpriteByName("Operand_zalivka"),
            UIBuilder.getSpriteByName("Operand_zalivka"),
            uLeft,
            ulRight,
            us);
        this.complexConditionControllers.Add(complexConditionOneController);

        ComplexConditionController complexConditionTwoController =
            complexConditionTwo.AddComponent<ComplexConditionController>();
        complexConditionTwoController.Initial(this,
            UIBuilder.getSpriteByName("Operand_zalivka"),
            UIBuilder.getSpriteByName("Operand_zalivka"),
            UIBuilder.getSpriteByName("Operand_zalivka"),
            Ds,
            dr,
            ds);
        this.complexConditionControllers.Add(complexConditionTwoController);

        //додаем первое выражение соединения
        GameObject complexOperatorOne = ui.UIBuilderCur.DrawPanel(
            x1: 0.4081278f,
            y1: 0.785f,
            x2: 0.5905815f,
            y2: 0.8356235f,
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_ComplexOperators_ComplexOperatorOne"
        );
        // The connecting operator control sits on exactly the same rectangle as
        // `frameOperatorComplex`, between the two rows.
        ComplexOperator complexOperatorOneController =
            complexOperatorOne.AddComponent<ComplexOperator>();
        complexOperatorOneController.Initial(this,
            UIBuilder.getSpriteByName("Operand_zalivka"),
            s);
        // Only this one operator is ever created, so `complexOperators[0]` is the single
        // connecting operator.
        this.complexOperators.Add(complexOperatorOneController);

        // Moving these four arrows to the end of the sibling list draws them above the row and
        // operator panels created after them. The three lower arrows keep their original order.
        s.transform.SetAsLastSibling();
        uLeft.transform.SetAsLastSibling();
        ulRight.transform.SetAsLastSibling();
        us.transform.SetAsLastSibling();

        // Container for all value panels. Each panel below is drawn at full size inside it, so
        // they overlap and `ShowPanel` closes the rest before showing one.
        this.panelSelectedConditions = ui.UIBuilderCur.DrawPanel(
            x1: 0.3054186f,
            y1: 0.1991882f,
            x2: 0.8822567f,
            y2: 0.61f,
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_SelectedConditions_Panel"
        );
        // Frame and tinted fill drawn first inside the container, so the value panels added later
        // draw on top of them.
        this.framePole = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("Pole1"), this.panelSelectedConditions, Color.white,
            true, "GamePlay_ConditionsController_SelectedConditions_Panel_Frame")
            .GetComponent<Image>();

        this.frameBackground = ui.UIBuilderCur.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("Pole1_zalivka"), this.panelSelectedConditions, new Color(0.24705882f, 0.15686275f, 0.25882354f),
            true, "GamePlay_ConditionsController_SelectedConditions_Panel_Background")
            .GetComponent<Image>();

        //
        //Панельки которые используются в конфигураторе условий для выбора перемеменных
        //

        this.arrayPanels = new Dictionary<TypePanels, PanelCondition>();

        // Each panel is initialised with this controller and registered under its own key.
        // `Dictionary.Add` throws on a duplicate key, so each `TypePanels` value may be registered
        // once.
        NumbersPanelCondition numbers =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_NumbersPanel")
                .AddComponent<NumbersPanelCondition>();
        numbers.Initial(this);
        this.arrayPanels.Add(TypePanels.numbers, numbers);


        OperatorsFullConditionController operatorsFullPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_OperatorsFullPanel")
                .AddComponent<OperatorsFullConditionController>();
        operatorsFullPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.OperatorsFull, operatorsFullPanel);

        OperatorsCutConditionController operatorsCutPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_OperatorsCutPanel")
                .AddComponent<OperatorsCutConditionController>();
        operatorsCutPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.OperatorsCut, operatorsCutPanel);

        BooleanConditionController booleanPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_BooleanCutPanel")
                .AddComponent<BooleanConditionController>();
        booleanPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.boleanValue, booleanPanel);

        ParametrsConditionController parametrsPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_ParametrsPanel")
                .AddComponent<ParametrsConditionController>();
        parametrsPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.parametrs, parametrsPanel);

        RangeFinderConditionController rangeFindersPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_RangeFinderPanel")
                .AddComponent<RangeFinderConditionController>();
        rangeFindersPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.RangeFinders, rangeFindersPanel);

        DetectorConditionController detectorPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_DetecterPanel")
                .AddComponent<DetectorConditionController>();
        detectorPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.detector, detectorPanel);

        TypesObjectEnumConditionController typesObjectEnumPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_TypesObjectEnumPanel")
                .AddComponent<TypesObjectEnumConditionController>();
        typesObjectEnumPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.enumTypeObject, typesObjectEnumPanel);

        ComplexOperatorsConditionController complexOperatorsPanel =
            ui.UIBuilderCur.DrawPanel(0, 0, 1, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_ComplexOperatorsPanel")
                .AddComponent<ComplexOperatorsConditionController>();
        complexOperatorsPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.complexOperators, complexOperatorsPanel);

        // Unlike the other panels, the variables panel covers only x 0.25–0.99 of the container.
        VariablesConditionController variablesPanel =
            ui.UIBuilderCur.DrawPanel(0.25f, 0, 0.99f, 1, this.panelSelectedConditions,
                    "GamePlay_ConditionsController_SelectedConditions_VariablesPanel")
                .AddComponent<VariablesConditionController>();
        variablesPanel.Initial(this);
        this.arrayPanels.Add(TypePanels.variables, variablesPanel);

        //
        //Кнопки для вызова панелек
        //

        //Панелька для кнопок
        GameObject panelButtons = ui.UIBuilderCur.DrawPanel(
            x1: 0.1177433f,
            y1: 0.192f,
            x2: 0.273163f,
            y2: 0.6974353f,
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_Buttons_Panel"
        );
        //Чиселки
        GameObject numbersButton = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.825f,
            x2: 0.85f,
            y2: 0.925f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Числа",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_Numbers",
            textColor: Color.white
        );
        //Дальномеры
        GameObject rangeFindersButton = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.675f,
            x2: 0.85f,
            y2: 0.775f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Дальномеры",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_RangeFinder",
            textColor: Color.white
        );
        //Скайнер
        GameObject detectersButton = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.525f,
            x2: 0.85f,
            y2: 0.625f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Сканер",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_Detecter",
            textColor: Color.white
        );
        //Параметры
        GameObject parametrsButton = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.375f,
            x2: 0.85f,
            y2: 0.475f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Параметры",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_Parametrs",
            textColor: Color.white
        );
        //Типы обьектов
        GameObject typesObjectButton = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.225f,
            x2: 0.85f,
            y2: 0.324f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Типы объектов",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_TypesObject",
            textColor: Color.white
        );

         // Kept as a field, unlike the other category buttons, because `SetVariableButtonActive`
         // locks and unlocks it later.
         this.butVariables = ui.UIBuilderCur.DrawButton(
            x1: 0.15f,
            y1: 0.075f,
            x2: 0.85f,
            y2: 0.25f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_chisel_vybora_panelek"),
            spriteHigh: Color.grey,
            spritePress: Color.grey,
            text: "Переменные",
            parent: panelButtons,
            name: "GamePlay_ConditionsController_Button_Variables",
            textColor: Color.white
        );
        //
        //Рамки для КНОПОК
        //
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), numbersButton, Color.white,
            true, "GamePlay_ConditionsController_Button_Numbers_Frame")
            .GetComponent<Image>();
        // Each category button gets its own frame image drawn as its child at full size.
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), rangeFindersButton, Color.white,
            true, "GamePlay_ConditionsController_Button_RangeFinder_Frame")
            .GetComponent<Image>();
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), detectersButton, Color.white,
            true, "GamePlay_ConditionsController_Button_Detecter_Frame")
            .GetComponent<Image>();
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), parametrsButton, Color.white,
            true, "GamePlay_ConditionsController_Button_Parametrs_Frame")
            .GetComponent<Image>();
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), typesObjectButton, Color.white,
            true, "GamePlay_ConditionsController_Button_TypesObject_Frame")
            .GetComponent<Image>();
        ui.UIBuilderCur.DrawImage(0, 0, 1, 1, 
            UIBuilder.getSpriteByName("Ramka_dlya_chisel_vybora_panelek"), this.butVariables, Color.white,
            true, "GamePlay_ConditionsController_Button_Variables_Frame")
            .GetComponent<Image>();

        //add onClick method
        this.arrayButtons = new Dictionary<TypePanels, Button>();
        // Only these six panel types have buttons. `ShowPanels` clicks
        // `arrayButtons[accessPanels[0]]`, so an allowed list of two or more panels must start
        // with one of these keys, or the lookup throws `KeyNotFoundException`.
        this.arrayButtons.Add(TypePanels.numbers, numbersButton.GetComponent<Button>());
        this.arrayButtons.Add(TypePanels.RangeFinders, rangeFindersButton.GetComponent<Button>());
        this.arrayButtons.Add(TypePanels.detector, detectersButton.GetComponent<Button>());
        this.arrayButtons.Add(TypePanels.parametrs, parametrsButton.GetComponent<Button>());
        this.arrayButtons.Add(TypePanels.enumTypeObject,
            typesObjectButton.GetComponent<Button>());
        this.arrayButtons.Add(TypePanels.variables, this.butVariables.GetComponent<Button>());

        // Each listener captures its own `currentButton` and `currentButtonKey`, so clicking a
        // button always opens that button's panel.
        foreach (KeyValuePair<TypePanels, Button> item in this.arrayButtons)
        {
            var currentButton = item.Value;
            var currentButtonKey = item.Key;

            currentButton.onClick.AddListener(() =>
            {
                // First repaints every button grey or yellow from the allowed list, then paints
                // the clicked one white with black text. The result is three visible states:
                // selected, allowed and not allowed.
                this.ResetButtons();
                ColorBlock colors = item.Value.colors;

                // Disabled, normal and highlighted colours are all set to the same value, so
                // hovering does not change how the selected button looks.
                colors.disabledColor = Color.white;
                colors.normalColor = Color.white;
                colors.highlightedColor = Color.white;

                currentButton.colors = colors;

                currentButton.GetComponentInChildren<Text>()
                    .color = Color.black;

                // Opening the panel also records it as `CurrentPanel`, which tags the next
                // `SetValue`.
                this.ShowPanel(currentButtonKey);
            });
        }

        //
        //Панелька с кнопками УСЛОВИЕ и ОТМЕНА
        //
        ui.UIBuilderCur.DrawImage(0.5545133f, 0.0227632f, 0.8822567f, 0.177f,
            UIBuilder.getSpriteByName("Ramka_dlya_bolshikh_knopok"),
            this.gameObject,
            Color.white,
            true,
            "GamePlay_ConditionsController_Button_Apply_Frame",
            true,
            false);
        ui.UIBuilderCur.DrawImage(0.1177433f, 0.0227632f, 0.4454867f, 0.177f,
            UIBuilder.getSpriteByName("Ramka_dlya_bolshikh_knopok"),
            this.gameObject,
            Color.white,
            true,
            "GamePlay_ConditionsController_Button_Cancel_Frame",
            true,
            false);
        // Frame for the Clear button. It shares the button's exact rectangle (0.646–0.881,
        // 0.623–0.706).
        ui.UIBuilderCur.DrawImage(0.6462908f, 0.623f, 0.881f, 0.7063766f, 
            UIBuilder.getSpriteByName("Ramka_dlya_bolshikh_knopok"),
            this.gameObject,
            Color.white,
            true,
            "GamePlay_ConditionsController_Button_Clear_Frame")
            .GetComponent<Image>();


        GameObject applyButton = ui.UIBuilderCur.DrawButton(
            x1: 0.5561763f,
            y1: 0.0262368f,
            x2: 0.881f,
            y2: 0.174f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_bolshikh_knopok"),
            spriteHigh: new Color(0, 1, 0, 1),
            spritePress: Color.grey,
            text: "Принять",
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_Button_Apply",
            textColor: Color.black
        );

        GameObject cancelButton = ui.UIBuilderCur.DrawButton(
            x1: 0.119f,
            y1: 0.0262368f,
            x2: 0.4442567f,
            y2: 0.174f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_bolshikh_knopok"),
            spriteHigh: new Color(1, 0.8f, 0, 0.4f),
            spritePress: Color.grey,
            text: "Отмена",
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_Button_Cancel",
            textColor: Color.black
        );
        
        GameObject clearButton = ui.UIBuilderCur.DrawButton(
            x1: 0.6462908f,
            y1: 0.623f,
            x2: 0.881f,
            y2: 0.7063766f,
            sprite: UIBuilder.getSpriteByName("Zalivka_dlya_bolshikh_knopok"),
            spriteHigh: new Color(0.77254903f, 0.5568628f, 0.34117648f),
            spritePress: Color.grey,
            text: "Очистить",
            parent: this.gameObject,
            name: "GamePlay_ConditionsController_Button_Clear",
            textColor: Color.black
        );

        // Apply and Cancel run identical handlers. Both only notify the parent and hide the
        // window, and neither reads or resets the expression here.
        applyButton.GetComponent<Button>()
            .onClick.AddListener(() =>
                                 {
                                     this.parentController.ConditionClose();
                                     this.SetActiveObject(false);
                                 });
        cancelButton.GetComponent<Button>()
            .onClick.AddListener(() =>
                                 {
                                     this.parentController.ConditionClose();
                                     this.SetActiveObject(false);
                                 });
        clearButton.GetComponent<Button>()
            .onClick.AddListener(() =>
                                 {
                                     // Clear empties both rows and the operator and hides the
                                     // second row; the window stays open.
                                     this.Reset();
                                 });
        
        // Starts as an empty list so that `ResetButtons`, reached through `Show` and
        // `SetActiveButtons`, can test membership before any operand is selected.
        this.currentAccessPanels = new List<TypePanels>();
    }

    /// <summary>
    /// Toggles only the frames of the lower row and of its operator slot. Callers toggle the lower
    /// row's own GameObject separately.
    /// </summary>
    private void SetActiveTwoOperands(bool active)
    {
        this.frameOpranadeDownLeft.gameObject.SetActive(active);
        this.frameOpranadeDownRight.gameObject.SetActive(active);
        this.frameOperatorTwo.gameObject.SetActive(active);
    }

    /// <summary>
    /// Repaints every category button. Yellow background with black text means the button is in the
    /// current allowed list; grey with white text means it is not. An empty list turns every button
    /// grey.
    /// </summary>
    private void ResetButtons()
    {
        foreach (var item in this.arrayButtons)
        {
            ColorBlock colors = item.Value.colors;

            var color = Color.grey;
            var textColor = Color.white;

            // `IndexOf` returning -1 means the key is not allowed for the selected operand.
            if (this.currentAccessPanels.IndexOf(item.Key) != -1)
            {
                color = Color.yellow;
                textColor = Color.black;
            }
            colors.disabledColor = color;
            colors.normalColor = color;
            colors.highlightedColor = color;

            item.Value.colors = colors;

            item.Value.GetComponentInChildren<Text>()
                .color = textColor;
        }
    }

    /// <summary>
    /// Opens the editor, optionally from a saved condition string. With no string it only selects
    /// the empty slot of the first row. Category buttons start hidden until an operand is selected.
    /// </summary>
    public void Show(string initialCondition = "")
    {
        this.SetActiveButtons(false);
        if (!string.IsNullOrEmpty(initialCondition))
        {
            // Tokens are split on single spaces, so the saved string must use exactly one space
            // between tokens for the indices below to line up.
            var expressions = initialCondition.Split(' ');

            // More than three tokens means a two-row condition in the layout that `GetString`
            // builds, with three tokens per row. For example, "( a op b ) J ( c op d )" splits
            // into 11 tokens: 1–3 are the first row, 5 is the connector and 7–9 are the second
            // row. This branch needs at least ten tokens.
            if (expressions.Length > 3)
            {
                this.complexConditionControllers[0]
                    .Show(expressions[1], expressions[2], expressions[3]);

                this.complexOperators[0]
                    .Show(expressions[5]);

                this.complexConditionControllers[1]
                    .Show(expressions[7], expressions[8], expressions[9]);

                // Makes the second row and its frames visible, since `Reset` and
                // `SaveComplexOperator` may have hidden them.
                this.complexConditionControllers[1].gameObject.SetActive(true);
                this.SetActiveTwoOperands(true);
            }
            else
            {
                // Exactly three tokens form one row with no brackets, as `GetString` returns when
                // there is no second row; fewer than three tokens throw here.
                this.complexConditionControllers[0]
                    .Show(expressions[0], expressions[1], expressions[2]);
            }
        }
        else
        {
            this.complexConditionControllers[0]
                .SelectedEmptyExpression();
        }
    }

    /// <summary>
    /// Stores a value chosen in the open panel into the selected operand, then advances the
    /// selection or marks the condition complete.
    /// </summary>
    public void SetValue(TypeValue typeValue, string value)
    {
        // If the open panel is outside the allowed list, for instance while `CurrentPanel` is
        // still `none`, the list is emptied and every button turns grey.
        if (this.currentAccessPanels.IndexOf(this.CurrentPanel) == -1)
        {
            this.currentAccessPanels.Clear();
            this.ResetButtons();
        }
        // Throws if no operand has been selected through `SelectedExpression`.
        this.currentSelectedOperand.Write(
            new ValueOperandAndOperator(this.CurrentPanel, typeValue, value)
        );

        // An incomplete condition shows a black "?". A complete one shows a green check mark.
        if (!IsFull())
        {
            this.textCondition.text = "?";
            this.textCondition.color = Color.black;

            // The first row is filled before the second. The second row is only auto-selected once
            // the connector is set. If the first row is complete and no connector is set, no new
            // selection is made.
            if (!this.complexConditionControllers[0].IsFull())
            {
                this.complexConditionControllers[0]
                    .SelectedEmptyExpression();
            }
            else if (this.complexOperators[0].IsFull() &&
                     !this.complexConditionControllers[1].IsFull())
            {
                this.complexConditionControllers[1]
                    .SelectedEmptyExpression();
            }
        }
        else
        {
            this.textCondition.text = "✓";
            this.textCondition.color = new Color(0, 0.8f, 0);
        }
    }

    #region Private Method

    /// <summary>
    /// All panels close first. One allowed panel opens directly only if it is an operator panel,
    /// and the buttons are hidden because those panels have none. Two or more allowed panels show
    /// the buttons and simulate a click on the first one. An empty list leaves everything closed.
    /// </summary>
    private void ShowPanels(List<TypePanels> accessPanels)
    {
        //close all panels first
        foreach (KeyValuePair<TypePanels, PanelCondition> item in this.arrayPanels)
        {
            item.Value.Close();
           
        }

        // Stores the caller's list object itself, not a copy, so later changes to that list change
        // which buttons count as allowed.
        this.currentAccessPanels = accessPanels;

        if (accessPanels.Count == 1)
        {
            // A single allowed panel of any other type opens nothing here.
            if (accessPanels[0] == TypePanels.OperatorsCut ||
                accessPanels[0] == TypePanels.OperatorsFull)
            {
                this.SetActiveButtons(false);
                this.ShowPanel(accessPanels[0]);
            }
        }
        else if (accessPanels.Count > 1)
        {
            this.SetActiveButtons(true);
            // `Invoke` runs the same listener as a real click: it repaints the buttons, highlights
            // this one and opens its panel.
            this.arrayButtons[accessPanels[0]].onClick.Invoke();
        }
    }

    private void ShowCurrentPanel()
    {
        this.arrayPanels[this.CurrentPanel].Show();

        if (this.currentIndexPanel != 0)
        {
            TypePanels leftTypePanel =
                this.currentAccessPanels[this.currentIndexPanel - 1];
            this.textPrevTitle.GetComponent<Text>().text =
                "<-- " + this.arrayPanels[leftTypePanel].namePanel;
        }
        else
        {
            this.textPrevTitle.GetComponent<Text>().text = string.Empty;
        }

        if (this.currentIndexPanel + 1 < this.currentAccessPanels.Count)
        {
           TypePanels rightTypePanel =
                this.currentAccessPanels[this.currentIndexPanel + 1];
           this.textNextTitle.GetComponent<Text>().text =
                this.arrayPanels[rightTypePanel].namePanel + " -->";
        }
        else
        {
           this.textNextTitle.GetComponent<Text>().text = string.Empty;
        }
    }

    private void NextSwitchPanel()
    {
        if (this.currentIndexPanel + 1 != this.currentAccessPanels.Count)
        {
            this.arrayPanels[this.CurrentPanel].Close();

            ++this.currentIndexPanel;
            this.ShowCurrentPanel();
        }
    }

    private void PrevSwitchPanel()
    {
        if (this.currentIndexPanel != 0)
        {
            this.arrayPanels[this.CurrentPanel].Close();

            --this.currentIndexPanel;
            this.ShowCurrentPanel();
        }
    }

    #endregion Private Method

    /// <summary>
    /// The condition is complete when the first row is full and, if a connector is set, the second
    /// row is full too. For example, a full first row with an empty connector counts as complete
    /// whatever the second row holds.
    /// </summary>
    public bool IsFull()
    {
        bool full = true;

        if (!this.complexConditionControllers[0].IsFull())
        {
            full = false;
        }

        if (this.complexOperators[0].IsFull() &&
            !this.complexConditionControllers[1].IsFull())
        {
            full = false;
        }
        return full;
    }

    /// <summary>
    /// Builds the condition text. Without a connector or without a full second row it returns only
    /// the first row, which is empty if that row is incomplete. Otherwise it returns "( row1 )
    /// connector ( row2 )", the format that `Show` parses back. `namePlayer` is passed through to
    /// each row.
    /// </summary>
    public string GetString(string namePlayer)
    {
        var str = string.Empty;
        var str1 = string.Empty;
        var str2 = string.Empty;
        var str3 = string.Empty;

        if (this.complexConditionControllers[0].IsFull())
        {
            str1 += this.complexConditionControllers[0].GetString(namePlayer);
        }

        if (this.complexOperators[0].IsFull())
        {
            // The connector text is collected even when the second row is incomplete, but the
            // check below drops it in that case.
            str3 += this.complexOperators[0].GetString();

            if (this.complexConditionControllers[1].IsFull())
            {
                str2 += this.complexConditionControllers[1].GetString(namePlayer);
            }
        }

        // Both the connector and the second row must be full for the bracketed two-row form.
        if (!this.complexOperators[0].IsFull() ||
            !this.complexConditionControllers[1].IsFull())
        {
            str = str1;
        }
        else
        {
            str = "( " + str1 + " ) " + str3 + " ( " + str2 + " )";
        }
        return str;
    }

    /// <summary>
    /// Same choice as `GetString`, but it uses each row's status text with no player name and joins
    /// the two-row form with line breaks instead of brackets.
    /// </summary>
    public string GetStringStatus()
    {
        var str = string.Empty;
        var str1 = string.Empty;
        var str2 = string.Empty;
        var str3 = string.Empty;

        if (this.complexConditionControllers[0].IsFull())
        {
            str1 += this.complexConditionControllers[0].GetStringStatus();
        }

        if (this.complexOperators[0].IsFull() &&
            this.complexConditionControllers[1].IsFull())
        {
            str3 += this.complexOperators[0].GetString();
            str2 += this.complexConditionControllers[1].GetStringStatus();
        }

        if (!this.complexOperators[0].IsFull() ||
            !this.complexConditionControllers[1].IsFull())
        {
            str = str1;
        }
        else
        {
            str = str1 + "\r\n" + str3 + "\r\n" + str2;
        }
        return str;
    }

    /// <summary>
    /// Empties both rows and the connector, hides the second row and its frames, closes every
    /// panel, and leaves all category buttons grey and hidden.
    /// </summary>
    public void Reset()
    {
        foreach (ComplexConditionController item in this.complexConditionControllers)
        {
            item.Reset();
        }

        foreach (ComplexOperator item1 in this.complexOperators)
        {
            item1.Reset();
        }

        this.complexConditionControllers[1].Reset();
        // Hidden because a cleared connector means a single-row condition, matching the `none`
        // case in `SaveComplexOperator`.
        this.complexConditionControllers[1].gameObject.SetActive(false);
        this.SetActiveTwoOperands(false);

        foreach (KeyValuePair<TypePanels, PanelCondition> item2 in this.arrayPanels)
        {
            item2.Value.Close();
        }
        this.ResetButtons();
        this.SetActiveButtons(false);
    }

    /// <summary>
    /// Opens the connector choice in place of an operand panel. The operand highlight is removed
    /// and the category buttons are hidden, since this panel has no button.
    /// </summary>
    public void ShowPanelComplexOperator()
    {
        if (this.currentSelectedOperand != null)
        {
            // Only the highlight is cleared; the field still refers to the old operand, so a later
            // `SetValue` would write into it.
            this.currentSelectedOperand.Reset();
        }

        foreach (KeyValuePair<TypePanels, PanelCondition> item in this.arrayPanels)
        {
            item.Value.Close();
        }
        this.SetActiveButtons(false);

        // Records `complexOperators` as `CurrentPanel` through `ShowPanel`.
        this.ShowPanel(TypePanels.complexOperators);
    }

    /// <summary>
    /// Applies the connector choice. `none` collapses the editor to one row and clears the second.
    /// Any other type reveals an empty second row and selects it, but only if that row was hidden,
    /// so switching between two non-`none` types keeps the second row's contents.
    /// </summary>
    public void SaveComplexOperator(ComplexOperator.TypeOperator typeOperator)
    {
        this.complexOperators[0].SetTypeOperator(typeOperator);

        if (typeOperator == ComplexOperator.TypeOperator.none)
        {
            this.complexConditionControllers[1]
                .Reset();
            this.complexConditionControllers[1]
                .gameObject.SetActive(false);
            this.SetActiveTwoOperands(false);
        }
        else if (!this.complexConditionControllers[1].gameObject.active)
        {
            // Adding a second, empty row makes the condition incomplete again, so the status
            // reverts to "?".
            this.textCondition.text = "?";
            this.textCondition.color = Color.black;

            this.complexConditionControllers[1].Reset();
            this.complexConditionControllers[1].gameObject.SetActive(true);
            this.SetActiveTwoOperands(true);

            this.complexConditionControllers[1]
                .SelectedEmptyExpression();
        }

        // Every panel closes after the choice, including the connector panel itself.
        foreach (KeyValuePair<TypePanels, PanelCondition> item in this.arrayPanels)
        {
            item.Value.Close();
        }
    }

    /// <summary>
    /// Shows exactly one panel and makes it the source tag for the next `SetValue`. `none` has no
    /// entry and would throw here.
    /// </summary>
    private void ShowPanel(TypePanels typePanel)
    {
        foreach (KeyValuePair<TypePanels, PanelCondition> item in this.arrayPanels)
        {
            item.Value.Close();
        }
        this.arrayPanels[typePanel].Show();
        this.CurrentPanel = typePanel;
    }

    /// <summary>
    /// Repaints the buttons before showing or hiding them, so they reappear with colours matching
    /// the current allowed list.
    /// </summary>
    private void SetActiveButtons(bool value)
    {
        this.ResetButtons();
        foreach (KeyValuePair<TypePanels, Button> item in this.arrayButtons)
        {
            item.Value.gameObject.SetActive(value);
        }
    }
    public GameObject butVariables;
    /// <summary>
    /// `false` locks the variables button through `UIBuilder` and `true` unlocks it; the other
    /// category buttons are not affected.
    /// </summary>
    public void SetVariableButtonActive(bool active)
    {
        if (!active)
        {
            UIBuilder.LockElement(this.butVariables);
        }
        else
        {
            UIBuilder.UnlockElement(this.butVariables);
        }
    }

    #region Enum

    /// <summary>
    /// Keys for both the panel and the button dictionaries. `none` is the default for
    /// `CurrentPanel` and has no panel or button registered.
    /// </summary>
    public enum TypePanels
    {
        none,
        numbers,
        detector,
        parametrs,
        RangeFinders,
        OperatorsFull,
        OperatorsCut,
        boleanValue,
        enumTypeObject,
        complexOperators,
        variables
    }

    /// <summary>
    /// Kind of value passed to `SetValue` alongside its string form.
    /// </summary>
    public enum TypeValue
    {
        none,
        _integer,
        _boolean,
        _enumTypeObject
    }

    #endregion Enum

    //информация для всех операторов, чтобы я смог сделать переход из панельки в панельку
    public struct ValueOperandAndOperator
    {
        /// <summary>
        /// Bundles the source panel, the value kind and the raw string handed to an operand's
        /// `Write` in `SetValue`.
        /// </summary>
        public TypePanels typePanel;
        public TypeValue typeValue;
        public string value;

        public ValueOperandAndOperator(TypePanels typePanel, TypeValue typeValue, string value)
        {
            this.typePanel = typePanel;
            this.typeValue = typeValue;
            this.value = value;
        }
    }
}
