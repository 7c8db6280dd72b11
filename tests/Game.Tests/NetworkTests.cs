using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GalbeVia;
using GalbeVia.Net.Data;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Competitions against the game server stand-in (started here on a free loopback port), in the game started from the
/// host's scenes: GameManager joins DataChannel and NetworkManager, the player loop runs paced in real time.
/// </summary>
public class NetworkTests : IDisposable
{
    private readonly GameServer.Server server = new GameServer.Server { Log = null };
    private readonly List<keyEvents> events = new List<keyEvents>();

    public NetworkTests()
    {
        server.Start(0);
        // MainMenu.Initial takes the address from <dataPath>/IPConfig.cfg (copied from Resources only when missing).
        TestHost.StartGame(pace: 1, dataPath => File.WriteAllText(Path.Combine(dataPath, "IPConfig.cfg"), "127.0.0.1:" + server.Port));
        foreach (var key in new[] { keyEvents.on_Connect_OK, keyEvents.on_Connect_FAIL, keyEvents.on_Authorization_OK,
                     keyEvents.on_Authorization_FAIL, keyEvents.on_CompetitionsList_OK, keyEvents.on_GetTaskset_OK })
            GameManager.DataChannel.Buffer.Subscribe(key, new MethodContainer(data => events.Add(key)));
        GamePlayState.bufferState.Subscribe(keyEvents.on_VictoryGame, new MethodContainer(data => events.Add(keyEvents.on_VictoryGame)));
    }

    public void Dispose()
    {
        StandInPlayer.Quit();
        server.Stop();
    }

    private bool RunUntil(keyEvents key) => TestHost.RunUntil(() => events.Contains(key), 10);

    // As the user: login and password typed into the main menu, then its log-in button.
    private void LogIn(string password)
    {
        TestHost.Run("type MainMenu_LoginInputField pupil", "type MainMenu_PasswordInputField " + password, "click MainMenu_Button_Input");
    }

    // A click on a card as soon as the screen has drawn it.
    private static void ClickWhenShown(string text)
    {
        Assert.True(TestHost.RunUntil(() => StandInPlayer.Click(text), 5), text);
    }

    private void ChooseCompetition(string name)
    {
        LogIn("pupil123");
        ClickWhenShown(name);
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
        LogIn("pupil123");

        Assert.True(RunUntil(keyEvents.on_CompetitionsList_OK));
        Assert.Equal(new[] { keyEvents.on_Connect_OK, keyEvents.on_Authorization_OK, keyEvents.on_CompetitionsList_OK }, events);
        Assert.Equal(1001, GameManager.NetworkManager.AccountId);
        Assert.Equal(gameState.SelectedCompetition, GameManager.CurrentGameState);
        var competitions = GameManager.UserDataRepository.competitions;
        Assert.Equal(new[] { 1, 2 }, competitions.Keys.OrderBy(id => id));
        Assert.Equal("scenario", competitions[2].GetTypeCompetition);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ChoosingACompetitionGetsItsTasks()
    {
        ChooseCompetition("Первые шаги");

        Assert.Equal(new[] { 101, 102, 103, 104 }, GameManager.UserDataRepository.GetCurrentCompetition().GetTasks().Keys.OrderBy(id => id));
        Assert.False(UserData.GetInstance().IsChampionship);
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.SelectedLevels, 2));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ASolutionGetsItsResult()
    {
        ChooseCompetition("Первые шаги");
        ClickWhenShown("Дойти до цели");
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.GamePlay, 2));

        // What ExecutionController sends online when the level is won.
        GameManager.DataChannel.SendSolveForTask(103, Solution(103), 3, 3, 1.0, string.Empty, -1, string.Empty);

        Assert.True(RunUntil(keyEvents.on_VictoryGame));
        var solve = server.Solutions.Single();
        Assert.Equal((103, 0, "Robot>1(1,1,1)"), (solve.TaskId, solve.Result, solve.Solve));
        Assert.Empty(GameManager.NetworkManager.SolvesPool);
        Assert.Empty(UserData.ReadDefferedSolvesFromStorage());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void StoredSolvesAreSentOnTheirOwnConnection()
    {
        ChooseCompetition("Чемпионат");
        var control = DefferedSolve.GenerateControl(201);
        UserData.AddSolveToStorage(control, new DefferedSolve(control, "pupil", 201, Solution(201), 4, 4, 2, NetworkManager.GetServerTime()));

        // What the main menu asks a second after it opens; the user answers yes.
        GameManager.NetworkManager.CheckDefferedSolves();
        TestHost.Run("click GamePlay_ShowMessage_ButtonYes");

        Assert.True(TestHost.RunUntil(() => UserData.ReadDefferedSolvesFromStorage().Count == 0, 10));
        var solve = server.Solutions.Single();
        Assert.True(solve.Deferred);
        Assert.Equal((201, 0), (solve.TaskId, solve.Result));
        Assert.DoesNotContain(keyEvents.on_VictoryGame, events);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void AWrongPasswordGivesAuthorizationFail()
    {
        LogIn("wrong");

        Assert.True(RunUntil(keyEvents.on_Authorization_FAIL));
        Assert.Equal(new[] { keyEvents.on_Connect_OK, keyEvents.on_Authorization_FAIL }, events);
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
    }

    [Fact]
    public void NoServerGivesConnectFail()
    {
        server.Stop();

        LogIn("pupil123");

        Assert.True(RunUntil(keyEvents.on_Connect_FAIL));
        Assert.DoesNotContain(keyEvents.on_Connect_OK, events);
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
    }
}
