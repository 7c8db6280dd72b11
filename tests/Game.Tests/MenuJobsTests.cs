/*
 * Tests drive the started game through TestHost.Run console commands (click, type, send, key,
 * show) and check the results in the show text, GameManager's state and data source, Configs and
 * what StandInPlayer records (opened links, logged errors, quit requests). Online tests call
 * StartOnline, which starts a GameServer.Server on a free port and writes its address into the
 * data folder before the game starts. Dispose then quits the game, stops the server and resets the
 * player. Screens that wait on network replies are checked through Shows and Reach, which keep
 * running frames until the condition holds or RunUntil's limit of 10 runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.FileManager;
using DefaultNamespace.Source;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The main menu, the competition list and the level list, each job from the start as the host runs it: console
/// commands on the started game; the online jobs against the server stand-in on a free port.
/// </summary>
public class MenuJobsTests : IDisposable
{
    /// <summary>
    /// Stays null in tests that never call StartOnline, and Dispose then skips the teardown.
    /// </summary>
    private GameServer.Server server;

    public void Dispose()
    {
        if (server == null)
            return;
        // The game quits while the server is still up; then the server stops and the player is
        // reset for the next test.
        StandInPlayer.Quit();
        server.Stop();
        StandInPlayer.Reset();
    }

    /// <summary>
    /// The server stand-in, its address in the data folder before the first start (as IPConfig.cfg), the game started
    /// there, frames paced in real time for the network thread.
    /// </summary>
    private string StartOnline()
    {
        server = new GameServer.Server { Log = null };
        // Port 0 lets the operating system choose a free port, which is read back from server.Port
        // on the next lines.
        server.Start(0);
        string path = TestHost.NewDataPath();
        // The file is written before StartGameIn, so the game finds the address at its first
        // start.
        File.WriteAllText(Path.Combine(path, "IPConfig.cfg"), "127.0.0.1:" + server.Port);
        TestHost.StartGameIn(path);
        StandInPlayer.Pace = 1;
        return path;
    }

    private static void LogIn(string login, string password)
    {
        // Types both fields and presses the login button in a single Run, in that order.
        TestHost.Run("type MainMenu_LoginInputField " + login, "type MainMenu_PasswordInputField " + password,
            "click MainMenu_Button_Input");
    }

    /// <summary>
    /// Returns false if the state is not reached within RunUntil's limit of 10.
    /// </summary>
    private static bool Reach(gameState state) => TestHost.RunUntil(() => GameManager.CurrentGameState == state, 10);

    private static string Show() => TestHost.Run("show");

    /// <summary>
    /// Runs show again on each poll, so text that appears after a network reply is still found.
    /// </summary>
    private static bool Shows(string text) => TestHost.RunUntil(() => Show().Contains(text), 10);

    // A competition card as show prints it: solved / total, then the name.
    private static string Card(string counts, string name) =>
        "SelectionCompetetion_ScrollView_Element_CountLevels_Online: " + counts + "\n"
        + "SelectionCompetetion_ScrollView_Element_TitleLevel_AvailableLevel: " + name + "\n";

    // A notice of PopUpWindow as show prints it.
    private static string Notice(string text) =>
        "PopUpWindow_PanelMessage_Text: <color=red><size=22>" + text + "</size></color>\n";

    [Fact]
    public void LogInWithLoginAndPasswordShowsTheCompetitionList()
    {
        StartOnline();

        LogIn("pupil", "pupil123");

        Assert.True(Shows(Card("0 / 4", "Первые шаги")));
        Assert.Contains(Card("0 / 2", "Чемпионат"), Show());
        Assert.Equal(gameState.SelectedCompetition, GameManager.CurrentGameState);
        // server.LoggedIn lists the accounts the server accepted, so this confirms the exact login
        // that was sent.
        Assert.Equal(new[] { "pupil" }, server.LoggedIn);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void AWrongPasswordShowsTheCodesOwnMessage()
    {
        StartOnline();

        LogIn("pupil", "wrong");

        Assert.True(Shows("Введён неверный логин или пароль."));
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        Assert.Empty(server.LoggedIn);
    }

    [Fact]
    public void NoServerShowsTheNoConnectionNotice()
    {
        StartOnline();
        // The address is already configured, but nothing answers at it, so logging in must end on
        // the no-connection notice.
        server.Stop();

        LogIn("pupil", "pupil123");

        Assert.True(Shows(Notice("Интернет соединение отсутствует или разорвано")));
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
    }

    [Fact]
    public void EmptyFieldsShowTheNoticeAndConnectNowhere()
    {
        TestHost.StartGame();

        LogIn("pupil", "");

        Assert.Contains(Notice("Введите логин и пароль."), Show());
        // The empty password is refused before any connection, so no data source is ever set.
        Assert.Null(GameManager.DataChannel.source);
    }

    [Fact]
    public void LogInWithATokenShowsTheChampionshipsCompetitionList()
    {
        StartOnline();

        TestHost.Run("click MainMenu_Button_Test_Case", "type MainMenu_ChampionshipTokenField CHAMP-7Q4K-2024");
        // The field and the buttons' frame have a size, so the dialog can be seen and used.
        foreach (string name in new[] { "MainMenu_ChampionshipTokenField", "MainMenu_ChampionshipButton_Frame" })
        {
            Rect rect = GameObject.Find(name).GetComponent<RectTransform>().rect;
            // A width or height of 0 would leave the dialog unseen and unusable even though clicks
            // still reach it.
            Assert.True(rect.width > 0 && rect.height > 0, name);
        }
        TestHost.Run("click mainMenu_Championship_Button");

        Assert.True(Shows(Card("0 / 2", "Чемпионат")));
        // A token login marks the user data as a championship user.
        Assert.True(UserData.GetInstance().IsChampionship);
        Assert.Equal(new[] { "CHAMP-7Q4K-2024" }, server.LoggedIn);
    }

    [Fact]
    public void ATooShortTokenIsRefused()
    {
        TestHost.StartGame();

        TestHost.Run("click MainMenu_Button_Test_Case", "type MainMenu_ChampionshipTokenField abc12",
            "click mainMenu_Championship_Button");

        Assert.Contains(Notice("Введите корректный токен."), Show());
        // The short token is refused on the client side, so no source is set here either.
        Assert.Null(GameManager.DataChannel.source);
    }

    [Fact]
    public void RememberMeFillsTheFieldsAtTheNextStartUntilTurnedOff()
    {
        string path = StartOnline();
        LogIn("pupil", "pupil123");
        Assert.True(Reach(gameState.SelectedCompetition));
        // Ending the first run lets the second StartGameIn on the same path read what was stored
        // when the user logged in.
        StandInPlayer.Quit();

        TestHost.StartGameIn(path);
        string shown = Show();
        Assert.Contains("MainMenu_LoginInputField [input]: pupil\n", shown);
        Assert.Contains("MainMenu_PasswordInputField [input]: pupil123\n", shown);

        TestHost.Run("click MainMenu_Toggle_Remember_Me");
        StandInPlayer.Quit();

        TestHost.StartGameIn(path);
        shown = Show();
        Assert.Contains("MainMenu_LoginInputField [input]: \n", shown);
        Assert.Contains("MainMenu_PasswordInputField [input]: \n", shown);
        // Turning the toggle off also empties the stored password parameter.
        Assert.Equal(string.Empty, Configs.GetParametr<string>("passwordRememberMeActive"));
    }

    [Fact]
    public void DemoModeShowsTheBuiltInCompetitionsAndLockedCardsAskToSignUp()
    {
        TestHost.StartGame();

        // Without LeftShift held, the offline button loads the built-in competitions through
        // ResourceFileManager.
        TestHost.Run("click MainMenu_Button_Input_Off");

        Assert.True(Shows(Card("0 / 8", "Лабиринты")));
        Assert.IsType<ResourceFileManager>(GameManager.DataChannel.source);
        var competitions = GameManager.UserDataRepository.competitions.Values;
        Assert.Equal(new[] { "Первые шаги", "Лабиринты", "Сбор кристаллов", "Роботы и механизмы", "Чемпионат" }, competitions.Select(c => c.GetName()));
        // Maps each status to 1 or 0: only the first, fourth and fifth competitions have status 1.
        Assert.Equal(new[] { 1, 0, 0, 1, 1 }, competitions.Select(c => c.GetStatus() == 1 ? 1 : 0));
        Assert.DoesNotContain("Для открытия остальных соревнований", Show());

        // #2 selects the second card of that name, which leads to the sign-up message.
        TestHost.Run("click SelectionCompetetion_ScrollView_Element_Frame#2");
        Assert.Contains("SelectionCompetetion_Background_Message_Text: Для открытия остальных соревнований, "
            + "необходимо зарегистрироваться.\n", Show());
        // Continue stands beside Cancel, not over it, so the message can be closed.
        Assert.True(StandInPlayer.FindActive("SelectionCompetetion_Background_Message_Button_Cancel").GetComponent<RectTransform>().anchorMax.x
            <= StandInPlayer.FindActive("SelectionCompetetion_Background_Message_Button_Continue").GetComponent<RectTransform>().anchorMin.x);
        // Continue opens exactly one page and logs no error.
        TestHost.Run("click SelectionCompetetion_Background_Message_Button_Continue");
        Assert.Equal(new[] { "http://robot-school.example" }, StandInPlayer.OpenedUrls);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void OfflineModeWithLeftShiftReadsTheLevelFilesOnDisk()
    {
        string path = TestHost.NewDataPath();
        // Folder names under Levels become competition names and file names become level names, so
        // "Мои" gets one level and "Пусто" gets none.
        Directory.CreateDirectory(Path.Combine(path, "Levels", "Мои"));
        Directory.CreateDirectory(Path.Combine(path, "Levels", "Пусто"));
        File.Copy(Path.Combine(StandInPlayer.ResourcesRoot, "Demo", "Levels", "101.txt"),
            Path.Combine(path, "Levels", "Мои", "Тропинка.txt"));
        TestHost.StartGameIn(path);

        TestHost.Run("key LeftShift");
        // One frame runs between the key and the click, and with LeftShift the source becomes
        // FileManager, which reads the folders on disk.
        StandInPlayer.Frame();
        TestHost.Run("click MainMenu_Button_Input_Off");

        Assert.True(Shows(Card("0 / 1", "Мои")));
        Assert.IsType<FileManager>(GameManager.DataChannel.source);
        // An open competition without tasks (the progress used to divide by zero).
        Assert.Contains(Card("0 / 0", "Пусто"), Show());

        TestHost.Run("click Мои");
        Assert.True(Reach(gameState.SelectedLevels));
        Assert.Contains("SelectionLevel_Level_Name: Тропинка\n", Show());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void SettingsSaveEveryRowAndSendRefreshConfigs()
    {
        TestHost.StartGame();
        bool refreshed = false;
        // The subscription is made before the save, so the refresh event is caught when Save sends
        // it.
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_RefreshConfigs,
            new MethodContainer(data => refreshed = true));
        List<string> languages = Language.GetLanguageNames();
        // The names are sorted only for this comparison; the order as returned is kept in
        // languages for the dropdown indexes below.
        Assert.Equal(new[] { "C#", "Java", "Python" }, languages.OrderBy(l => l, StringComparer.Ordinal));

        TestHost.Run("click MainMenu_Button_Support", "click SettingsWindow_Panels_Line_Dropdown#1");
        Assert.Contains(string.Concat(languages.Select(l => "Item Label: " + l + "\n")), Show());
        // The dropdown item label includes its index, taken from IndexOf so it matches the
        // unsorted order.
        TestHost.Run("click Item " + languages.IndexOf("C#") + ": C#",
            "send SettingsWindow_Panels_Line_Slider#1 set_value 3",
            "send SettingsWindow_Panels_Line_Slider#2 set_value 40",
            "send SettingsWindow_Panels_Line_Slider#3 set_value 60",
            "click SettingsWindow_Panels_Line_Toogle#1", "click SettingsWindow_Panels_Line_Toogle#2",
            "click SettingsWindow_Panels_Line_Toogle#3", "click GamePlay_Setting_SaveButton");

        Assert.Equal((3, "C#", 40, 60), (Configs.GetParametr<int>("speedAnimation"),
            Configs.GetParametr<string>("CodeLanguage"), Configs.GetParametr<int>("soundVolumeSFX"),
            Configs.GetParametr<int>("soundVolumeMusic")));
        // All three toggles start on (skyBoxActive reads true after the cancel test), so one click
        // each turns them off.
        Assert.Equal((false, false, false), (Configs.GetParametr<bool>("skyBoxActive"),
            Configs.GetParametr<bool>("isometricCameraActive"), Configs.GetParametr<bool>("terrainActive")));
        // The server row was not touched, so its stored value stays as it was.
        Assert.Equal("Основной", Configs.GetParametr<string>("targetServer"));
        Assert.True(refreshed);
        Assert.DoesNotContain("SettingsWindow_Title", Show());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void SettingsSavedUnchangedKeepTheStoredValues()
    {
        TestHost.StartGame();

        TestHost.Run("click MainMenu_Button_Support", "click GamePlay_Setting_SaveButton");

        // The animation speed row used to run from 1 while the setting starts at 0.
        Assert.Equal(0, Configs.GetParametr<int>("speedAnimation"));
        Assert.Equal("Java", Configs.GetParametr<string>("CodeLanguage"));
    }

    [Fact]
    public void SettingsCancelRebuildsTheRowsFromStorage()
    {
        TestHost.StartGame();

        TestHost.Run("click MainMenu_Button_Support", "send SettingsWindow_Panels_Line_Slider#2 set_value 40",
            "click SettingsWindow_Panels_Line_Toogle#1", "click GamePlay_Setting_BackButton");

        // Back discards the edits: the SFX volume stays 0 and the skybox stays on.
        Assert.Equal((0, true),
            (Configs.GetParametr<int>("soundVolumeSFX"), Configs.GetParametr<bool>("skyBoxActive")));
        TestHost.Run("click MainMenu_Button_Support");
        string shown = Show();
        // When the window is reopened, its rows are rebuilt from storage, so neither the slider
        // value 40 nor the toggle's changed label is shown.
        Assert.DoesNotContain("Slider_CurrentValue: 40\n", shown);
        Assert.DoesNotContain("Slider_CurrentValue: Выкл.\n", shown);
    }

    [Fact]
    public void QuitAndTheExternalLinks()
    {
        TestHost.StartGame();

        TestHost.Run("click MainMenu_BannerButton", "click MainMenu_InfoPanel_Author_Text");
        Assert.Equal(new[]
        {
            "http://edu-studio.example/site/course?utm_source=promo&utm_medium=banner&utm_campaign=promo",
            "http://edu-studio.example"
        }, StandInPlayer.OpenedUrls);
        // Opening links must not count as a quit; only the Exit button requests one.
        Assert.False(StandInPlayer.QuitRequested);

        TestHost.Run("click MainMenu_Button_Exit");
        Assert.True(StandInPlayer.QuitRequested);
    }

    [Fact]
    public void CompetitionListRefreshesAndGoesBackToTheMenuLoggedOut()
    {
        StartOnline();
        LogIn("pupil", "pupil123");
        Assert.True(Shows(Card("0 / 2", "Чемпионат")));

        // The server's data changes after the list was shown, so only the refresh button can make
        // the card go away.
        server.Data.Competitions.RemoveAll(c => c.Name == "Чемпионат");
        TestHost.Run("click SelectionCompetetion_Button_RefreshCompetetions");
        Assert.True(TestHost.RunUntil(() => !Show().Contains("Чемпионат"), 10));
        Assert.True(Shows(Card("0 / 4", "Первые шаги")));

        TestHost.Run("click SelectionCompetetion_Button_PrevState");
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        // Going back disconnects the source, and the server drops the login a few frames later,
        // which is why it is polled.
        Assert.False(GameManager.DataChannel.source.IsConnected());
        Assert.True(TestHost.RunUntil(() => server.LoggedIn.Count == 0, 5));
    }

    [Fact]
    public void ChoosingACompetitionAndALevelOpensThatLevel()
    {
        StartOnline();
        LogIn("pupil", "pupil123");
        Assert.True(Shows(Card("0 / 4", "Первые шаги")));

        // A card or level entry can be clicked by its name.
        TestHost.Run("click Первые шаги");
        Assert.True(Reach(gameState.SelectedLevels));
        string shown = Show();
        Assert.Contains("SelectionLevel_Title: Первые шаги\n", shown);
        Assert.Contains("SelectionLevel_Level_Name: Поворот направо\n", shown);

        TestHost.Run("click Кристаллы вокруг");
        Assert.True(Reach(gameState.GamePlay));
        // The chosen level becomes the current task, id 101, and its number and name appear in the
        // gameplay title.
        Assert.Equal(101, GameManager.UserDataRepository.CurrentTaskId);
        Assert.True(Shows("GamePlay_TitleLevelText: 101: Кристаллы вокруг\n"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void CancelOnTheLoadOverlayGoesBackToTheMenuLoggedOut()
    {
        TestHost.StartGame();
        TestHost.Run("click MainMenu_Button_Input_Off");
        Assert.True(Shows(Card("0 / 5", "Первые шаги")));
        TestHost.Run("click Первые шаги");
        // One frame lets the load overlay appear before show is read.
        StandInPlayer.Frame();
        Assert.Contains("LoadWindow_Text: Загрузка уровней", Show());

        TestHost.Run("click LoadWindow_ButtonCancel");

        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        Assert.False(GameManager.DataChannel.source.IsConnected());
        // Two more seconds of frames check that no late load switches the state away from the menu
        // or brings the overlay back.
        StandInPlayer.RunFor(2);
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        Assert.DoesNotContain("LoadWindow_Text", Show());
    }
}
