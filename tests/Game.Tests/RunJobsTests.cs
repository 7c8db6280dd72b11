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
    }

    [Fact]
    public void StepStartPauseContinueAndResetDriveTheRun()
    {
        OpenDemoLevel("Первые шаги", "Шаг вперёд");
        EnterProgram(1, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");

        Steps(1);
        Assert.Equal(new Position(0, 2, 1), Model("Robot").CurPosition);
        // После шага кнопка запуска продолжает прогон: квант сразу, следующий через 2 с.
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
        EnterProgram(1, "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");

        Do("click GamePlay_Button_FastStart", "click GamePlay_StartButton", "wait 0.1");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Do("click GamePlay_ResetButton");

        // The breakpoint button is drawn non-interactable, so a click does not reach it: its listener is called.
        UIBuilder.GetObject("GamePlay_Button_BreakPoint").GetComponent<Button>().onClick.Invoke();
        // Both mouse buttons released over the cell mark it.
        Do("key Mouse0", "key Mouse1", "wait 0.02", "click Cell 1_2");
        Assert.True(Cell("Cell 1_2").isMaketBreakPoint);
        Do("click GamePlay_StartButton", "wait 0.5");
        Assert.Equal(new Position(0, 1, 1), Model("Robot").CurPosition);
        Do("click GamePlay_StartButton", "wait 0.1");
        Assert.Equal(new Position(0, 0, 1), Model("Robot").CurPosition);
        Assert.Contains("GamePlay_ResultWindow_Title: Победа!", Show());
    }

    [Fact]
    public void RobotsCarryOutTheirCommandsOnTheMapQuantByQuant()
    {
        OpenDemoLevel("Роботы и механизмы", "Рычаг и телепорт");
        EnterProgram(1, "cmdMoveForward", "cmdActivate", "cmdMoveForward", "cmdMoveForward", "cmdActivate", "cmdJump",
            "cmdJump", "cmdTurnRight", "cmdTurnLeft", "cmdScan", "cmdActivate");
        string[] path = { "1,1,1", "1,1,1", "2,1,1", "3,1,1", "0,0,1", "1,0,2", "2,0,1", "2,0,1", "2,0,1", "2,0,1", "2,0,1" };
        for (int quant = 1; quant <= path.Length; quant++)
        {
            Steps(1);
            Position at = Model("Robot").CurPosition;
            Assert.Equal(path[quant - 1], at.x + "," + at.y + "," + at.z);
            // The executing command is highlighted in the grid (the main function of a text level has id 1).
            Assert.Equal(Color.grey, Cell("Cell 1_" + quant).getCellImage.color);
            if (quant > 1)
                Assert.Equal(Color.white, Cell("Cell 1_" + (quant - 1)).getCellImage.color);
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
        EnterProgram(1, "cmdMoveForward", "cmdPick", "cmdMoveBackward", "cmdMoveRight", "cmdMoveForward", "cmdPick");
        Do("click Energy");
        EnterProgram(1, "cmdSelfRecharge", "cmdRecharge");
        Steps(6);
        shown = Show();
        Assert.Equal(new Position(1, 2, 1), Model("Picker").CurPosition);
        Assert.Contains("GamePlay_ScrollSelectedPlayers_Line_Crystals_Value:  2/\\n5", shown);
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
}
