/*
 * Builds and drives a modal window where the player creates, edits or deletes program constructs
 * (for, while, if, if-else, function) and reads plain messages. Initial stores the shared builder,
 * memory and panels, then calls InitialWindows, which draws every widget once and parks the
 * reusable sub-panels in a hidden storage panel. Each public Show method calls Reset, records the
 * mode and construct state, moves the panels it needs onto the window with anchor rectangles, and
 * finally makes the window visible. The Accept button routes to Create or Save by mode. Both read
 * the sliders, the repetition count, the variable inputs or the condition editor, validate them,
 * pass the result to MainMemory and hide the window. Cancel and Delete return the panels to
 * storage.
 */
using System;
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Conditions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using Action = System.Action;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The same widget objects serve every construct; only their parent, anchors and contents change
/// between Show calls, which is why they are all kept as fields.
/// </summary>
public class UIWindowConstructController : MonoBehaviour
{
    #region Variables

    #region BackgroundElements

    private Dictionary<TypeSensors, GameObject> arrayPanelSensors;

    private Text backgroundCode;

    private Text backgroundDescription;

    /// <summary>
    /// Diagram image on the left. SetDiagrammElement re-parents construct controls onto it, so they
    /// sit over the flow-chart sprite that SetBackground picks for each state.
    /// </summary>
    private Image backgroundDiagram;

    /// <summary>
    /// Frame drawn in InitialWindows. SetBackground hides it on every call, and ShowFunction hides
    /// it again when editing is locked.
    /// </summary>
    private GameObject backgroundFunction;

    /// <summary>
    /// The lookup tables keyed by construct state are filled once in InitialWindows. They hold
    /// entries only for _for, _Function, _If, _IfElse and _While, so the indexer throws
    /// KeyNotFoundException for _none, _Message or _Bonus.
    /// </summary>
    private Dictionary<StateWindow, Sprite> backgroundType;

    private Dictionary<StateWindow, Sprite> backgroundTypeDiagram;

    private Dictionary<StateWindow, string> backgroundTypeTextCode;

    private Dictionary<StateWindow, string> backgroundTypeTextDescription;

    private UIBuilder builder;

    private GameObject buttonCreatePanel;

    private GameObject buttonEditPanel;

    private GameObject buttonExitPanel;

    private GameObject ConditionButtonPanel;

    private GameObject ConditionButtonPanelFor;

    private Text conditionOneInput;

    private GameObject conditionPanel;

    private Text conditionSecondInput;

    /// <summary>
    /// Vertical layout group that receives the message panel in AddMessagePanel. Construct controls
    /// go onto the diagram or parentGO instead.
    /// </summary>
    private UIVerticalGroup content;

    private Text currentMemory;

    private Text currentMemory2;

    private int currentRate;

    /// <summary>
    /// Text that the +/- handlers mirror their count into and that CheckNumbers validates. ShowFor
    /// points it at textInputFieldRepetitions, and it stays null until ShowFor has run.
    /// </summary>
    private Text currentSelectCondition;

    /// <summary>
    /// Construct currently shown. Create and Save switch on it, so a Show method must set it before
    /// Accept is pressed.
    /// </summary>
    private StateWindow currentState;

    private GameObject deleteEditButton;

    private UnityAction<BaseEventData> eventConditionOne;

    private UnityAction<BaseEventData> eventConditionOperations;

    private UnityAction<BaseEventData> eventConditionSecond;

    private GameObject inputFieldRepetitions;

    private Text maxMemory;

    private Text maxMemory2;

    /// <summary>
    /// Free memory passed to the latest ShowIfElse. Create and Save compare the sum of both branch
    /// sliders against it.
    /// </summary>
    private int maxValue;

    private MainMemory memory;

    private GameObject messageBonusWindow;

    private GameObject messageWindow;

    private GameObject nameConstruct;

    /// <summary>
    /// Passed to ConditionController.GetString and used by IsRealCondition as the prefix of sensor
    /// names. It is set by ShowWhile, ShowIf and ShowIfElse.
    /// </summary>
    private string namePlayer;

    private GameObject numbers;

    private GameObject operations;

    private Text operationsInput;

    private GameObject panels;

    /// <summary>
    /// Window root. SetElement parents the title and button panels to it, and SetBackground puts
    /// the frame sprite on its Image.
    /// </summary>
    private GameObject parentGO;

    /// <summary>
    /// Branch sizes of the if-else block being edited, set only by ShowIfElse in edit mode. Save
    /// adds them back to the limit because the block already holds those cells.
    /// </summary>
    private int prevValueSlider;

    private int prevValueSlider2;

    private GameObject sensors;

    private Button butPlus;

    private Button butMinus;

    private GameObject sizeMemory;

    private GameObject sizeMemory2;

    private Slider sliderMemory;

    private Slider sliderMemory2;

    /// <summary>
    /// Holder for every reusable sub-panel. It is inactive, so any panel parented to it stays
    /// invisible until a Show method moves it out.
    /// </summary>
    private GameObject storage;

    private Text textError;

    /// <summary>
    /// Fixed repetition count shown between the - and + buttons. Its text is the only store of the
    /// count: it is parsed on every click and by CheckFields and GetForParameters.
    /// </summary>
    private Text textInputFieldRepetitions;

    // Переменные

    private GameObject variableInputPanel;

    private GameObject useVariableInputTogglePanel;

    /// <summary>
    /// When on, the for loop takes iterator, start and end from _forVariableController instead of
    /// the fixed count. Its listener disables the +/- buttons to match.
    /// </summary>
    private Toggle useVariableInputToggle;

    private Text textMessageBonusWindow;

    private Text textMessageWindow;

    private Text textNameConstruct;

    private GameObject textStatusBackground;

    /// <summary>
    /// Status line inside the status frame. It shows a prompt, or the condition text once one is
    /// set.
    /// </summary>
    private Text textStatusCondition;

    private Text textStatusConstruction;

    private Text titleMessageBonusWindow;

    private Text constructCodeTitle;

    #endregion

    #region Other

    private UIGamePlay ui;
    /// <summary>
    /// Component added to variableInputPanel in InitialWindows. It owns the three for-loop inputs,
    /// validates them through GetStatus and formats them through GetParameterString.
    /// </summary>
    private ForVariableInputController _forVariableController;

    /// <summary>
    /// Wrapper holding the toggle row and variableInputPanel, so moving, locking or unlocking it
    /// acts on both.
    /// </summary>
    private GameObject _variablesExtensionPanel;

    /// <summary>
    /// Mode flags set by SetRepetitionsActive and read by the next ShowFor. Repetitions-only is
    /// checked first, so it wins when both are true.
    /// </summary>
    private bool isRepetitionsOnly;

    private bool isVariablesOnly;

    /// <summary>
    /// Finds the condition editor under conditionPanel on first use and caches it. conditionPanel
    /// must already be set by Initial, or the lookup fails.
    /// </summary>
    private ConditionController _ConditionController
    {
        get
        {
            if (conditionController == null)
                conditionController = conditionPanel.transform.Find("GamePlay_Condition").GetComponent<ConditionController>();
            return conditionController;
        }
    }

    private ConditionController conditionController;

    #endregion

    /// <summary>
    /// Chooses between Create and Save for the Accept button, and lets Delete act only in edit
    /// mode.
    /// </summary>
    private ModeWindow currentModeWIndow;

    #endregion

    #region Enums

    /// <summary>
    /// create adds a new construct to memory. edit changes or deletes the selected one.
    /// </summary>
    public enum ModeWindow
    {
        create,
        edit
    }

    /// <summary>
    /// Construct kind the window shows. _Message marks the message and bonus panels, for which
    /// Create and Save have no case.
    /// </summary>
    public enum StateWindow
    {
        _none,
        _for,
        _While,
        _If,
        _IfElse,
        _Function,
        _Message,
        _Bonus
    }

    #endregion

    #region Init

    /// <summary>
    /// Must run before any Show method. It stores the shared objects, sets the state to _none,
    /// builds every widget and hides the window. conditionPanel is stored first because the lazy
    /// _ConditionController lookup depends on it.
    /// </summary>
    public void Initial(UIBuilder builder, UIVerticalGroup content, MainMemory memory, UIGamePlay ui, GameObject _parent, GameObject conditionPanel)
    {
        this.conditionPanel = conditionPanel;
        this.ui = ui;
        this.builder = builder;

        this.content = content;
        this.memory = memory;
        parentGO = _parent;

        currentState = StateWindow._none;

        InitialWindows();

        SetActiveWindow(false);
    }

    /// <summary>
    /// Prepares the information side and the diagram for one construct state. It clears both status
    /// lines, hides the function frame, picks the diagram and frame sprites from the tables, and
    /// writes the repetitions prompt only for _for. It hides the status frame only for _Function,
    /// then fills in the description and pseudocode. Each caller in this class passes one of the
    /// five states that have table entries.
    /// </summary>
    private void SetBackground(StateWindow state)
    {
        textStatusCondition.text = String.Empty;
        textStatusConstruction.text = String.Empty;
        

        backgroundFunction.SetActive(false);
        backgroundDiagram.sprite = backgroundTypeDiagram[state];

        parentGO.GetComponent<Image>().sprite = backgroundType[state];

        if (state == StateWindow._for)
        {
            textStatusCondition.text = "Задайте количество повторов";
        }
        if (state == StateWindow._Function)
        {
            textStatusBackground.SetActive(false);
        }
        else
        {
            textStatusBackground.SetActive(true);
        }
        backgroundDescription.text = backgroundTypeTextDescription[state];
        backgroundCode.text = GetBackgroundCode(state);
    }

    /// <summary>
    /// Asks Language for the pseudocode on every call, so the text follows whatever Language
    /// returns at that moment. States without a case (_none, _Message, _Bonus) give an empty
    /// string.
    /// </summary>
    private string GetBackgroundCode(StateWindow state)
    {
        var result = String.Empty;

        switch (state)
        {
            case StateWindow._for:
                result = Language.GetForPseudocode();
                break;
            case StateWindow._While:
                result = Language.GetWhilePseudocode();
                break;
            case StateWindow._If:
                result = Language.GetIfPseudocode();
                break;
            case StateWindow._IfElse:
                result = Language.GetIfElsePseudocode();
                break;
            case StateWindow._Function:
                result = Language.GetFunctionPseudocode();
                break;
        }

        return result;
    }

    /// <summary>
    /// Runs once from Initial and creates every widget. Fixed elements go on this object.
    /// Construct-specific panels are drawn with zero anchors inside storage and placed later by the
    /// Add helpers. Listeners are bound here only once, and they read fields such as
    /// currentModeWIndow at click time, so one binding serves every later Show call.
    /// </summary>
    private void InitialWindows()
    {
        backgroundDiagram = builder.DrawImage(0.01f, 0.19f, 0.57f, 0.74f,
                                       UIBuilder.getSpriteByName("for_frame"), gameObject, Color.white, false, "GamePlay_ConstructWindow_Diagramm_Image"
                                       ).GetComponent<Image>();
        // Simple type without preserved aspect stretches each diagram sprite to fill the whole
        // rectangle.
        backgroundDiagram.type = Image.Type.Simple;
        backgroundDiagram.preserveAspect = false;

        backgroundDescription = builder.DrawText(0.6242456f, 0.485f, 0.9702457f, 0.853f, string.Empty,
                                       gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConstructWindow_Description_Text",
                                           16, TextAnchor.MiddleLeft).GetComponent<Text>();

        backgroundCode = builder.DrawText(0.6242456f, 0.1908893f, 0.9702457f, 0.4181389f, string.Empty,
                                       gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConstructWindow_Code_Text",
                                           22, TextAnchor.MiddleLeft, true).GetComponent<Text>();

        builder.DrawText(0.001570845f, 0.8604446f, 0.5802833f, 0.9204447f, "Cхема и инструменты",
                                       gameObject, "Untagged", new Color(0.11764706f, 0.019607844f, 0.13333334f), FontStyle.Normal, "GamePlay_ConstructWindow_Scheme_Title",
                                           22, TextAnchor.MiddleCenter).GetComponent<Text>();

        builder.DrawText(0.5834292f, 0.8604446f, 0.9984292f, 0.9185835f, "Информация",
                                       gameObject, "Untagged", new Color(0.11764706f, 0.019607844f, 0.13333334f), FontStyle.Normal, "GamePlay_ConstructWindow_Description_Title",
                                           22, TextAnchor.MiddleCenter).GetComponent<Text>();

        constructCodeTitle = builder.DrawText(0.5834292f, 0.4108612f, 0.9984292f, 0.4701389f, "Исходный код",
                                       gameObject, "Untagged", new Color(0.11764706f, 0.019607844f, 0.13333334f), FontStyle.Normal, "GamePlay_ConstructWindow_Code_Title",
                                           22, TextAnchor.MiddleCenter).GetComponent<Text>();

        textStatusBackground = builder.DrawImage(0.006283381f, 0.6678612f, 0.574f, 0.853f,
                                       UIBuilder.getSpriteByName("Ramka_status"), gameObject, Color.white, false, "GamePlay_ConstructWindow_TextStatus_Background"
                                       );
        // Sliced type lets the status frame sprite stretch without distorting its borders.
        textStatusBackground.GetComponent<Image>().type = Image.Type.Sliced;

        textStatusConstruction = builder.DrawText(0.02671254f, 0.1927504f, 0.5661416f, 0.7308612f, string.Empty,
                                           gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConstructWindow_TextStatusConstruction_Text",
                                           22, TextAnchor.MiddleCenter).GetComponent<Text>();

        // Child of the status frame, so hiding that frame for _Function also hides this text.
        textStatusCondition = builder.DrawText(0f, 0.42f, 1f, 1f, "Задайте количество повторов",
                                       textStatusBackground, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConstructWindow_TextStatus_Text",
                                           22, TextAnchor.MiddleCenter).GetComponent<Text>();
        textStatusCondition.font = builder.codeFont;

        backgroundFunction = builder.DrawImage(0.01617085f, 0.3193058f, 0.5661416f, 0.5431389f, UIBuilder.getSpriteByName("function_frame"),
                                       gameObject, Color.white, false, "GamePlay_ConstructWindow_Function_Background");

        backgroundCode.font = builder.codeFont;

        // All five constructs use the same frame sprite; only the diagram sprites below differ by
        // state.
        backgroundType = new Dictionary<StateWindow, Sprite>();
        backgroundType.Add(StateWindow._for, UIBuilder.getSpriteByName("freym-dlya-for_16_9_zalivka"));
        backgroundType.Add(StateWindow._Function, UIBuilder.getSpriteByName("freym-dlya-for_16_9_zalivka"));
        backgroundType.Add(StateWindow._If, UIBuilder.getSpriteByName("freym-dlya-for_16_9_zalivka"));
        backgroundType.Add(StateWindow._IfElse, UIBuilder.getSpriteByName("freym-dlya-for_16_9_zalivka"));
        backgroundType.Add(StateWindow._While, UIBuilder.getSpriteByName("freym-dlya-for_16_9_zalivka"));

        backgroundTypeDiagram = new Dictionary<StateWindow, Sprite>();
        backgroundTypeDiagram.Add(StateWindow._for, UIBuilder.getSpriteByName("for_frame"));
        backgroundTypeDiagram.Add(StateWindow._Function, UIBuilder.getSpriteByName("function_frame"));
        backgroundTypeDiagram.Add(StateWindow._If, UIBuilder.getSpriteByName("if_frame"));
        backgroundTypeDiagram.Add(StateWindow._IfElse, UIBuilder.getSpriteByName("if_else_frame"));
        backgroundTypeDiagram.Add(StateWindow._While, UIBuilder.getSpriteByName("while_frame"));

        backgroundTypeTextDescription = new Dictionary<StateWindow, string>();
        backgroundTypeTextDescription.Add(StateWindow._for,
                            "Цикл FOR позволяет повторить одну или несколько команд заданное количество раз. Чаще всего этот цикл использует специальную переменную, которая называется счётчиком и нужна для того, чтобы понимать сколько повторений уже сделано.");
        backgroundTypeTextDescription.Add(StateWindow._Function,
                            "Функция это набор действий, вызвать которую можно в любом месте программы.");
        backgroundTypeTextDescription.Add(StateWindow._If,
                            "Условный оператор IF. Указанные заданные действие выполнятся, только в случаи выполнения условия, иначе оператор будет проигнорирован.");
        backgroundTypeTextDescription.Add(StateWindow._IfElse,
                            "Условный оператор IF ELSE. Это оператор который позволяет выполнять одно из двух действий, в зависимости от того выполняется условие или нет. Одновременно выполнятся два действия не могут.");
        backgroundTypeTextDescription.Add(StateWindow._While,
                            "Цикл с предусловием WHILE (слово while переводится с английского языка как «пока»), данный цикл позволяет выполнить одну и ту же команду или несколько команд пока заданное нами условие истинно.");

        // Filled once with the pseudocode Language gives at start-up. SetBackground takes its code
        // text from GetBackgroundCode, not from this table.
        backgroundTypeTextCode = new Dictionary<StateWindow, string>();
        backgroundTypeTextCode.Add(StateWindow._for, Language.GetForPseudocode());
        backgroundTypeTextCode.Add(StateWindow._Function, Language.GetFunctionPseudocode());
        backgroundTypeTextCode.Add(StateWindow._If, Language.GetIfPseudocode());
        backgroundTypeTextCode.Add(StateWindow._IfElse, Language.GetIfElsePseudocode());
        backgroundTypeTextCode.Add(StateWindow._While, Language.GetWhilePseudocode());

        // Storage has no parent and zero anchors. It is deactivated at the end of this method so
        // every panel parked in it stays hidden.
        storage = builder.DrawPanel(0, 0, 0, 0, null, "GamePlay_WindowConstruct_Storage");

        nameConstruct = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_NameConstruct_Panel");
        textNameConstruct = builder.DrawText(0, 0, 1, 1, string.Empty,
                                       nameConstruct, "Untagged", Color.white, FontStyle.Normal, "GamePlay_WindowConstruct_NameConstruct_Text",
                                           35, TextAnchor.MiddleCenter)
                                       .GetComponent<Text>();

        messageWindow = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_MessageWindow_Panel");
        textMessageWindow = builder.DrawText(0, 0, 1, 1, string.Empty,
                                       messageWindow, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_MessageWindow_Text",
                                           25, TextAnchor.UpperCenter).GetComponent<Text>();

        sizeMemory = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_SizeMemory_Panel");
        builder.DrawText(0, 0.5f, 0.8156694f, 1, "Количество команд",
                                       sizeMemory, "Untagged", Color.white, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory_Text"
                                       );
        // The fill is hidden and the handle restyled as a yellow cell. Range and value are set
        // later by AddSizeMemory.
        sliderMemory = builder.DrawSlider(0.195f, 0.03f, 0.805f, 0.48f, new Color(0, 0, 0, 0),
                                       Color.grey,
                                       Color.white, 0, 0, "GamePlay_WindowConstruct_SizeMemory_Slider",
                                           sizeMemory).GetComponent<Slider>();
        sliderMemory.fillRect.gameObject.SetActive(false);
        sliderMemory.handleRect.GetComponent<Image>().sprite = UIBuilder.getSpriteByName("cell_Background");
        sliderMemory.handleRect.GetComponent<Image>().type = Image.Type.Sliced;
        sliderMemory.handleRect.GetComponent<Image>().color = new Color(1f, 0.8f, 0f, 1f);

        builder.DrawText(0.01f, 0.03f, 0.17f, 0.5f, "1", sizeMemory,
                                       "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory_MinValue").GetComponent<Text>();
        currentMemory = builder.DrawText(0.82f, 0.51f, 0.98f, 0.96f, string.Empty,
                                       sizeMemory, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory_CurrentValue").GetComponent<Text>();
        maxMemory = builder.DrawText(0.82f, 0.03f, 0.98f, 0.48f, string.Empty,
                                       sizeMemory, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory_MaxValue"
                                       ).GetComponent<Text>();

        // Mirrors the slider into the current-value label and drops any fraction; for example, 3.0
        // shows as 3.
        sliderMemory.onValueChanged.AddListener(
            delegate(float data)
            {
                int number = (int)data;
                currentMemory.text = number.ToString();
            }
        );

        // Second size slider, for the else branch of if-else. It has its own labels and listener
        // but the same panel name as the first.
        sizeMemory2 = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_SizeMemory_Panel");
        builder.DrawText(0, 0.5f, 0.8156694f, 1, "Количество команд",
                                       sizeMemory2, "Untagged", Color.white, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory_Text"
                                       );
        sliderMemory2 = builder.DrawSlider(0.195f, 0.03f, 0.804f, 0.48f, new Color(0, 0, 0, 0),
                                       Color.grey,
                                       Color.white, 0, 0, "GamePlay_WindowConstruct_SizeMemory2_Slider",
                                           sizeMemory2).GetComponent<Slider>();
        sliderMemory2.fillRect.gameObject.SetActive(false);
        sliderMemory2.handleRect.GetComponent<Image>().sprite = UIBuilder.getSpriteByName("cell_Background");
        sliderMemory2.handleRect.GetComponent<Image>().type = Image.Type.Sliced;
        sliderMemory2.handleRect.GetComponent<Image>().color = new Color(1f, 0.8f, 0f, 1f);

        builder.DrawText(0, 0, 0.18f, 0.5f, "1", sizeMemory2,
                                       "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory2_MinValue"
                                       ).GetComponent<Text>();
        currentMemory2 = builder.DrawText(0.82f, 0.5f, 1, 1, string.Empty,
                                       sizeMemory2, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory2_CurrentMemory"
                                       ).GetComponent<Text>();
        maxMemory2 = builder.DrawText(0.82f, 0, 1, 0.48f, string.Empty,
                                       sizeMemory2, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_SizeMemory2_MaxValue"
                                       ).GetComponent<Text>();

        sliderMemory2.onValueChanged.AddListener(
            delegate(float data)
            {
                int number = (int)data;
                currentMemory2.text = number.ToString();
            }
        );

        inputFieldRepetitions = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_InputFieldRepetitions");
        textInputFieldRepetitions = builder.DrawText(0.33f, 0, 0.66f, 1, string.Empty,
                                       inputFieldRepetitions, "Untagged", Color.black, FontStyle.Normal, "GamePlay_WindowConstruct_InputFieldRepetitions_Input_Text",
                                           25, TextAnchor.MiddleCenter).GetComponent<Text>();

        butMinus = builder.DrawButton(0.012f, 0.07f, 0.3274f, 0.9335f,
                                       UIBuilder.getSpriteByName("for_decrement_button"), Color.yellow, Color.yellow, "-",
                                           inputFieldRepetitions, FontStyle.Normal, "GamePlay_WindowConstruct_InputFieldRepetitions_Button_Minus",
                                           35, TextAnchor.MiddleCenter, Color.black
                                       ).GetComponent<Button>();
        butPlus = builder.DrawButton(0.6732f, 0.07f, 0.9856f, 0.9335f,
                                       UIBuilder.getSpriteByName("for_increment_button"), Color.yellow, Color.yellow, "+",
                                           inputFieldRepetitions, FontStyle.Normal, "GamePlay_WindowConstruct_InputFieldRepetitions_Button_Plus",
                                           35, TextAnchor.MiddleCenter, Color.black
                                       ).GetComponent<Button>();
        
        // Decrements the count but never below 2: from 3 it goes to 2, and at 2 the click does
        // nothing. The text is parsed each time, so it must hold an integer. ShowFor sets
        // currentSelectCondition to this same Text.
        butMinus.onClick.AddListener(() =>
        {
            int i = int.Parse(textInputFieldRepetitions.text);
            if (i == 2) return;
            textInputFieldRepetitions.text = (i -= 1).ToString();
            currentSelectCondition.text = textInputFieldRepetitions.text;
        });
        
        // Increments with no upper limit; for example, 2 becomes 3.
        butPlus.onClick.AddListener(() =>
        {
            int i = int.Parse(textInputFieldRepetitions.text);
            textInputFieldRepetitions.text = (i += 1).ToString();
            currentSelectCondition.text = textInputFieldRepetitions.text;
        });

        _variablesExtensionPanel = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_Variables_Wrapper_Panel");

        useVariableInputTogglePanel = builder.DrawPanel(0.16f, 0.66f, 0.84f, 1, _variablesExtensionPanel, "GamePlay_WindowConstruct_UseVariables_Panel");
        useVariableInputToggle = builder.DrawToggle(0.05f, 0, 0.2f, 1f, false, useVariableInputTogglePanel,
                                                        "GamePlay_WindowConstruct_UseVariables_Toggle", UIBuilder.getSpriteByName("Tumbler_Off"), UIBuilder.getSpriteByName("Tumbler_On"), null)
                                    .GetComponent<Toggle>();
        var valueLabel = builder.DrawText(0.2f, 0, 1, 1, "Использовать переменные", useVariableInputTogglePanel, "Untagged", Color.white, FontStyle.Normal,
                                           "GamePlay_WindowConstruct_UseVariables_Label", 14, TextAnchor.MiddleCenter);

        variableInputPanel = builder.DrawPanel(0, 0, 1f, 0.66f, _variablesExtensionPanel, "GamePlay_WindowConstruct_VariableInput_Panel");
        var iteratorInput = builder.DrawInputField(0.008f, 0.072f, 0.327f, 0.96f, string.Empty, "Имя переменной", Color.white, false, variableInputPanel,
                                          UIBuilder.getSpriteByName("cell_Background"), "GamePlay_WindowConstruct_VariableInput_Iterator", TextAnchor.MiddleCenter, 14);
        var startoutput = builder.DrawInputField(0.343f, 0.072f, 0.66f, 0.96f, string.Empty, "Начальное значение", Color.white, false, variableInputPanel,
                                          UIBuilder.getSpriteByName("cell_Background"), "GamePlay_WindowConstruct_VariableInput_StartValue", TextAnchor.MiddleCenter, 14);
        var endoutput = builder.DrawInputField(0.674f, 0.072f, 0.992f, 0.96f, string.Empty, "Конечное значение", Color.white, false, variableInputPanel,
                                          UIBuilder.getSpriteByName("cell_Background"), "GamePlay_WindowConstruct_VariableInput_EndValue", TextAnchor.MiddleCenter, 14);
        // One ColorBlock with a grey highlight is copied onto all three inputs. ColorBlock is a
        // struct, so it must be assigned back to take effect.
        var inputColorBlock = iteratorInput.GetComponent<InputField>().colors;
        inputColorBlock.highlightedColor = UIBuilder.getColorRGB(176,176,176,255);
        iteratorInput.GetComponent<InputField>().colors = inputColorBlock;
        startoutput.GetComponent<InputField>().colors = inputColorBlock;
        endoutput.GetComponent<InputField>().colors = inputColorBlock;

        // The controller starts disabled and then follows the toggle through the listener below.
        _forVariableController = variableInputPanel.AddComponent<ForVariableInputController>();
        _forVariableController.Initialize(builder, iteratorInput, startoutput, endoutput, ui);
        _forVariableController.SetEnabled(false);

        // Toggle on turns the fixed-count buttons off and the variable inputs on; toggle off does
        // the reverse. Other methods call onValueChanged.Invoke directly to apply this without
        // changing isOn.
        useVariableInputToggle.onValueChanged.AddListener(value => {
             butMinus.interactable = !value;
             butPlus.interactable = !value;
             _forVariableController.SetEnabled(value);
        });

        buttonCreatePanel = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_ButtonCreate_Panel");
        var bg = builder.DrawButton(0.671f, 0.041f, 0.9937167f, 0.9487504f, UIBuilder.getSpriteByName("cell_Background"),
                        new Color(0, 1f, 0, 0.4f), Color.grey, "Принять", buttonCreatePanel, FontStyle.Normal,
                        "GamePlay_WindowConstruct_ButtonCreate_Create", 25,
                        TextAnchor.MiddleCenter, Color.white);
        // Reads currentModeWIndow at click time, so one button serves both create and edit.
        bg.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (currentModeWIndow == ModeWindow.edit)
                Save();
            else
                Create();
        });

        var cn = builder.DrawButton(0.3388583f, 0.041f , 0.6602833f, 0.9487504f, UIBuilder.getSpriteByName("cell_Background"),
                        new Color(1f, 0.8f, 0f, 0.4f), Color.grey, "Отмена", buttonCreatePanel, FontStyle.Normal,
                        "GamePlay_WindowConstruct_ButtonCreate_Cancel", 25,
                        TextAnchor.MiddleCenter, Color.white);
        cn.GetComponent<Button>().onClick.AddListener(() => Cancel());

        deleteEditButton = builder.DrawButton(0.0063f, 0.041f, 0.3278583f, 0.9487504f, UIBuilder.getSpriteByName("cell_Background"),
                        new Color(1f, 0, 0, 0.4f), Color.grey, "Удалить", buttonCreatePanel, FontStyle.Normal,
                        "GamePlay_WindowConstruct_ButtonEdit_Delete", 25,
                        TextAnchor.MiddleCenter, Color.white);
        // Clicks in create mode are ignored. AddCreateButtons also greys this button out.
        deleteEditButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (currentModeWIndow == ModeWindow.edit)
                Delete();
        });

        buttonExitPanel = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_ButtonExit_Panel");
        var cmm = builder.DrawButton(0.3f, 0.1f, 0.7f, 0.9f, null, Color.grey, Color.grey, "Закрыть", buttonExitPanel, FontStyle.Normal,
                        "GamePlay_WindowConstruct_ButtonExit_Close", 14,
                        TextAnchor.MiddleCenter, Color.white);
        cmm.GetComponent<Button>().onClick.AddListener(() => Cancel());

        ConditionButtonPanel = builder.DrawPanel(0, 0, 0, 0, storage, "GamePlay_WindowConstruct_Condition_Button_Panel");
        // Diamond button that opens the condition editor. AddConditions and ConditionClose switch
        // its label between a question mark and a green check to show whether a condition is set.
        var dr = builder.DrawButton(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Romb_Condition"), Color.yellow, Color.yellow, "?",
                        ConditionButtonPanel, FontStyle.Normal, "GamePlay_WindowConstruct_Condition_Button", 70, TextAnchor.MiddleCenter, Color.black);
        var image = (dr.GetComponent<Image>());
        dr.GetComponent<Button>().onClick.AddListener(() =>
        {
            _ConditionController.SetActiveObject(true);
        });


        // Deactivating storage last hides all the parked panels at once.
        storage.SetActive(false);
    }

    #endregion

    #region Создание/удаление/редактирование конструкций(кроме функций)

    /// <summary>
    /// Clears currentSelectCondition when its text is not a whole number. For example, "abc"
    /// becomes empty while "7" stays.
    /// </summary>
    private void CheckNumbers()
    {
        int value;
        if (!int.TryParse(currentSelectCondition.text, out value))
            currentSelectCondition.text = string.Empty;
    }

    /// <summary>
    /// Asks memory to remove its current construct, then parks the panels and hides the window. The
    /// Delete button reaches this only in edit mode.
    /// </summary>
    private void Delete()
    {
        memory.DelConstruct();
        Reset();
        SetActiveWindow(false);
    }

    /// <summary>
    /// Shared by the Cancel and Close buttons. Nothing is written to memory.
    /// </summary>
    private void Cancel()
    {
        Reset();
        SetActiveWindow(false);
    }

    /// <summary>
    /// Edit-mode counterpart of Create: it applies the same per-state validation but calls
    /// EditConstruct on the selected construct. A failed check shows a message and returns early,
    /// leaving the window open with the entered data. Every other path ends with Reset and hides
    /// the window.
    /// </summary>
    private void Save()
    {
        switch (currentState)
        {
            case StateWindow._for:
                var maximumDepth = (int)sliderMemory.value;
                
                if (CheckFields())
                {
                    // CheckFields and GetForParameters choose the fixed-count or variable branch
                    // by the same test, so the string passed here comes from the branch just
                    // validated.
                    if (maximumDepth > 0) memory.EditConstruct(Constructions._for, GetForParameters(), maximumDepth);
                    // The variable inputs are cleared once validation has passed.
                    _forVariableController.ResetInput();
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Неверные параметры цикла");
                    return;
                }

                break;

            case StateWindow._While:
                maximumDepth = (int)sliderMemory.value;
                string condition = string.Empty;

                if (_ConditionController.IsFull())
                {
                    // The condition editor formats its condition using namePlayer, which ShowWhile
                    // stored.
                    condition = _ConditionController.GetString(namePlayer);
                    memory.EditConstruct(Constructions._while, condition, maximumDepth);
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

                break;

            case StateWindow._If:
                maximumDepth = (int)sliderMemory.value;
                condition = string.Empty;
                if (_ConditionController.IsFull())
                {
                    // Looks up the same child that _ConditionController caches.
                    condition =
                        conditionPanel.transform.Find("GamePlay_Condition").GetComponent<ConditionController>().
                            GetString(namePlayer);
                    memory.EditConstruct(Constructions._if, condition, maximumDepth);
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

                break;

            case StateWindow._IfElse:
                maximumDepth = (int)sliderMemory.value;
                var maximumDepth2 = (int)sliderMemory2.value;
                condition = string.Empty;
                if (_ConditionController.IsFull())
                {
                    condition =
                        conditionPanel.transform.Find("GamePlay_Condition").GetComponent<ConditionController>().
                            GetString(namePlayer);

                        // This calls EditConstruct with both branch sizes. Their sum may not exceed
                        // the free cells (maxValue - 1, as in the per-branch limits) plus the block's
                        // previous branch sizes.
                        if (maximumDepth + maximumDepth2 <= maxValue - 1 + prevValueSlider + prevValueSlider2)
                        {
                            memory.EditConstruct(Constructions._ifElse, condition, maximumDepth, maximumDepth2);
                        }
                        else
                        {
                            UIShowMessage.instance.ShowText("Ошибка!!!", "Сумма памяти If и Else не должна быть больше доступной памяти.");
                            return;
                        }
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

                break;

            case StateWindow._Function:
                maximumDepth = (int)sliderMemory.value;

                if (maximumDepth > 0)
                {
                    memory.EditConstruct(Constructions._Function, string.Empty, maximumDepth);
                }
                else
                {
                    SetTextError("Ошибка!!!");
                }
                

                break;
        }

        Reset();
        SetActiveWindow(false);
    }

    /// <summary>
    /// Adds a new construct to memory from the window's inputs, according to currentState. For
    /// needs valid fixed or variable parameters, while and if need a full condition, if-else also
    /// needs both branch sizes to fit in maxValue, and function needs a size above zero. Validation
    /// failures show a message and return with the window still open. Otherwise the panels are
    /// parked and the window is hidden.
    /// </summary>
    private void Create()
    {
        switch (currentState)
        {
            case StateWindow._for:
                var maximumDepth = (int)sliderMemory.value;
                
                if (CheckFields())
                {
                    // A slider value of 0 skips AddConstruct, but the variable inputs are still
                    // cleared and the window still closes.
                    if (maximumDepth > 0) memory.AddConstruct(Constructions._for, GetForParameters(), maximumDepth);
                    _forVariableController.ResetInput();
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Неверные параметры цикла");
                    return;
                }
                break;

            case StateWindow._While:
                maximumDepth = (int)sliderMemory.value;
                string condition = string.Empty;

                if (_ConditionController.IsFull())
                {
                    condition = _ConditionController.GetString(namePlayer);
                    memory.AddConstruct(Constructions._while, condition, maximumDepth);
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

               
                break;

            case StateWindow._If:
                maximumDepth = (int)sliderMemory.value;
                condition = string.Empty;
                if (_ConditionController.IsFull())
                {
                    condition =
                        conditionPanel.transform.Find("GamePlay_Condition").GetComponent<ConditionController>().
                            GetString(namePlayer);
                    memory.AddConstruct(Constructions._if, condition, maximumDepth);
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

                break;

            case StateWindow._IfElse:
                maximumDepth = (int)sliderMemory.value;
                var maximumDepth2 = (int)sliderMemory2.value;
                condition = string.Empty;
                if (_ConditionController.IsFull())
                {
                    condition =
                        conditionPanel.transform.Find("GamePlay_Condition").GetComponent<ConditionController>().
                            GetString(namePlayer);
                    // The sum of both branches is checked against free memory. For example, maxValue 6
                    // accepts if=4, else=2 and rejects if=4, else=3. Save in edit mode also
                    // counts the block's previous branch sizes.
                    if (maximumDepth + maximumDepth2 <= maxValue)
                    {
                        // Both branch sizes go to memory in one call, the if branch first.
                        memory.AddConstruct(Constructions._ifElse, condition, maximumDepth, maximumDepth2);
                    }
                    else
                    {
                        UIShowMessage.instance.ShowText("Ошибка!!!", "Сумма памяти If и Else не должна быть больше доступной памяти.");
                        return;
                    }
                }
                else
                {
                    UIShowMessage.instance.ShowText("Ошибка!!!", "Условие должно быть введено.");
                    return;
                }

                break;

            case StateWindow._Function:
                maximumDepth = (int)sliderMemory.value;

                if (maximumDepth > 0)
                {
                    memory.AddConstruct(Constructions._Function, string.Empty, maximumDepth);
                }
                else
                {
                    SetTextError("Ошибка!!!");
                }

                break;
        }

        Reset();
        SetActiveWindow(false);
    }

    private void SetTextError(string text)
    {
        textError.text = text;
    }

    /// <summary>
    /// Builds the for-loop parameter string. In fixed-count mode (toggle off and - button enabled)
    /// it is "0,0,N"; for example, 5 repetitions give "0,0,5", and SetForParameters reads the count
    /// back from the third field. Otherwise the variable controller supplies the string if its
    /// inputs are valid; if not, an error message appears and the result is empty. A non-numeric
    /// count also gives an empty string.
    /// </summary>
    private string GetForParameters()
    {
        var value = string.Empty;

        // Disabling the - button, as SetRepetitionsActive(false) and the variables-only mode do,
        // sends this to the variable branch even when the toggle is off.
        if (!useVariableInputToggle.isOn && butMinus.interactable)
        {
            int val;
            var status = int.TryParse(textInputFieldRepetitions.text, out val);
            if (status)
            {
                value = "0" + "," + "0" + "," + val;
            }
        }
        else
        {
            if (_forVariableController.GetStatus())
            {
                value = _forVariableController.GetParameterString();
            }
            else
            {
                UIShowMessage.instance.ShowText("Ошибка!", "Некорректные параметры цикла");
            }
        }
        return value;
    }

    /// <summary>
    /// Uses the same branch test as GetForParameters. Fixed mode only needs the count to parse as
    /// an integer ("3" passes, "" fails); variable mode defers to the controller's GetStatus.
    /// </summary>
    private bool CheckFields()
    {
        bool valid = false;
        if (!useVariableInputToggle.isOn && butMinus.interactable)
        {
            int val;
            valid = int.TryParse(textInputFieldRepetitions.text, out val);
        }
        else
        {
            valid = _forVariableController.GetStatus();
        }
        return valid;
    }

    /// <summary>
    /// Sets the for-loop input mode for later ShowFor calls: the two flags drive
    /// RefreshForInputsAccessibility and AddVariableModeToggle, while the +/- buttons follow active
    /// at once. The toggle is made non-interactive in every case; the next ShowFor may re-enable
    /// it.
    /// </summary>
    public void SetRepetitionsActive(bool active, bool onlyRepetitions = false, bool onlyVariables = false)
    {
        isRepetitionsOnly = onlyRepetitions;
        isVariablesOnly = onlyVariables;
        butPlus.interactable = active;
        butMinus.interactable = active;
        useVariableInputToggle.interactable = false;
    }

    /// <summary>
    /// Tells the condition editor whether its variable button may be used.
    /// </summary>
    public void SetAccessToVariablesInConditions(bool active)
    {
        _ConditionController.SetVariableButtonActive(active);
    }

    /// <summary>
    /// Runs after SetForParameters, so the mode flags override the restored toggle.
    /// Repetitions-only forces the count buttons on and the toggle off, locks the variable panel
    /// and unlocks the count. Variables-only runs the toggle listener with true when the
    /// controller's storage is not empty, then locks the count and the +/- buttons. With neither
    /// flag, both panels are unlocked and the toggle and buttons keep their earlier state.
    /// </summary>
    private void RefreshForInputsAccessibility()
    {
        if (isRepetitionsOnly)
        {
            butPlus.interactable = true;
            butMinus.interactable = true;
            useVariableInputToggle.isOn = false;
            useVariableInputToggle.interactable = false;
            UIBuilder.LockElement(_variablesExtensionPanel);
            UIBuilder.UnlockElement(inputFieldRepetitions);
            textStatusCondition.text = "Задайте количество повторов";
        }
        else if (isVariablesOnly)
        {
            useVariableInputToggle.interactable = true;
            // Invoke runs the listeners directly and leaves isOn unchanged. With empty storage it
            // passes false, which turns the variable inputs off.
            useVariableInputToggle.onValueChanged.Invoke(!_forVariableController.IsStorageEmpty());
            useVariableInputToggle.interactable = false;
            butMinus.interactable = false;
            butPlus.interactable = false;
            UIBuilder.LockElement(inputFieldRepetitions);
            UIBuilder.UnlockElement(_variablesExtensionPanel);
            textStatusCondition.text = "Задайте параметры цикла";
        }
        else
        {
            UIBuilder.UnlockElement(_variablesExtensionPanel);
            UIBuilder.UnlockElement(inputFieldRepetitions);
            textStatusCondition.text = "Задайте параметры цикла";
        }
    }

    /// <summary>
    /// Parks every reusable panel back in the hidden storage and closes the condition editor, so a
    /// Show method starts with only the fixed widgets; each Show method calls it first. It clears
    /// no text, slider value or mode field; the Add helpers set those again when they place a
    /// panel.
    /// </summary>
    private void Reset()
    {
        nameConstruct.transform.SetParent(storage.transform);
        sizeMemory.transform.SetParent(storage.transform);
        sizeMemory2.transform.SetParent(storage.transform);
        inputFieldRepetitions.transform.SetParent(storage.transform);
        buttonCreatePanel.transform.SetParent(storage.transform);
        buttonExitPanel.transform.SetParent(storage.transform);
        messageWindow.transform.SetParent(storage.transform);

        ConditionButtonPanel.transform.SetParent(storage.transform);
        _ConditionController.SetActiveObject(false);

        _variablesExtensionPanel.transform.SetParent(storage.transform);
    }

    /// <summary>
    /// Expands a space-separated condition into full names. Parentheses are dropped, and the ten
    /// keys fall into three groups: the first four get namePlayer plus "Дальномер", the next four
    /// get namePlayer plus "ЛокДальномер", and the last two get only a leading dot. Other
    /// non-numeric tokens are padded with spaces, and numbers are copied unchanged. With namePlayer
    /// "P", "Север &gt; 3" becomes "P.Дальномер.Север &gt; 3".
    /// </summary>
    private bool IsRealCondition(ref string realCondition)
    {
        var fullCondition = string.Empty;
        var parsingCondition = new List<string>(realCondition.Split(' '));

        Dictionary<string, int> conditionAdditionalInfo = new Dictionary<string, int>(10);
        conditionAdditionalInfo.Add("Север", 0);
        conditionAdditionalInfo.Add("Юг", 0);
        conditionAdditionalInfo.Add("Запад", 0);
        conditionAdditionalInfo.Add("Восток", 0);
        conditionAdditionalInfo.Add("Впереди", 1);
        conditionAdditionalInfo.Add("Сзади", 1);
        conditionAdditionalInfo.Add("Слева", 1);
        conditionAdditionalInfo.Add("Справа", 1);
        conditionAdditionalInfo.Add("Здоровье", 2);
        conditionAdditionalInfo.Add("Энергия", 2);

        foreach (var currentCondition in parsingCondition)
        {
            // An empty token, as produced by a leading or doubled space, returns false and leaves
            // realCondition unchanged.
            if (currentCondition == string.Empty) return false;
            if (currentCondition == ")" || currentCondition == "(") continue;

            int temp;
            if (conditionAdditionalInfo.TryGetValue(currentCondition, out temp))
            {
                switch (temp)
                {
                    case 0:
                        fullCondition += namePlayer + "." + "Дальномер" + "." + currentCondition;
                        break;
                    case 1:
                        fullCondition += namePlayer + "." + "ЛокДальномер" + "." + currentCondition;
                        break;
                    case 2:
                        fullCondition += "." + currentCondition;
                        break;
                }
               continue;
            }
            int value;
            if (!int.TryParse(currentCondition, out value))
            {
                fullCondition += " " + currentCondition + " ";
                continue;
            }
            fullCondition += currentCondition;
        }

        realCondition = fullCondition;
        return true;
    }

    /// <summary>
    /// Reverses the prefixing for display: a value containing a dot is replaced by its third
    /// dot-separated part, so "P.Дальномер.Север" gives "Север". Values without a dot stay as they
    /// are.
    /// </summary>
    private void ToVisibleCondition(ref string oneCondition, ref string twoCondition)
    {
        if (oneCondition.IndexOf('.') != -1) oneCondition = oneCondition.Split('.')[2];
        if (twoCondition.IndexOf('.') != -1) twoCondition = twoCondition.Split('.')[2];
    }

    /// <summary>
    /// Public entry that records the condition status first, then hides the window.
    /// </summary>
    public void Close()
    {
        ConditionClose();
        SetActiveWindow(false);
    }

    /// <summary>
    /// Refreshes the status line and the diamond button after the condition editor closes. A full
    /// condition appears in the code font at size 17 with a green check; otherwise the prompt
    /// returns in the main font at size 22 with a black question mark.
    /// </summary>
    public void ConditionClose()
    {
        if (_ConditionController.IsFull())
        {
            string textCondition = _ConditionController.GetStringStatus();
            textStatusCondition.text = textCondition;
            textStatusCondition.font = UIBuilder.GetInstance.codeFont;
            UIBuilder.SetFontSize(textStatusCondition, 17);

            ConditionButtonPanel.GetComponentInChildren<Text>().text = "✓";
            ConditionButtonPanel.GetComponentInChildren<Text>().color = new Color(0f, 0.8f, 0f);
        }
        else
        {
            textStatusCondition.text = "Задайте условие";
            textStatusCondition.font = UIBuilder.GetInstance.mainFont;
            UIBuilder.SetFontSize(textStatusCondition, 22);

            ConditionButtonPanel.GetComponentInChildren<Text>().text = "?";
            ConditionButtonPanel.GetComponentInChildren<Text>().color = UnityEngine.Color.black;
        }

    }

    #endregion

    #region Set Functions

    /// <summary>
    /// The Add helpers take anchors in the order minX, maxX, minY, maxY, not as Vector2 pairs. For
    /// example, (0, 1, 0.92, 1) spans the full width and the top 8 percent of the parent.
    /// </summary>
    private void AddNameConstruct(string text, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        textNameConstruct.text = text;

        SetElement(nameConstruct, minX, maxX, minY, maxY);
    }
     
    /// <summary>
    /// Writes the starting count before placing the panel on the diagram. ShowFor passes 2, which
    /// SetForParameters may then replace.
    /// </summary>
    private void AddInputFieldRepetitions(int currentRepetitions, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        textInputFieldRepetitions.text = currentRepetitions.ToString();
        SetDiagrammElement(inputFieldRepetitions, minX, maxX, minY, maxY);
    }

    private void AddVariableInputField(float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        SetDiagrammElement(variableInputPanel, minX, maxX, minY, maxY);
    }

    /// <summary>
    /// In mixed mode the toggle is usable only when the variable controller's storage is not empty;
    /// in either restricted mode it is locked. Variables-only also runs the toggle listener, as
    /// RefreshForInputsAccessibility does.
    /// </summary>
    private void AddVariableModeToggle()
    {
        if (isVariablesOnly || isRepetitionsOnly)
        {
            useVariableInputToggle.interactable = false;
        }
        else
        {
            useVariableInputToggle.interactable = !_forVariableController.IsStorageEmpty();
        }
        if (isVariablesOnly)
        {
            useVariableInputToggle.interactable = true;
            useVariableInputToggle.onValueChanged.Invoke(!_forVariableController.IsStorageEmpty());
            useVariableInputToggle.interactable = false;
            butMinus.interactable = false;
            butPlus.interactable = false;
        }
    }

    /// <summary>
    /// ShowFor calls this before SetForParameters and RefreshForInputsAccessibility, and both may
    /// change the toggle again.
    /// </summary>
    private void AddVariablesPanel(float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        SetDiagrammElement(_variablesExtensionPanel, minX, maxX, minY, maxY);
        AddVariableModeToggle();
    }

    /// <summary>
    /// Parents target to the diagram image and stretches it over the given fractions of that image.
    /// SetElement does the same relative to parentGO.
    /// </summary>
    private void SetDiagrammElement(GameObject target, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        target.transform.SetParent(backgroundDiagram.transform);
        UIBuilder.SetAnchorsAndStretchElem(target.GetComponent<RectTransform>(), new Vector2(minX, minY), new Vector2(maxX, maxY));
    }
    private void SetElement(GameObject target, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        target.transform.SetParent(parentGO.transform);
        UIBuilder.SetAnchorsAndStretchElem(target.GetComponent<RectTransform>(), new Vector2(minX, minY), new Vector2(maxX, maxY));
    }

    /// <summary>
    /// maxValue and minValue are set before value, so the slider clamps value into 1..maxValue; for
    /// example, maxValue 5 with currentValue 8 gives 5.
    /// </summary>
    private void AddSizeMemory(int currentValue, int maxValue, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        currentMemory.text = currentValue.ToString();
        maxMemory.text = maxValue.ToString();
        sliderMemory.maxValue = maxValue;
        sliderMemory.minValue = 1;
        sliderMemory.value = currentValue;
        SetDiagrammElement(sizeMemory, minX, maxX, minY, maxY);
    }

    private void AddSizeMemory2(int currentValue, int maxValue, float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        currentMemory2.text = currentValue.ToString();
        maxMemory2.text = maxValue.ToString();
        sliderMemory2.maxValue = maxValue;
        sliderMemory2.minValue = 1;
        sliderMemory2.value = currentValue;
        SetDiagrammElement(sizeMemory2, minX, maxX, minY, maxY);
    }

    /// <summary>
    /// Colours every state of the delete button dark grey with grey text so it looks inactive; its
    /// click handler ignores create mode anyway. AddEditButtons shares this panel and restores the
    /// red tint.
    /// </summary>
    private void AddCreateButtons(float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        var colorBlock = deleteEditButton.GetComponent<Button>().colors;
        colorBlock.pressedColor = UIBuilder.darkGrey;
        colorBlock.normalColor = UIBuilder.darkGrey;
        colorBlock.disabledColor = UIBuilder.darkGrey;
        colorBlock.highlightedColor = UIBuilder.darkGrey;

        deleteEditButton.GetComponent<Button>().colors = colorBlock;
        deleteEditButton.GetComponentInChildren<Text>().color = Color.grey;

        SetElement(buttonCreatePanel, minX, maxX, minY, maxY);
    }

    /// <summary>
    /// Restores the red tint the delete button was drawn with in InitialWindows, turning grey only
    /// while pressed, and makes its text white.
    /// </summary>
    private void AddEditButtons(float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        var colorBlock = deleteEditButton.GetComponent<Button>().colors;
        colorBlock.pressedColor = Color.grey;
        colorBlock.normalColor = new Color(1f, 0, 0, 0.4f);
        colorBlock.disabledColor = new Color(1f, 0, 0, 0.4f);
        colorBlock.highlightedColor = new Color(1f, 0, 0, 0.4f);

        deleteEditButton.GetComponent<Button>().colors = colorBlock;
        deleteEditButton.GetComponentInChildren<Text>().color = Color.white;

        SetElement(buttonCreatePanel, minX, maxX, minY, maxY);
    }

    private void AddExitButtons(float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        SetElement(buttonExitPanel, minX, maxX, minY, maxY);
    }

    private void AddNumbers()
    {
        
    }

    private void AddSensors()
    {
        
    }

    /// <summary>
    /// Loads dataCondition into the condition editor and places the diamond button inside
    /// conditionPanel at the given anchors. An empty string shows the prompt at size 25 with a
    /// question mark; otherwise the raw condition appears at size 17 with a green check. The editor
    /// stays closed until the button is clicked.
    /// </summary>
    private void AddConditions(string dataCondition = "", float minX = 0, float maxX = 0, float minY = 0, float maxY = 0)
    {
        _ConditionController.Reset();
        _ConditionController.Show(dataCondition);

        if (dataCondition == string.Empty)
        {
            textStatusCondition.text = "Задайте условие";
            UIBuilder.SetFontSize(textStatusCondition, 25);
            textStatusCondition.font = UIBuilder.GetInstance.mainFont;

            ConditionButtonPanel.GetComponentInChildren<Text>().text = "?";
            ConditionButtonPanel.GetComponentInChildren<Text>().color = UnityEngine.Color.black;
        }
        else
        {
            textStatusCondition.text = dataCondition;
            UIBuilder.SetFontSize(textStatusCondition, 17);
            textStatusCondition.font = UIBuilder.GetInstance.codeFont;
            ConditionButtonPanel.GetComponentInChildren<Text>().text = "✔";
            ConditionButtonPanel.GetComponentInChildren<Text>().color = new Color(0f, 0.8f, 0f);
        }

        ConditionButtonPanel.SetActive(true);
        ConditionButtonPanel.transform.SetParent(conditionPanel.transform);
        UIBuilder.SetAnchorsAndStretchElem(ConditionButtonPanel.GetComponent<RectTransform>(),
                                            new Vector2(minX, minY), new Vector2(maxX, maxY));
        // Sibling index 1 fixes where the button is drawn among conditionPanel's children.
        ConditionButtonPanel.transform.SetSiblingIndex(1);

        conditionPanel.SetActive(true);
        _ConditionController.SetActiveObject(false);
        // The editor gets the button's label so it can update the mark itself. The window is
        // hidden next, so callers must show it again, as ShowWhile, ShowIf and ShowIfElse do at
        // their end.
        _ConditionController.textCondition = ConditionButtonPanel.GetComponentInChildren<Text>();
        SetActiveWindow(false);
    }

    /// <summary>
    /// The message goes into the content layout group rather than onto the diagram; Reset later
    /// moves it back to storage.
    /// </summary>
    private void AddMessagePanel(string text)
    {
        textMessageWindow.text = text;

        content.AddElement(messageWindow, 1f, 0.4f);
    }

    private void AddBonusPanel(string title)
    {

    }

    #endregion

    #region Show Function

    /// <summary>
    /// Shows a title, a text and a close button. State _Message has no case in Create or Save, and
    /// the close button only runs Cancel.
    /// </summary>
    public void ShowMessagePanel(string title, string text)
    {
        Reset();
        currentState = StateWindow._Message;
        AddNameConstruct(title);
        AddMessagePanel(text);
        AddExitButtons();

        SetActiveWindow(true);
    }

    /// <summary>
    /// Same layout as ShowMessagePanel, but AddBonusPanel adds nothing, so only the title and close
    /// button appear.
    /// </summary>
    public void ShowBonusPanel(string title)
    {
        Reset();
        currentState = StateWindow._Message;
        AddNameConstruct(title);
        AddBonusPanel(title);
        AddExitButtons();

        SetActiveWindow(true);
    }

    /// <summary>
    /// Opens the for-loop editor, and the steps must run in this order. Reset clears the previous
    /// layout and the panels are placed with defaults; create mode also clears the variable inputs.
    /// SetForParameters then restores param (the default "0,0,2" sets the count to 2).
    /// RefreshForInputsAccessibility applies the mode flags last so they win over the restored
    /// toggle.
    /// </summary>
    public void ShowFor(ModeWindow mode, int maxValueSlider, int currentValueSlider = 0, string param = "0,0,2")
    {
        Reset();
        currentModeWIndow = mode;
        currentState = StateWindow._for;
        SetBackground(currentState);
        AddNameConstruct("For", 0f, 1f, 0.9204447f, 1f);
        AddInputFieldRepetitions(2, 0.155f, 0.846f, 0.744f, 0.875f);
        AddVariablesPanel(0.155f, 0.85f, 0.427f, 0.618f);
        // Points the shared selection at the count text, so the +/- handlers and CheckNumbers act
        // on it.
        currentSelectCondition = textInputFieldRepetitions;
        AddSizeMemory(currentValueSlider, maxValueSlider, 0.155f, 0.846f, 0.083f, 0.33f);

        switch (mode)
        {
            case ModeWindow.create:
                AddCreateButtons(0f, 1f, 0f, 0.1815835f); 
                _forVariableController.ResetInput();
                break;
            case ModeWindow.edit: AddEditButtons(0f, 1f, 0f, 0.1815835f); break;
        }

        SetForParameters(param);

        RefreshForInputsAccessibility();
        SetActiveWindow(true);
    }

    /// <summary>
    /// Shows or hides the whole window by toggling this object's parent, which must exist, and
    /// refreshes the code title with the current language name.
    /// </summary>
    public void SetActiveWindow(bool active)
    {
        transform.parent.gameObject.SetActive(active);
        SetCodePanelName();
    }

    /// <summary>
    /// The null check lets this run before InitialWindows has drawn the title.
    /// </summary>
    public void SetCodePanelName()
    {
        if (constructCodeTitle != null) 
            constructCodeTitle.text = String.Format("Исходный код ({0})", Language.GetLanguageName());
    }

    /// <summary>
    /// With isDelete true the size slider is placed for the player. Otherwise it stays in storage,
    /// a message says that editing is not allowed, and the slider is set out of view so that Save
    /// keeps the current size.
    /// </summary>
    public void ShowFunction(ModeWindow mode, int maxValueSlider, int currentValueSlider = 1, bool isDelete = true)
    {
        Reset();
        currentModeWIndow = mode;

        currentState = StateWindow._Function;
        SetBackground(currentState);
        AddNameConstruct("Function", 0f, 1f, 0.9204447f, 1f);
        if (isDelete)
        {
            textStatusConstruction.text = String.Empty;
            AddSizeMemory(currentValueSlider, maxValueSlider, 0.1529f, 0.8498f, 0.6097f, 0.8588f);
        }
        else
        {
            backgroundFunction.gameObject.SetActive(false);
            textStatusConstruction.text = "Редактирование функции запрещено.";
            // The larger of the two values becomes the maximum so the current size is not clamped;
            // for example, maximum 2 and current 5 give a range up to 5 and a value of 5.
            sliderMemory.maxValue = Mathf.Max(maxValueSlider, currentValueSlider);
            sliderMemory.value = currentValueSlider;
        }
        

        switch (mode)
        {
            case ModeWindow.create:
                AddCreateButtons(0f, 1f, 0f, 0.1815835f);
                break;

            case ModeWindow.edit:
                AddEditButtons(0f, 1f, 0f, 0.1815835f);
                break;
        }

        SetActiveWindow(true);
    }

    /// <summary>
    /// Stores namePlayer for condition formatting and places the condition button with anchors
    /// chosen by the screen aspect ratio. For a ratio outside the five cases, AddConditions is
    /// skipped and the editor is neither reset nor loaded. The final SetActiveWindow(true) is
    /// needed because AddConditions hides the window.
    /// </summary>
    public void ShowWhile(ModeWindow mode, int maxValueSlider, int currentValueSlider = 0, string namePlayer = "", string dataCondition = "")
    {
        Reset();
        currentModeWIndow = mode;
        currentState = StateWindow._While;
        SetBackground(currentState);
        this.namePlayer = namePlayer;

        AddNameConstruct("While", 0f, 1f, 0.9204447f, 1f);
        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.545f, 0.675f); break;
            case UIBuilder.AspectRatio.a4_3:
                AddConditions(dataCondition, 0.1847f, 0.365f, 0.5459f, 0.674f); break;
            case UIBuilder.AspectRatio.a3_2:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.546f, 0.676f); break;
            case UIBuilder.AspectRatio.a16_9:
                AddConditions(dataCondition, 0.1594f, 0.326f, 0.5466f, 0.679f); break;
            case UIBuilder.AspectRatio.a16_10:
                AddConditions(dataCondition, 0.16f, 0.326f, 0.542f, 0.679f); break;
        }

        AddSizeMemory(currentValueSlider, maxValueSlider, 0.232f, 0.928f, 0.193f, 0.44f);

        switch (mode)
        {
            case ModeWindow.create:
                AddCreateButtons(0f, 1f, 0f, 0.1815835f);
                break;

            case ModeWindow.edit:
                AddEditButtons(0f, 1f, 0f, 0.1815835f);
                break;
        }

        SetActiveWindow(true);
    }

    /// <summary>
    /// Same flow as ShowWhile; only the size slider sits at a different spot on the if diagram.
    /// </summary>
    public void ShowIf(ModeWindow mode, int maxValueSlider, int currentValueSlider = 0, string namePlayer = "", string dataCondition = "")
    {
        Reset();
        currentModeWIndow = mode;
        currentState = StateWindow._If;
        SetBackground(currentState);
        this.namePlayer = namePlayer;

        AddNameConstruct("If", 0f, 1f, 0.9204447f, 1f);
        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.545f, 0.675f); break;
            case UIBuilder.AspectRatio.a4_3:
                AddConditions(dataCondition, 0.1847f, 0.365f, 0.5459f, 0.674f); break;
            case UIBuilder.AspectRatio.a3_2:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.546f, 0.676f); break;
            case UIBuilder.AspectRatio.a16_9:
                AddConditions(dataCondition, 0.1594f, 0.326f, 0.5466f, 0.679f); break;
            case UIBuilder.AspectRatio.a16_10:
                AddConditions(dataCondition, 0.16f, 0.326f, 0.542f, 0.679f); break;
        }
        
        AddSizeMemory(currentValueSlider, maxValueSlider, 0.305f, 1f, 0.268f, 0.523f);

        switch (mode)
        {
            case ModeWindow.create:
                AddCreateButtons(0f, 1f, 0f, 0.1815835f);
                break;

            case ModeWindow.edit:
                AddEditButtons(0f, 1f, 0f, 0.1815835f);
                break;
        }

        SetActiveWindow(true);
    }

    /// <summary>
    /// Both sliders start from the free memory maxValueSlider, which is also stored in maxValue for
    /// the sum check. In edit mode each slider's limit grows by its own branch size minus one, and
    /// both sizes are kept for Save.
    /// </summary>
    public void ShowIfElse(ModeWindow mode, int maxValueSlider, int currentValueSlider = 1, int currentValueSlider2 = 1, string namePlayer = "", string dataCondition = "")
    {
        Reset();
        currentModeWIndow = mode;
        currentState = StateWindow._IfElse;
        SetBackground(currentState);
        this.namePlayer = namePlayer;

        AddNameConstruct("If Else", 0f, 1f, 0.9204447f, 1f);
        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.545f, 0.675f); break;
            case UIBuilder.AspectRatio.a4_3:
                AddConditions(dataCondition, 0.1847f, 0.365f, 0.5459f, 0.674f); break; 
            case UIBuilder.AspectRatio.a3_2:
                AddConditions(dataCondition, 0.184f, 0.365f, 0.546f, 0.676f); break;
            case UIBuilder.AspectRatio.a16_9:
                AddConditions(dataCondition, 0.1594f, 0.326f, 0.5466f, 0.679f); break;
            case UIBuilder.AspectRatio.a16_10:
                AddConditions(dataCondition, 0.16f, 0.326f, 0.542f, 0.679f); break;
        }

        var savedMaxValue1 = maxValueSlider;
        var savedMaxValue2 = maxValueSlider;
        maxValue = maxValueSlider;

        if (mode == ModeWindow.edit)
        {
            // For example, free memory 5 with branches 3 and 2 gives limits 7 and 6, and Save then
            // accepts a sum up to 5 - 1 + 3 + 2 = 9.
            savedMaxValue1 += currentValueSlider - 1;
            savedMaxValue2 += currentValueSlider2 - 1;
            prevValueSlider = currentValueSlider;
            prevValueSlider2 = currentValueSlider2;
        }


        AddSizeMemory(currentValueSlider, savedMaxValue1, 0.3028f, 1, 0.373f, 0.619f);
        AddSizeMemory2(currentValueSlider2, savedMaxValue2, 0, 0.693f, 0.1097f, 0.3588f);

        switch (mode)
        {
            case ModeWindow.create:
                AddCreateButtons(0f, 1f, 0f, 0.1815835f);
                break;

            case ModeWindow.edit:
                AddEditButtons(0f, 1f, 0f, 0.1815835f);
                break;
        }

        SetActiveWindow(true);
    }

    /// <summary>
    /// Restores a saved for-loop parameter string. The wrapper markers are stripped first. A string
    /// containing ~ is a variable loop: its ~ marks are removed, the three comma fields fill
    /// iterator, start and end, and the toggle is turned on. Otherwise the third field becomes the
    /// count ("0,0,4" gives 4) and the toggle is turned off. Fewer than three fields throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void SetForParameters(string param)
    {
       param  = param
           .Replace("{'", string.Empty)
           .Replace("'^}", string.Empty);

        if (param.Contains("~"))
        {
            var values = param.Replace("~", string.Empty).Split(',');
            _forVariableController.FillInputsWith(values[0], values[1], values[2]);
            // Setting isOn runs the toggle listener when the value changes, which switches the +/-
            // buttons and the variable controller.
            useVariableInputToggle.isOn = true;
        }
        else
        {
            textInputFieldRepetitions.text = param.Split(',')[2];
            useVariableInputToggle.isOn = false;
        }
    }

    #endregion
}
