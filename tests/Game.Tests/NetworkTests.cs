using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GalbeVia;
using GalbeVia.Net.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Competitions against the game server stand-in (started here on a free loopback port), through
/// DataChannel and NetworkManager as GameManager joins them, with the stand-in's player loop running.
/// </summary>
[Collection("StandInPlayer")]
public class NetworkTests : IDisposable
{
    private readonly GameServer.Server server = new GameServer.Server { Log = null };
    private readonly List<keyEvents> events = new List<keyEvents>();

    public NetworkTests()
    {
        server.Start(0);
        StandInPlayer.Reset();
        StandInPlayer.SetDataPath(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"))).FullName);
        File.WriteAllText(Path.Combine(Application.dataPath, "IPConfig.cfg"), "127.0.0.1:" + server.Port);

        // What GameManager.InitialGameManager does before the game states.
        Configs.LoadsConfigs();
        DataChannel.LoadIpConfig();
        CompressorString.Initial();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("UIbuilder").AddComponent<UIBuilder>().canvas = canvas;
        new GameObject("Network").AddComponent<NetworkManager>();
        new GameObject("UIGlobal").AddComponent<UIGlobal>();
        StandInPlayer.Frame();
        RunGameManagerStep("InitialUIController");
        RunGameManagerStep("InitialManagers");
        RunGameManagerStep("InitialUIGlobalsElements");
        GameManager.currentGameState = gameState.MainMenu;
        GamePlayState.bufferState = new Buffer();

        foreach (var key in new[] { keyEvents.on_Connect_OK, keyEvents.on_Connect_FAIL, keyEvents.on_Authorization_OK,
                     keyEvents.on_Authorization_FAIL, keyEvents.on_CompetitionsList_OK, keyEvents.on_GetTaskset_OK })
            GameManager.DataChannel.Buffer.Subscribe(key, new MethodContainer(data => events.Add(key)));
        GamePlayState.bufferState.Subscribe(keyEvents.on_VictoryGame, new MethodContainer(data => events.Add(keyEvents.on_VictoryGame)));
        GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Online);
    }

    public void Dispose()
    {
        StandInPlayer.Quit();
        server.Stop();
        StandInPlayer.Reset();
    }

    // GameManager's start-up steps are private and its managers have private setters.
    private static void RunGameManagerStep(string name)
    {
        typeof(GameManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    private bool RunUntil(keyEvents key, float seconds = 10)
    {
        for (int i = 0; i < seconds / StandInPlayer.Step && !events.Contains(key); i++)
            StandInPlayer.Frames(1);
        return events.Contains(key);
    }

    private void LogIn(string password = "pupil123")
    {
        var address = DataChannel.GetServerConnectionData();
        GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(address.Ip, address.Port, "pupil", password);
    }

    private void ChooseCompetition(int id)
    {
        LogIn();
        Assert.True(RunUntil(keyEvents.on_CompetitionsList_OK));
        GameManager.DataChannel.ChoseCompetition(id);
        Assert.True(RunUntil(keyEvents.on_GetTaskset_OK));
    }

    // The stand-in's levels carry the winning solve string on a "/ solution:" comment line.
    private string Solution(int taskId)
    {
        var map = server.Data.CompetitionOfTask(taskId).Tasks.Single(t => t.Id == taskId).MapText();
        return Regex.Match(map, @"/ solution: ([^\\]*)").Groups[1].Value;
    }

    [Fact]
    public void LogInGetsTheCompetitions()
    {
        LogIn();

        Assert.True(RunUntil(keyEvents.on_CompetitionsList_OK));
        Assert.Equal(new[] { keyEvents.on_Connect_OK, keyEvents.on_Authorization_OK, keyEvents.on_CompetitionsList_OK }, events);
        Assert.Equal(1001, GameManager.NetworkManager.AccountId);
        var competitions = GameManager.UserDataRepository.competitions;
        Assert.Equal(new[] { 1, 2 }, competitions.Keys.OrderBy(id => id));
        Assert.Equal("scenario", competitions[2].GetTypeCompetition);
    }

    [Fact]
    public void ChoosingACompetitionGetsItsTasks()
    {
        ChooseCompetition(1);

        Assert.Equal(new[] { 101, 102, 103, 104 }, GameManager.UserDataRepository.GetCurrentCompetition().GetTasks().Keys.OrderBy(id => id));
        Assert.False(UserData.GetInstance().IsChampionship);
    }

    [Fact]
    public void ASolutionGetsItsResult()
    {
        ChooseCompetition(1);

        GameManager.UserDataRepository.SetCurrentTask(101);
        GameManager.DataChannel.SendSolveForTask(101, Solution(101), 11, 11, 1.0);

        Assert.True(RunUntil(keyEvents.on_VictoryGame));
        var solve = server.Solutions.Single();
        Assert.Equal((101, 0, "Picker>1(1,9,8,8,9,1,7,9,6,6,9)"), (solve.TaskId, solve.Result, solve.Solve));
        Assert.Empty(GameManager.NetworkManager.SolvesPool);
        Assert.Empty(UserData.ReadDefferedSolvesFromStorage());
    }

    [Fact]
    public void StoredSolvesAreSentOnTheirOwnConnection()
    {
        ChooseCompetition(2);
        var control = DefferedSolve.GenerateControl(201);
        UserData.AddSolveToStorage(control, new DefferedSolve(control, "pupil", 201, Solution(201), 4, 4, 2, NetworkManager.GetServerTime()));

        GameManager.NetworkManager.CheckDefferedSolves();
        GameManager.GlobalBuffer.Notify(keyEvents.on_SendDefferedSolves);
        for (int i = 0; i < 500 && UserData.ReadDefferedSolvesFromStorage().Count > 0; i++)
            StandInPlayer.Frames(1);

        Assert.Empty(UserData.ReadDefferedSolvesFromStorage());
        var solve = server.Solutions.Single();
        Assert.True(solve.Deferred);
        Assert.Equal((201, 0), (solve.TaskId, solve.Result));
        Assert.DoesNotContain(keyEvents.on_VictoryGame, events);
    }

    [Fact]
    public void AWrongPasswordGivesAuthorizationFail()
    {
        LogIn("wrong");

        Assert.True(RunUntil(keyEvents.on_Authorization_FAIL));
        Assert.DoesNotContain(keyEvents.on_Authorization_OK, events);
    }

    [Fact]
    public void NoServerGivesConnectFail()
    {
        server.Stop();

        LogIn();

        Assert.True(RunUntil(keyEvents.on_Connect_FAIL));
        Assert.DoesNotContain(keyEvents.on_Connect_OK, events);
    }
}
