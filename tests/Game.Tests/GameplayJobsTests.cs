/*
 * Plays the gameplay screen's jobs through the console host. EnterLevel starts the game, opens the
 * "Первые шаги" competition and one of its levels, waits for the GamePlay state and keeps its
 * UIGamePlay. Each fact then clicks UI objects by name and checks the robot's program through
 * Program, which is the current memory's Show text. In that text each function appears as
 * ";<n>(<cells>)", with variables first as "~name=value". Most facts end by asserting that nothing
 * was logged as an error.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// The gameplay screen's showing and editing jobs from the start: the demo, the competition
// "Первые шаги", a level, then console input as the host reads it. Memory cells are named
// "Cell <function>_<n>" (n = 0 is the function's own cell, the last one its plus); their
// EventTrigger (NewCellCommand prefab) sends the click to UIMemoryCell.OnClick.
public class GameplayJobsTests
{
    /// <summary>
    /// This stays null until EnterLevel runs.
    /// </summary>
    private UIGamePlay ui;

    private void EnterLevel(string level)
    {
        TestHost.StartGame();
        TestHost.Run("click MainMenu_Button_Input_Off", "wait 1", "click Первые шаги", "wait 1", "click " + level, "wait 1");
        // The level has to reach the GamePlay state within 5 seconds.
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.GamePlay, 5));
        // Transform.Find also finds inactive children, so UIGamePlay is found whether or not it is
        // active.
        ui = GameObject.Find("GameStates").transform.Find("UIGamePlay").GetComponent<UIGamePlay>();
    }

    /// <summary>
    /// This follows the memory of the robot that is currently selected, so after a robot card is
    /// clicked it shows that robot's program.
    /// </summary>
    private string Program => ui.mainMemory.memory.Show();

    // The host runs one frame between two commands: a key given before a click is released in it.
    private static void ClickWith(KeyCode mouse, string name)
    {
        StandInPlayer.PressKey(mouse);
        StandInPlayer.Frame();
        // ClickWith(Mouse1) opens a block's dialog for editing, and ClickWith(Mouse0) holds the
        // left button for push mode.
        TestHost.Run("click " + name);
    }

    [Fact]
    public void TheChosenLevelIsShownWithItsObjectsRobotsMemoryAndAllowedTools()
    {
        EnterLevel("Команда роботов");

        string shown = TestHost.Run("show");
        Assert.Contains("GamePlay_TitleLevelText: 104: Команда роботов", shown);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_NamePlayer: Robot2", shown);
        Assert.Equal(2, GOAdapter.arrayAdapters.Values.OfType<GTeleport>().Count());
        Assert.IsType<GSwitch>(GOAdapter.arrayAdapters["S1"]);
        Assert.NotNull(StandInPlayer.FindActive("Cell 0_1").GetComponent<UIMemoryCell>());
        Assert.NotNull(StandInPlayer.FindActive("Command_cmdJump"));
        Assert.NotNull(StandInPlayer.FindActive("Construct__ifElse"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void TheProgramIsEditedCellByCell()
    {
        EnterLevel("Команда роботов");

        TestHost.Run("click Cell 0_2", "click Cell 0_3", "click GamePlay_SelectedCellInsertModeWindow_Insert_Panel",
            "click Command_cmdMoveForward", "click Cell 0_1",
            "click Command_cmdTurnLeft", "click Cell 0_1");
        // Insert mode puts the new command at the clicked cell and shifts the old one along.
        // MoveForward (1) is placed in cell 1, then TurnLeft (2) is inserted there, giving (2,1)
        // and a function size of 3.
        Assert.Equal(3 + ";0(2,1);", ui.mainMemory.memory.GetFunction(0).Size + Program);
        TestHost.Run("click GamePlay_SelectedCellInsertModeWindow_Replace_Panel", "click Command_cmdJump", "click Cell 0_2");
        // Replace mode overwrites cell 2: MoveForward (1) becomes Jump (4).
        Assert.Equal(";0(2,4);", Program);
        TestHost.Run("click GamePlay_SelectedMemoryMode_Delete_Panel", "click Cell 0_1");
        // Delete mode removes cell 1 and closes the gap.
        Assert.Equal(";0(4);", Program);
        TestHost.Run("click GamePlay_Memory_ButtonPrevState");
        // The previous-state button restores (2,4).
        Assert.Equal(";0(2,4);", Program);
        TestHost.Run("send GamePlay_PlayerMemoryWindow PreviousStep", "click GamePlay_SelectedMemoryMode_Clear_Panel", "click Cell 0_0");
        // Clear mode on the function's own cell, 0_0, empties the whole function.
        Assert.Equal(";0();", Program);
        TestHost.Run("click GamePlay_SelectedMemoryMode_Push_Panel");
        ClickWith(KeyCode.Mouse0, "Cell 0_0");
        // Push mode with the left button held on cell 0_0 grows the function to size 2.
        Assert.Equal(2, ui.mainMemory.memory.GetFunction(0).Size);

        TestHost.Run("click GamePlay_AddFunctionButton", "click Принять", "click GamePlay_CommandFunctionLink_Panel", "click Cell 0_1");
        // A link to function 1 is written as "$1".
        Assert.Equal(";0($1);1();", Program);
        TestHost.Run("click Cell 1_2", "click Cell 1_3");
        // Gun mode with insert: each command goes after the one before.
        TestHost.Run("click GamePlay_SelectedCellInsertModeWindow_Insert_Panel", "click GamePlay_SelectedMemoryMode_Gun_Panel",
            "click Cell 1_1", "click Command_cmdJump", "click Command_cmdTurnLeft", "click Command_cmdMoveForward");
        // Gun mode starts at cell 1_1, so Jump, TurnLeft and MoveForward fill the cells in order,
        // giving 4,2,1.
        Assert.Equal(";0($1);1(4,2,1);", Program);
        // Past the last command gun mode is off: the next command goes nowhere.
        TestHost.Run("click Command_cmdJump");
        Assert.Equal(";0($1);1(4,2,1);", Program);
        // Gun mode with replace: a construction put on the target ends it.
        TestHost.Run("click GamePlay_SelectedCellInsertModeWindow_Replace_Panel", "click GamePlay_SelectedMemoryMode_Gun_Panel",
            "click Cell 1_1", "click Construct__for", "click Принять", "click Command_cmdJump");
        // The for block now leads function 1, and the Jump after it is not placed.
        Assert.StartsWith(";0($1);1({", Program);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void BlocksAreAddedEditedAndDeletedInTheConstructionDialog()
    {
        EnterLevel("Команда роботов");
        TestHost.Run("click Cell 0_2", "click Cell 0_3", "click Cell 0_4", "click Cell 0_5");

        TestHost.Run("click Construct__for", "click Cell 0_1", "click GamePlay_WindowConstruct_InputFieldRepetitions_Button_Plus",
            "send GamePlay_WindowConstruct_SizeMemory_Slider set_value 2", "click Принять",
            "click Command_cmdMoveForward", "click Cell 0_2");
        // After one plus, the loop header reads 0,0,3, and MoveForward in cell 2 becomes the body,
        // '1'.
        Assert.Equal(";0({0'0,0,3'1});", Program);
        ClickWith(KeyCode.Mouse1, "Cell 0_1");
        TestHost.Run("click GamePlay_WindowConstruct_InputFieldRepetitions_Button_Plus", "click Принять");
        // A right click reopens the dialog for this block, and one more plus raises 3 to 4.
        Assert.Equal(";0({0'0,0,4'1});", Program);
        ClickWith(KeyCode.Mouse1, "Cell 0_1");
        TestHost.Run("click Удалить");
        // Удалить removes the block together with its body.
        Assert.Equal(";0();", Program);

        TestHost.Run("click Construct__ifElse", "click Cell 0_1", "click GamePlay_WindowConstruct_Condition_Button",
            "click GamePlay_ConditionsController_ComplexCondition_Panel_One", "click GamePlay_ConditionsController_Button_Numbers",
            "click GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_1",
            "click GamePlay_ConditionsController_Operator_Panel", "click GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Equal",
            "click GamePlay_ConditionsController_ComplexCondition_Panel_Two", "click GamePlay_ConditionsController_Button_Numbers",
            "click GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_1",
            "click GamePlay_ConditionsController_Button_Apply", "click Принять");
        // An if-else block starts with "[" followed by its condition.
        Assert.StartsWith(";0([1 == 1'", Program);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void AWhileConditionIsWrittenInTheConditionEditor()
    {
        EnterLevel("Команда роботов");

        TestHost.Run("click Construct__while", "click Cell 0_1", "click GamePlay_WindowConstruct_Condition_Button",
            "click GamePlay_ConditionsController_ComplexCondition_Panel_One", "click GamePlay_ConditionsController_Button_RangeFinder", "click Впереди",
            "click GamePlay_ConditionsController_Operator_Panel", "click GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Greater",
            "click GamePlay_ConditionsController_ComplexCondition_Panel_Two", "click GamePlay_ConditionsController_Button_Numbers",
            "click GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_0",
            "click GamePlay_ConditionsController_Button_Apply", "click Принять");

        // The range-finder condition is written with the robot's name and the sensor path.
        Assert.Equal(";0({1'Robot.Локальный_Дальномер.Впереди > 0'});", Program);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void VariablesAreAddedRenamedChangedUsedInAForAndDeleted()
    {
        EnterLevel("Переменные и подсказки");
        TestHost.Run("click Пропустить", "click Cell 0_2",
            "click GamePlay_AddNewVariable_Button", "type GamePlay_VariablePanel_AddNewVariable_NameInputField n",
            "type GamePlay_VariablePanel_AddNewVariable_ValueInputField 3", "click Добавить");
        // Variables appear before the functions, as "~name=value".
        Assert.Equal("~n=3;0();", Program);

        TestHost.Run("click n");
        // Opening the editor shows this message until a new name is entered.
        Assert.Equal("Имя не изменено", GameObject.Find("GamePlay_VariablePanel_EditVariable_ExceptionText").GetComponent<UnityEngine.UI.Text>().text);
        TestHost.Run("type GamePlay_VariablePanel_EditVariable_NameInputField m",
            "type GamePlay_VariablePanel_EditVariable_ValueInputField 5", "click Обновить");
        Assert.Equal("~m=5;0();", Program);

        TestHost.Run("click GamePlay_AddNewVariable_Button", "type GamePlay_VariablePanel_AddNewVariable_NameInputField i",
            "type GamePlay_VariablePanel_AddNewVariable_ValueInputField 0", "click Добавить",
            "click Construct__for", "click Cell 0_1", "click GamePlay_WindowConstruct_UseVariables_Toggle",
            "type GamePlay_WindowConstruct_VariableInput_Iterator i", "type GamePlay_WindowConstruct_VariableInput_StartValue 0",
            "type GamePlay_WindowConstruct_VariableInput_EndValue m", "click Принять");
        // The for header uses the variables as "~i" and "~m".
        Assert.Equal("~m=5~i=0;0({0'~i,0,~m'});", Program);
        // The code view follows a rename at once, not at the next edit.
        TestHost.Run("click m", "type GamePlay_VariablePanel_EditVariable_NameInputField top", "click Обновить");
        // The code line already shows the new name "top" right after Обновить.
        Assert.Contains(TestHost.Run("show").Split('\n'), line => line.StartsWith("GamePlay_CodeController_Line_Text") && line.Contains("top"));

        TestHost.Run("click top", "click GamePlay_VariablePanel_EditVariable_RemoveButton");
        Assert.DoesNotContain("~top", Program);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void StartQuantsAreSetPerRobot()
    {
        EnterLevel("Команда роботов");

        TestHost.Run("click GamePlay_QuantButton", "type GamePlay_QuantPanel_Player_InputField 3,5", "click GamePlay_QuantPanel_Button_Apply");

        // "3,5" is stored for Robot2 only, while Robot keeps its own [1].
        Assert.Equal(new[] { 3, 5 }, ui.currentViewLevel.playersState["Robot2"].quants);
        Assert.Equal(new[] { 1 }, ui.currentViewLevel.playersState["Robot"].quants);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ARobotCardSwitchesTheMemoryAndASwitchMarksItsLamp()
    {
        EnterLevel("Команда роботов");

        TestHost.Run("click Robot2", "click Command_cmdMoveForward", "click Cell 0_1");
        Assert.Equal("Robot2", ui.mainMemory.currentIdRobotMemory);
        // Robot2's program is shown, and Robot's memory stays empty.
        Assert.Equal(";0(1);", Program);
        Assert.Equal(";0();", ui.currentViewLevel.playersState["Robot"].currentMemory.Show());

        // Hovering the switch that the level built puts a mark over its lamp.
        var lampMark = GOAdapter.arrayAdapters["L1"].targetMark.transform;
        // The lamp's mark starts with no children.
        Assert.Equal(0, lampMark.childCount);
        Assert.True(StandInPlayer.Pointer(GOAdapter.arrayAdapters["S1"].gameObject.name, EventTriggerType.PointerEnter));
        // Hovering over S1 adds one child under the mark of L1.
        Assert.Equal(1, lampMark.childCount);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ScenarioSlidesOpenTheLevelAndHelpSlidesComeOnRequest()
    {
        EnterLevel("Переменные и подсказки");
        Assert.Contains("Slides_Text: Два робота должны дойти до цели.", TestHost.Run("show"));

        string shown = TestHost.Run("click Пропустить", "click GamePlay_HelpButton", "show");

        Assert.Contains("Slides_Text: Переменные: кнопка VAR добавляет переменную.", shown);
        // After Пропустить, the help button shows the help slide, and the scenario text is gone.
        Assert.DoesNotContain("Два робота", shown);
    }

    [Fact]
    public void SettingsCameraAndLeavingTheScreen()
    {
        EnterLevel("Шаг вперёд");
        TestHost.Run("click GamePlay_SupportButton");
        Assert.NotNull(StandInPlayer.FindActive("GamePlay_Setting_SaveButton"));
        TestHost.Run("click GamePlay_Setting_BackButton");
        Assert.Null(StandInPlayer.FindActive("GamePlay_Setting_SaveButton"));

        // The camera from the console: orbit with the left button held, zoom with the wheel.
        var camera = Camera.main.GetComponent<CameraMove>();
        // The starting camera pose, as "show" prints it.
        Assert.Contains("Main Camera [camera]: position (-14.7, 17.2, -17.7), angles (30.0, 45.0, 0.0)", TestHost.Run("show"));
        TestHost.Run("key Mouse0");
        StandInPlayer.Frame();
        TestHost.Run("axis Mouse X 4");
        StandInPlayer.Frame();
        // Holding Mouse0 while Mouse X is 4 turns the yaw from 45° to 55°.
        Assert.Contains("angles (30.0, 55.0, 0.0)", TestHost.Run("show"));
        float distance = camera.distance;
        TestHost.Run("axis Mouse ScrollWheel 2");
        StandInPlayer.Frame();
        // A wheel value of 2 brings the camera 4 units closer. One more frame leaves the distance
        // unchanged, so a value given once moves it only once.
        Assert.Equal(distance - 4, camera.distance);
        StandInPlayer.Frame();
        Assert.Equal(distance - 4, camera.distance);
        // Turned off (the mouse pressed over a rect window), the camera does not orbit.
        camera.SetActive(false);
        TestHost.Run("key Mouse0");
        StandInPlayer.Frame();
        TestHost.Run("axis Mouse X 4");
        StandInPlayer.Frame();
        // The yaw stays at 55° while the camera is switched off.
        Assert.Contains("angles (30.0, 55.0, 0.0)", TestHost.Run("show"));

        TestHost.Run("click GamePlay_PanelLeft_ChooseLevelButton");
        // The choose-level button reaches SelectedLevels within 2 seconds.
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.SelectedLevels, 2));
        // Leaving to the main menu during a run stops the run, as leaving to the level list does.
        TestHost.Run("click Шаг вперёд", "wait 1", "click Cell 0_2", "click Command_cmdMoveForward", "click Cell 0_1",
            "click Command_cmdMoveForward", "click Cell 0_2", "click GamePlay_StartButton",
            "wait 0.1", "click GamePlay_ExitMainMenu", "click GamePlay_ShowMessage_ButtonYes", "wait 3");
        Assert.True(TestHost.MainMenuShown());
        // The main menu is back and the run has stopped.
        Assert.False(ExecutionController.IsBeginExecution);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
