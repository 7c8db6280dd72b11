using System.IO;
using System.Linq;
using DefaultNamespace.Source;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Источники без сервера через DataChannel, в запущенной игре: демо-версия из Resources и
/// продолжение сохранённой сессии.
/// </summary>
[Collection("StandIn")]
public class OfflineSourceTests
{
    /// <summary>
    /// Сцены, как их строит хост: загрузочный экран и главная сцена; игра доходит до главного меню.
    /// </summary>
    private static void StartGame()
    {
        StandInPlayer.Reset();
        StandInPlayer.Pace = 0;
        StandInPlayer.SetDataPath(Path.Combine(Path.GetTempPath(), "OfflineSourceTests" + System.Guid.NewGuid()));
        StandInPlayer.RegisterScene("FirstScene", () =>
        {
            var root = new GameObject("FirstSceneLoad");
            root.AddComponent<Canvas>();
            var text = new GameObject("FirstSceneLoad_Text");
            text.transform.SetParent(root.transform);
            var load = root.AddComponent<FirstSceneLoad>();
            load.textInfo = text.AddComponent<Text>();
        });
        StandInPlayer.RegisterScene("mainScene", () =>
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("GameStates");
            new GameObject("MainGame");
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("UIbuilder").AddComponent<UIBuilder>().canvas = canvas;
            new GameObject("Network").AddComponent<GalbeVia.NetworkManager>();
            new GameObject("UIGlobal").AddComponent<UIGlobal>();
            new GameObject("GameManager").AddComponent<GameManager>();
        });
        SceneManager.LoadScene("FirstScene");
        StandInPlayer.RunFor(4f);
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
    }

    [Fact]
    public void DemoServesItsCompetitionsAndLevels()
    {
        StartGame();

        StandInPlayer.Execute("click MainMenu_Button_Input_Off", TextWriter.Null);
        StandInPlayer.RunFor(1f);

        Assert.Equal(gameState.SelectedCompetition, GameManager.CurrentGameState);
        Assert.Equal(new[] { 1, 2, 3 }, GameManager.UserDataRepository.competitions.Keys.OrderBy(id => id));
        Assert.Equal(1, GameManager.UserDataRepository.competitions[1].GetStatus());
        Assert.NotEqual(1, GameManager.UserDataRepository.competitions[2].GetStatus());

        GameManager.DataChannel.ChoseCompetition(1);
        StandInPlayer.RunFor(2f);

        Assert.Equal(gameState.SelectedLevels, GameManager.CurrentGameState);
        var tasks = GameManager.UserDataRepository.GetCurrentCompetition().GetTasks();
        Assert.Equal(new[] { 101, 102, 103 }, tasks.Keys);
        Assert.StartsWith("Win>2{x:0,y:0,z:1}#MaxNC>Robot:6&", tasks[101].GetMap());

        StandInPlayer.Execute("click SelectionLevel_Level_102", TextWriter.Null);
        StandInPlayer.RunFor(1f);

        Assert.Equal(gameState.GamePlay, GameManager.CurrentGameState);
        Assert.Equal(102, GameManager.UserDataRepository.CurrentTaskId);
    }

    [Fact]
    public void RecoveredSessionNeedsItsPasswordAndServesWhatItKept()
    {
        StartGame();
        var storage = LocalCompetitionStorage.GetInstance();
        storage.CreateTempSession("pupil", "secret");
        storage.ConfirmSession();
        var competition = new Competition(7, "Кэш", 0, 0, 1, string.Empty, true, 0, 1);
        storage.GetSession("pupil").SetCompetitions(new[] { competition }, 1001);
        storage.GetSession("pupil").SetTasks(7, new[] { new Task(701, "Уровень", "Win>2{x:0,y:0,z:1}#MaxNC>Robot:6&SetR=x:0,y:0,z:0,r:1", 0, 0) });
        storage.Save();

        GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Recovered);
        GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(string.Empty, -1, "pupil", "wrong");
        StandInPlayer.RunFor(1f);
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);

        GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(string.Empty, -1, "pupil", "secret");
        StandInPlayer.RunFor(1f);
        Assert.Equal(gameState.SelectedCompetition, GameManager.CurrentGameState);
        Assert.Equal(new[] { 7 }, GameManager.UserDataRepository.competitions.Keys);
        Assert.Equal(1001, GalbeVia.NetworkManager.GetInstance().AccountId);

        GameManager.DataChannel.ChoseCompetition(7);
        StandInPlayer.RunFor(2f);
        Assert.Equal(gameState.SelectedLevels, GameManager.CurrentGameState);
        Assert.Equal(new[] { 701 }, GameManager.UserDataRepository.GetCurrentCompetition().GetTasks().Keys);
    }
}
