/*
 * Tests single controls of the gameplay screen on a scene built by hand, without entering a level.
 * Tests call button onClick handlers, controller methods and StandInPlayer input directly, then
 * read controller fields, button state or the Memory object instead of program text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using GalbeVia;
using MemorySystem;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Faults on the gameplay screen's paths, on the screen as UIGamePlay builds it (Initial, then the
// memory panels of a level's robots) for one robot "Bot" with 10 memory cells, Main taking 4; the
// game is started first for the shell's state (data channel, state buffer). The jobs themselves
// are in GameplayJobsTests.
public class GameplayScreenTests
{
    /// <summary>
    /// Shared by the test methods; xUnit builds a new instance for each test, so edits never carry
    /// over from one test to the next.
    /// </summary>
    private readonly UIGamePlay ui;
    private readonly Memory memory;

    public GameplayScreenTests()
    {
        TestHost.StartGame();
        StandInPlayer.Reset();
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("GameStates");
        // The builder is initialised before the screen since UIGamePlay.Initial receives it, and
        // every UIBuilder.GetObject lookup below depends on it.
        UIBuilder builder = new GameObject("UIbuilder").AddComponent<UIBuilder>();
        builder.Initial();
        // Configs and the default language are loaded before the screen is built.
        Configs.LoadsConfigs();
        Language.InitializeDefaultLanguage();
        IBuffer buffer = new Buffer();
        ui = new GameObject("UIGamePlay").AddComponent<UIGamePlay>();
        ui.Initial(ref builder, ref buffer);

        memory = new Memory(10);
        memory.AddFunctionInitial(4);
        // Bot may use MoveForward, TurnLeft and the five constructions; its quants start as a
        // single 1, which the cancelled quants test expects to survive.
        var player = new ViewPlayer
        {
            id = "Bot", name = "Bot", currentMemory = memory, quants = new List<int> { 1 },
            typePlayers = TypeGameObject.tgoHuman,
            currentSelectCommandORConstruction = CommandORConstruction.cmdMoveForward,
            accessCommands = new Dictionary<Commands, bool> { { Commands.cmdMoveForward, true }, { Commands.cmdTurnLeft, true } },
            accessConstructions = new Dictionary<Constructions, bool>
            {
                { Constructions._for, true }, { Constructions._while, true }, { Constructions._if, true },
                { Constructions._ifElse, true }, { Constructions._Function, true }
            }
        };
        // GetUninitializedObject skips ViewLevel's constructor, so only the fields set next hold
        // values and every other field keeps its default.
        var level = (ViewLevel)RuntimeHelpers.GetUninitializedObject(typeof(ViewLevel));
        level.playersState = new Dictionary<string, ViewPlayer> { { "Bot", player } };
        level.accessTools = new List<accessTools> { accessTools.all };
        level.currentPlayer = "Bot";
        ui.currentViewLevel = level;
        // The private CreateWindowsMemoryPlayer is called by reflection to build the memory panels
        // from currentViewLevel, which must be set before it.
        typeof(UIGamePlay).GetMethod("CreateWindowsMemoryPlayer", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(ui, null);
        // What UIGamePlay.Show switches on, without the level's sky and camera.
        UIBuilder.GetObject("GamePlay_MainPanel").SetActive(true);
    }

    /// <summary>
    /// Finds a UI object by name through UIBuilder and returns its component of type T.
    /// </summary>
    private static T Find<T>(string name) where T : Component => UIBuilder.GetObject(name).GetComponent<T>();

    [Fact]
    public void AddFunctionOpensTheFunctionDialog()
    {
        ui.mainMemory.ShowFuncWindow();

        Assert.True(ui.UIControllerWindows.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void ConstructColoursWrapAroundThePalette()
    {
        // 3 and 30 differ by 27, so under wrapping they share a colour only if the palette length
        // divides 27 (1, 3, 9 or 27).
        Assert.Equal(ui.mainMemory.GetColor(3), ui.mainMemory.GetColor(30));
    }

    [Fact]
    public void RunningCommandIsHighlightedInAFunctionWhoseIdIsNotItsPosition()
    {
        // Functions 1 and 2 are added and 1 deleted, so function 2 sits second in the list while
        // keeping id 2; its cell 0 gets MoveForward.
        memory.AddFunction(1);
        memory.AddFunction(1);
        memory.DelFunction(1);
        memory.ChangeCellCommand(2, 0, "1", false);
        ui.mainMemory.RefreshMemory();

        // The highlight must fall on function 2's cell 0, found by id; a lookup by list position
        // would miss it.
        ui.mainMemory.UI.ShowPositionCarriage(new PositionCor(1, 2));

        Assert.Equal(Color.grey, ui.mainMemory.UI.GetCell(2, 0).getCellImage.color);
    }

    private ConditionController OpenWhile(string condition)
    {
        // Opens the while dialog in edit mode for Bot with the given condition text loaded.
        ui.UIControllerWindows.ShowWhile(UIWindowConstructController.ModeWindow.edit, 3, 1, "Bot", condition);
        var editor = UIBuilder.GetObject("GamePlay_Condition").GetComponent<ConditionController>();
        // The condition editor is switched on by hand, as its button would do.
        editor.SetActiveObject(true);
        return editor;
    }

    /// <summary>
    /// The first comparison of the condition, inactive ones included.
    /// </summary>
    private static ComplexConditionController FirstComparison(ConditionController editor) =>
        editor.GetComponentsInChildren<ComplexConditionController>(true)[0];

    [Fact]
    public void ScannerToTheLeftIsWrittenAsTheLeftDirection()
    {
        var editor = OpenWhile(string.Empty);

        // Three clicks build the scanner operand: kind, then direction, then property.
        Find<Button>("GamePlay_ConditionsController_Button_Detecter").onClick.Invoke();
        Find<Button>("GamePlay_ConditionsController_SelectedConditions_Detector_Left").onClick.Invoke();
        Find<Button>("GamePlay_ConditionsController_SelectedConditions_Detector_Object").onClick.Invoke();

        Assert.Equal("Сканер.Слева.объект", editor.GetComponentsInChildren<ExpressionController>(true)[0].value.value);
    }

    // Each written value moves the focus on, so every key below first selects the operand again.
    private static void TypeIntoFirstOperand(ConditionController editor, string key)
    {
        editor.GetComponentsInChildren<ExpressionController>(true)[0].OnClick();
        Find<Button>("GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_" + key).onClick.Invoke();
    }

    [Fact]
    public void DelRemovesTheLastDigit()
    {
        var editor = OpenWhile(string.Empty);

        // Typing 1 then 2 builds 12 in the first operand; Delete drops the trailing 2.
        TypeIntoFirstOperand(editor, "1");
        TypeIntoFirstOperand(editor, "2");
        TypeIntoFirstOperand(editor, "Delete");

        Assert.Equal("1", editor.GetComponentsInChildren<ExpressionController>(true)[0].value.value);
    }

    [Fact]
    public void ReopenedTeleportComparisonIsAnObjectKind()
    {
        // A reopened condition must get its comparison type back from its text alone, here an
        // object comparison.
        var editor = OpenWhile("Телепорт == Мина");

        Assert.Equal(ConditionController.TypeValue._enumTypeObject, FirstComparison(editor).typeValue);
    }

    [Fact]
    public void ReopenedScannerComparisonKeepsItsType()
    {
        // A scanner reading prefixed with the robot's name still parses as an object comparison.
        var editor = OpenWhile("Bot.Сканер.Слева.объект == Мина");

        Assert.Equal(ConditionController.TypeValue._enumTypeObject, FirstComparison(editor).typeValue);
    }

    [Fact]
    public void ClickingABooleanOperandOpensNoPanel()
    {
        var editor = OpenWhile("Истина == Ложь");

        // Booleans have no value panel, so clicking the operand must leave every PanelCondition
        // inactive.
        editor.GetComponentsInChildren<ExpressionController>(true)[0].OnClick();

        Assert.DoesNotContain(editor.GetComponentsInChildren<PanelCondition>(), panel => panel.gameObject.activeSelf);
    }

    [Fact]
    public void CancelledQuantsAreNotUsedAtTheStart()
    {
        var quants = UIBuilder.GetObject("GamePlay_QuantsWindow").GetComponent<QuantPanelController>();
        // Show loads the current quants into the panel; Cancel must discard the typed 3.
        quants.Show();

        StandInPlayer.TypeText("GamePlay_QuantPanel_Player_InputField", "3");
        StandInPlayer.Click("GamePlay_QuantPanel_Button_Cancel");

        // GetResult is keyed by robot id.
        Assert.Equal(new List<int> { 1 }, quants.GetResult()["Bot"]);
    }

    [Fact]
    public void UsedVariableNameKeepsAddDisabledWhenTheValueIsTyped()
    {
        // n already exists in Bot's memory before the add panel opens.
        memory.AddVariable(new IntegerVariable("n", 3));
        Find<Button>("GamePlay_AddNewVariable_Button").onClick.Invoke();

        StandInPlayer.TypeText("GamePlay_VariablePanel_AddNewVariable_NameInputField", "n");
        // Typing the value re-checks the form; the name n must still keep Add blocked.
        StandInPlayer.TypeText("GamePlay_VariablePanel_AddNewVariable_ValueInputField", "5");

        // The Add button is picked by its label, since the panel holds other buttons.
        var add = UIBuilder.GetObject("GamePlay_VariablePanel_AddNewVariable_Panel").GetComponentsInChildren<Button>()
            .Single(button => button.GetComponentInChildren<Text>().text == "Добавить");
        Assert.False(add.interactable);
    }
}
