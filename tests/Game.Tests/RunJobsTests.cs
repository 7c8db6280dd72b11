using System;
using System.IO;
using System.Linq;
using GalbeVia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Running a program on a level, from the start: a level chosen in the demo (or on the server stand-in), the program
/// entered through the gameplay screen (a command from the palette, then a click on a memory cell; a click on the plus
/// cell adds a cell), then the run buttons.
/// </summary>
public class RunJobsTests : IDisposable
{
    private GameServer.Server server;

    public void Dispose()
    {
        if (server == null)
            return;
        StandInPlayer.Quit();
        server.Stop();
        StandInPlayer.Reset();
    }

    /// <summary>
    /// Console lines that must print nothing (no missing object, nothing that ignores the click).
    /// </summary>
    private static void Do(params string[] lines)
    {
        Assert.Equal(string.Empty, TestHost.Run(lines));
    }

    private static string Show()
    {
        return TestHost.Run("show");
    }

    private static void OpenDemoLevel(string competition, string level)
    {
        TestHost.StartGame();
        Do("click MainMenu_Button_Input_Off", "wait 1", "click " + competition, "wait 1", "click " + level, "wait 1");
    }

    /// <summary>
    /// Cells of the function are added with its plus cell, then each command goes from the palette into its cell.
    /// </summary>
    private static void EnterProgram(int function, params string[] commands)
    {
        for (int i = 2; i <= commands.Length; i++)
            Do("click Cell " + function + "_" + i);
        for (int i = 0; i < commands.Length; i++)
            Do("click Command_" + commands[i], "click Cell " + function + "_" + (i + 1));
    }

    private static void Steps(int count)
    {
        for (int i = 0; i < count; i++)
            Do("click GamePlay_StartButtonByStep");
    }

    private static TGameObject Model(string name)
    {
        return ExecutionController.currentLevel.arrayObject[name];
    }

    private static UIMemoryCell Cell(string name)
    {
        return StandInPlayer.FindActive(name).GetComponent<UIMemoryCell>();
    }

    [Fact]
    public void EmptyProgramIsRefusedWithTheCodesMessage()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");

        Do("click GamePlay_StartButton", "click GamePlay_StartButtonByStep", "wait 1");

        string shown = Show();
        Assert.Contains("GamePlay_ShowMessage_Text: Обнаружены следующие ошибки:\\nПрограмма не задана.", shown);
        Assert.Contains("GamePlay_QuantsViewPanel_Text: 0", shown);
        Assert.False(ExecutionController.IsBeginExecution);
        Assert.Equal(new Position(0, 3, 1), Model("Robot").CurPosition);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void StepStartPauseContinueAndResetDriveTheRun()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");
        EnterProgram(0, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");

        Steps(1);
        Assert.Equal(new Position(0, 2, 1), Model("Robot").CurPosition);
        // After a step the start button continues the run: a quant at once, the next one 2 s later.
        Do("click GamePlay_StartButton", "wait 0.5");
        Assert.Equal(new Position(0, 1, 1), Model("Robot").CurPosition);
        Do("click GamePlay_StartButton", "wait 3");
        Assert.Contains("GamePlay_QuantsViewPanel_Text: 2", Show());
        Do("click GamePlay_StartButton", "wait 0.5");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", Show());

        Do("click GamePlay_ResetButton");

        Assert.Equal(new Position(0, 3, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_QuantsViewPanel_Text: 0", Show());
        Do("click GamePlay_StartButton", "wait 4.5");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void FastStartRunsAQuantAFrameAndABreakpointPausesAtItsCell()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");
        EnterProgram(0, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");

        Do("click GamePlay_Button_FastStart", "click GamePlay_StartButton", "wait 0.1");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Do("click GamePlay_ResetButton");

        // The breakpoint button is drawn non-interactable, so a click does not reach it: its listener is called.
        UIBuilder.GetObject("GamePlay_Button_BreakPoint").GetComponent<Button>().onClick.Invoke();
        // Both mouse buttons released over the cell mark it.
        Do("key Mouse0", "key Mouse1", "wait 0.02", "click Cell 0_2");
        Assert.True(Cell("Cell 0_2").isMaketBreakPoint);
        Do("click GamePlay_StartButton", "wait 0.5");
        Assert.Equal(new Position(0, 1, 1), Model("Robot").CurPosition);
        Do("click GamePlay_StartButton", "wait 0.1");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", Show());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void RobotsCarryOutTheirCommandsOnTheMapQuantByQuant()
    {
        OpenDemoLevel("Роботы и механизмы", "Рычаг и телепорт");
        EnterProgram(0, "cmdMoveForward", "cmdActivate", "cmdMoveForward", "cmdMoveForward", "cmdActivate", "cmdJump",
            "cmdJump", "cmdTurnRight", "cmdTurnLeft", "cmdScan", "cmdActivate");
        string[] path = { "1,1,1", "1,1,1", "2,1,1", "3,1,1", "0,0,1", "1,0,2", "2,0,1", "2,0,1", "2,0,1", "2,0,1", "2,0,1" };
        for (int quant = 1; quant <= path.Length; quant++)
        {
            Steps(1);
            Position at = Model("Robot").CurPosition;
            Assert.Equal(path[quant - 1], at.x + "," + at.y + "," + at.z);
            // The executing command is highlighted in the grid (the main function of a text level has id 1).
            Assert.Equal(Color.grey, Cell("Cell 0_" + quant).getCellImage.color);
            if (quant > 1)
                Assert.Equal(Color.white, Cell("Cell 0_" + (quant - 1)).getCellImage.color);
            if (quant == 1)
                Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Forward: 2", Show());
            if (quant == 2)
                Assert.False(Model("Door").active);
            if (quant == 8)
                Assert.Equal("3", Model("Robot").Properties["Direction"]);
        }
        string shown = Show();
        Assert.False(Model("Lamp").active);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Charge_Value:  18/\\n30", shown);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", shown);

        Do("click К выбору уровней", "wait 1", "click Сборщик и энергобот", "wait 1");
        EnterProgram(0, "cmdMoveForward", "cmdPick", "cmdMoveBackward", "cmdMoveRight", "cmdMoveForward", "cmdPick");
        Do("click Energy");
        EnterProgram(0, "cmdSelfRecharge", "cmdRecharge");
        Steps(6);
        shown = Show();
        Assert.Equal(new Position(1, 2, 1), Model("Picker").CurPosition);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Crystals_Value:  2/\\n5", shown);
        // The role bar shows its fill, not only its frame.
        Assert.Equal(0.4f, StandInPlayer.FindActive("GamePlay_ScrollSelectedPlayers_Line_Crystals_Background_Prog").GetComponent<Image>().fillAmount, 3);
        // Picker: 10 - 1 (move) - 1 (pick) + 9 (recharged) - 4; the turret's shot took 10 HP.
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Charge_Value:  13/\\n20", shown);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Hp_Value:  90/\\n100", shown);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Energy_Value:  0/\\n10", shown);
        Assert.Contains("GamePlay_ResultWindow_Text: 2/2\tСобрано кристаллов.", shown);

        Do("click К выбору уровней", "wait 1", "click Ремонтник и защитник", "wait 1");
        EnterProgram(0, "cmdTurnLeft", "cmdTurnRight", "cmdRepair");
        Do("click Defender");
        EnterProgram(0, "cmdShield", "cmdTurnLeft", "cmdTurnRight", "cmdMoveForward", "cmdMoveForward");
        Steps(1);
        // The shield (10) took a third of the turret's 30.
        Assert.Equal("80", Model("Defender").Properties["HP"]);
        Steps(2);
        Assert.Equal("100", Model("Defender").Properties["HP"]);
        Steps(2);
        shown = Show();
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Repairs_Value:  1/", shown);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", shown);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ALoopsConditionReadsTheRangeFinderAsEachQuantLeavesIt()
    {
        OpenDemoLevel("Роботы и механизмы", "Дальномер");
        // while (Локальный_Дальномер.Впереди > 0) { MoveForward } through the construction window and its condition editor.
        Do("click Construct__while", "click Cell 0_1", "click ?", "click Дальномеры", "click Впереди",
            "click GamePlay_ConditionsController_SelectedConditions_OperatorsFull_Button_Greater",
            "click GamePlay_ConditionsController_SelectedConditions_NumbersPanel_Button_0",
            "click GamePlay_ConditionsController_Button_Apply", "click GamePlay_WindowConstruct_ButtonCreate_Create");
        // The function's plus cell adds two cells after the loop.
        Do("click Cell 0_4", "click Cell 0_5", "click Command_cmdMoveForward", "click Cell 0_2", "click Cell 0_5",
            "click Command_cmdTurnRight", "click Cell 0_4");

        Steps(4);
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Forward: 0", Show());
        Steps(2);

        Assert.Equal(new Position(1, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", Show());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ExecutionLogHasALinePerCommandAndAClickOnALineShowsItsCell()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");
        EnterProgram(0, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");
        Steps(3);

        Do("click GamePlay_LogsExecution_Line_Background");

        Transform lines = StandInPlayer.FindActive("GamePlay_LogsExecution_Line_Panel").transform.parent;
        Assert.Equal(3, lines.childCount);
        Color warning = new Color(1f, 126 / 255f, 0f);
        Assert.Equal(warning, Cell("Cell 0_3").getCellImage.color);
        // The newest line is on top; the bottom one is the first quant's.
        Transform first = lines.GetChild(2);
        Assert.Equal("1", first.Find("GamePlay_LogsExecution_Line_NumberQuant").GetComponent<Text>().text);
        first.Find("GamePlay_LogsExecution_Line_Background").GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(null));
        Assert.Equal(warning, Cell("Cell 0_1").getCellImage.color);
        Assert.NotEqual(warning, Cell("Cell 0_3").getCellImage.color);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void OfflineTheResultIsKeptInTheTask()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");
        EnterProgram(0, "cmdMoveForward");
        Steps(2);
        Assert.Contains("GamePlay_ResultWindow_Title: Поражение", Show());
        Do("click Cell 0_2", "click Cell 0_3", "click Command_cmdMoveForward", "click Cell 0_2", "click Cell 0_3");
        Steps(3);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", Show());

        Do("click К выбору уровней", "wait 1");

        Assert.Equal(1, GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(101).GetDegreeOfSuccess());
        Assert.Contains("SelectionLevel_Level_Name: Шаг вперёд\nSelectionLevel_Level_State: Решено\n", Show());
        // The competition's card counts the solved level at once.
        Do("click SelectionLevel_Button_PrevState", "wait 1");
        Assert.Contains("SelectionCompetetion_ScrollView_Element_CountLevels_Online: 1 / 5\n", Show());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    /// <summary>
    /// Paced frames until the condition holds: the server stand-in answers on its own thread in real time.
    /// </summary>
    private static bool WaitFor(Func<bool> condition, float seconds = 10)
    {
        for (float waited = 0; waited < seconds && !condition(); waited += 0.1f)
            StandInPlayer.RunFor(0.1f);
        return condition();
    }

    [Fact]
    public void OnlineALostRunSendsAnAttemptAndAWonRunItsSolutionWhoseAnswerOpensTheVictory()
    {
        server = new GameServer.Server { Log = null };
        server.Start(0);
        // TestHost.StartGame, with the server's address in the fresh data folder before the main menu reads it.
        File.WriteAllText(Path.Combine(TestHost.NewDataPath(), "IPConfig.cfg"), "127.0.0.1:" + server.Port);
        StandInPlayer.Pace = 1;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("FirstScene");
        StandInPlayer.Frame();
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.MainMenu && !FirstSceneLoad.instance.gameObject.activeSelf, 10));
        Do("type MainMenu_LoginInputField pupil", "type MainMenu_PasswordInputField pupil123", "click MainMenu_Button_Input");
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedCompetition));
        Do("wait 0.2", "click Первые шаги");
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedLevels));
        Do("wait 0.2", "click Дойти до цели");
        Assert.True(WaitFor(() => StandInPlayer.FindActive("Cell 0_1") != null));

        EnterProgram(0, "cmdMoveForward");
        Steps(2);
        Assert.True(WaitFor(() => server.Attempts.Count == 1));
        Assert.Equal("Robot>;0(1);", server.Attempts[0].Solve);
        Assert.Contains("GamePlay_ResultWindow_Title: Поражение", Show());

        Do("click Cell 0_2", "click Cell 0_3", "click Command_cmdMoveForward", "click Cell 0_2", "click Cell 0_3");
        Steps(3);
        Assert.True(WaitFor(() => Show().Contains("GamePlay_ResultWindow_Title: Победа!")));
        Assert.Equal("Robot>;0(1,1,1);", server.Solutions.Single().Solve);
        Assert.Equal(103, server.Solutions.Single().TaskId);
        Assert.True(GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(103).GetSolved());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void NextLevelOfAChampionshipCarriesTheRobotsStateAlong()
    {
        OpenDemoLevel("Чемпионат", "Выход из ангара");
        // A level in JSON: its main function has id 0.
        EnterProgram(0, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");
        Steps(3);

        Do("click Следующий уровень", "wait 1");

        string shown = Show();
        Assert.Contains("GamePlay_TitleLevelText: 502: Коридор", shown);
        // The exit point keeps the charge left (20 - 3) and moves the start to the level's start position 1.
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Charge_Value:  17/\\n20", shown);
        Assert.Equal(new Position(2, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("\"Charge\":\"17\"", Configs.GetParametr<string>("jsonLocalDataProbe"));

        // The competition chosen again builds its levels anew, with the championship's saved state.
        Do("click GamePlay_PanelLeft_ChooseLevelButton", "wait 1", "click Назад", "wait 1", "click Чемпионат", "wait 1", "click Коридор", "wait 1");
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Charge_Value:  17/\\n20", Show());
        Assert.Equal(new Position(2, 0, 1), Model("Robot").CurPosition);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
