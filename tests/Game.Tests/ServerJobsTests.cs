/*
 * Runs server-driven and secondary jobs end to end: toast messages, level switches, freezes,
 * disconnects, reconnects, deferred solutions, version checks, items, group login, resumed
 * sessions and the F2 level export. The constructor starts a GameServer.Server for each test, and
 * StartGame points a new data folder at it before FirstScene loads. Frames run with Pace 0 unless
 * WaitFor is waiting on the network thread, and it always sets Pace back to 0. Open, EnterProgram
 * and RunToVictory chain the steps of choosing a level, typing a program and running it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Network.GalbeVia.Net.Model;
using Assets.Scripts.UIScripte;
using GalbeVia;
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shell's server-driven and secondary jobs, from the host's start to their result: the game server stand-in
/// runs here on a free loopback port, the game reaches it through IPConfig.cfg in its data folder.
/// </summary>
public class ServerJobsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server. One test
    /// replaces Log to count requests.
    /// </summary>
    private readonly GameServer.Server server = new GameServer.Server { Log = null };

    public ServerJobsTests()
    {
        // Port 0 lets the server pick a free port. Tests that stop the server restart it on
        // server.Port so IPConfig.cfg stays valid.
        server.Start(0);
    }

    public void Dispose()
    {
        // The game quits before the server stops, and the player is reset last.
        StandInPlayer.Quit();
        server.Stop();
        StandInPlayer.Reset();
    }

    // A new install whose IPConfig.cfg names the stand-in (as a user edits it), started as the host starts it.
    private void StartGame()
    {
        TestHost.NewDataPath();
        // Written into the new data folder before Start, so the first scene reads this address.
        File.WriteAllText(Path.Combine(Application.dataPath, "IPConfig.cfg"), "127.0.0.1:" + server.Port);
        Start();
    }

    // The game quit and started again on the same data folder.
    private static void Restart()
    {
        // The data folder is not renewed, so stored settings and deferred solutions carry over to
        // the new start.
        StandInPlayer.Quit();
        StandInPlayer.Reset();
        Start();
    }

    private static void Start()
    {
        // Pace 0 is the default between waits. Only WaitFor sets 1, and only while it polls.
        StandInPlayer.Pace = 0;
        Scenes.Register();
        SceneManager.LoadScene("FirstScene");
        // The statics of the game that ran before stay until the new scenes set them.
        Assert.True(TestHost.RunUntil(() => FirstSceneLoad.instance != null && !FirstSceneLoad.instance.gameObject.activeSelf
            && GameManager.CurrentGameState == gameState.MainMenu, 10));
    }

    // Frames paced in real time, while the network thread and the server answer.
    private static bool WaitFor(Func<bool> condition, float seconds = 10)
    {
        StandInPlayer.Pace = 1;
        try
        {
            // The loop runs seconds divided by Step times. If Step were 0.1, ten seconds would
            // give 100 polls.
            for (int i = 0; i * StandInPlayer.Step < seconds; i++)
            {
                if (condition())
                    return true;
                StandInPlayer.Frames(1);
            }
            // One last check after the final frame, so a condition met on the last frame still
            // counts.
            return condition();
        }
        finally { StandInPlayer.Pace = 0; }
    }

    private static string Text(string name)
    {
        GameObject shown = StandInPlayer.FindActive(name);
        // Returns null when nothing of that name is active, which lets tests wait for a panel to
        // disappear.
        return shown == null ? null : shown.GetComponent<Text>().text;
    }

    private static void LogIn()
    {
        TestHost.Run("type MainMenu_LoginInputField pupil", "type MainMenu_PasswordInputField pupil123", "click MainMenu_Button_Input");
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedCompetition));
    }

    private static void Open(string competition, string level)
    {
        // Click returns false until the card exists, so it is retried until the list has arrived.
        Assert.True(TestHost.RunUntil(() => StandInPlayer.Click(competition), 5));
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedLevels));
        TestHost.Run("click " + level);
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.GamePlay, 5));
        WaitForTheLevel();
    }

    // The level's view is built and the loading screen gone.
    private static void WaitForTheLevel()
    {
        // Cell 0_2 existing while the loading text is gone marks the level as ready for input.
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("Cell 0_2") != null && StandInPlayer.FindActive("LoadWindow_Text") == null, 5));
    }

    // The program of the first function, typed as the player does: the function's "+" cell makes room, then
    // each command is chosen on the palette and put into its cell.
    private static void EnterProgram(params string[] commands)
    {
        // For four commands this clicks 0_2, 0_3 and 0_4 to add room, then fills cells 0_1 to 0_4.
        TestHost.Run("send Cell 0_2 OnClick");
        for (int plus = 3; plus <= commands.Length; plus++)
            TestHost.Run("send Cell 0_" + plus + " OnClick");
        for (int i = 0; i < commands.Length; i++)
            TestHost.Run("click Command_" + commands[i], "send Cell 0_" + (i + 1) + " OnClick");
    }

    // Runs the entered program until it wins and the solution goes to the data source.
    private static void RunToVictory()
    {
        TestHost.Run("click GamePlay_StartButton");
        // IsWaitResultSolve becomes true once the won solution is handed to the data source. The
        // long limit covers the whole program run.
        Assert.True(TestHost.RunUntil(() => NetworkManager.IsWaitResultSolve, 30));
    }

    [Fact]
    public void QuickAndAttentionMessagesQueueInTheToastEachForItsTime()
    {
        StartGame();
        LogIn();

        // Two messages are sent together. The first is shown and the second waits, so QueueText
        // reads 1.
        server.SendMessage(0, "Урок начинается");
        server.SendMessage(4, "Сдайте решения");
        Assert.True(WaitFor(() => Text("QueueText") == "1"));
        Assert.Equal("Урок начинается", Text("QM_messageText"));

        StandInPlayer.RunFor(7.5f);
        // After 7.5 the bar is near half, which puts the first message's time near 15.
        Assert.InRange(StandInPlayer.FindActive("ProgressBar").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Assert.True(TestHost.RunUntil(() => Text("QM_messageText") == "Сдайте решения", 8));
        Assert.Equal("0", Text("QueueText"));
        // While the second message shows, its close button cannot be pressed.
        Assert.False(StandInPlayer.FindActive("CloseButton").GetComponent<Button>().interactable);
        // The toast goes away once the queue is empty and the last message's time is up.
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("QM_messageText") == null, 6));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void SwitchMessageAsksAndThenSwitchesToItsTask()
    {
        StartGame();
        LogIn();
        Open("Чемпионат", "Выход из ангара");

        // Both messages carry a task ID. The toast shows a fixed notice, and their own text goes
        // into the modal.
        server.SendMessage(1, "Переходим к заданию 202", 202);
        server.SendMessage(1, "Возвращаемся к заданию 201", 201);
        Assert.True(WaitFor(() => Text("QueueText") == "1"));
        Assert.Equal("Входящее сообщение о переключении уровня", Text("QM_messageText"));

        Assert.True(TestHost.RunUntil(() => Text("ModalText") == "Переходим к заданию 202", 6));
        // Accepting switches to task 202, which both the title and CurrentTaskId show.
        TestHost.Run("click AcceptButton");
        Assert.True(TestHost.RunUntil(() => Text("GamePlay_TitleLevelText") == "202: Поворот налево", 3));
        Assert.Equal(202, GameManager.UserDataRepository.CurrentTaskId);

        // The second modal shows its own text, not the first one's.
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("ModalPanel") != null && Text("QueueText") == "0", 6));
        Assert.True(TestHost.RunUntil(() => Text("ModalText") == "Возвращаемся к заданию 201", 6));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void FreezeLocksTheScreenUntilDefreeze()
    {
        StartGame();
        LogIn();

        // A freeze without text keeps the lock screen's own notice.
        server.SendMessage(2, string.Empty);
        // The toast notice comes first and names a delay. The panel follows, within RunUntil's
        // limit of 6.
        Assert.True(WaitFor(() => Text("QM_messageText") == "Входящее сообщение о заморозке через 5 секунд"));
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("FreezePanel") != null, 6));
        // LockText is read one frame after the panel appears.
        StandInPlayer.Frame();
        Assert.Equal("Аккаунт заморожен", Text("LockText"));

        // The defreeze's own text is shown in the toast, and the lock panel is lifted.
        server.SendMessage(3, "Разморозка");
        Assert.True(WaitFor(() => Text("QM_messageText") == "Разморозка"));
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("FreezePanel") == null, 3));

        // A freeze with text puts that text on the lock screen in place of the default notice.
        server.SendMessage(2, "Урок окончен");
        Assert.True(WaitFor(() => StandInPlayer.FindActive("FreezePanel") != null, 8));
        Assert.Equal("Урок окончен", Text("LockText"));
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("QM_messageText") == null, 3));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void DisconnectPacketReturnsToTheMainMenu()
    {
        StartGame();
        LogIn();

        // The server sends a disconnect instead of stopping, so it is the game that closes the
        // connection.
        server.Disconnect();
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.MainMenu));
        // The connection the game closed itself is not taken for a lost one.
        StandInPlayer.Pace = 1;
        // A further real-time second would let a lost-connection notice replace the server's
        // message, and it must not.
        StandInPlayer.RunFor(1);

        Assert.Equal("<color=red><size=22>Cервер разорвал соединение.</size></color>", Text("PopUpWindow_PanelMessage_Text"));
        Assert.False(NetworkManager.GetInstance().IsConnected());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void PingIsShownALostConnectionNoticedAndTheSessionRestoredOnReconnect()
    {
        StartGame();
        string ping = null;
        // Subscribed before login so that every ping text, including the no-connection one, is
        // caught.
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_Ping, new MethodContainer(value => ping = value as string));
        LogIn();
        Open("Первые шаги", "Кристаллы вокруг");
        Assert.True(WaitFor(() => ping != null && ping.StartsWith("Ping: ")));

        // Stopping keeps server.Port, so Start(server.Port) brings the server back at the address
        // in IPConfig.cfg.
        server.Stop();
        Assert.True(WaitFor(() => ping == "<color=red><size=18>No connection</size></color>"));
        Assert.Equal("<color=red><size=22>Интернет соединение отсутствует или разорвано</size></color>", Text("PopUpWindow_PanelMessage_Text"));

        server.Start(server.Port);
        // Reconnection counts as finished when the server has the login again, the competition is
        // selected again and reconnecting has ended.
        Assert.True(WaitFor(() => server.LoggedIn.Contains("pupil") && NetworkManager.GetInstance().IsCompetitionSelected
            && !NetworkManager.GetInstance().IsReconnecting(), 20));
        Assert.Equal("<color=green><size=22>Интернет соединение восстановлено.</size></color>", Text("PopUpWindow_PanelMessage_Text"));
        // The player stays in the same level and competition across the reconnect.
        Assert.Equal(gameState.GamePlay, GameManager.CurrentGameState);
        Assert.Equal(101, GameManager.UserDataRepository.CurrentTaskId);
        Assert.Equal(1, GameManager.UserDataRepository.GetCurrentCompetition().GetId());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void SolutionMadeWithoutTheServerIsOfferedAtTheNextStartAndSent()
    {
        StartGame();
        LogIn();
        Open("Чемпионат", "Выход из ангара");
        server.Stop();
        // Waits until the game has noticed the loss before playing, so the won solution is
        // deferred.
        Assert.True(WaitFor(() => !NetworkManager.GetInstance().IsConnected()));

        EnterProgram("cmdMoveForward", "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");
        RunToVictory();
        Assert.True(TestHost.RunUntil(() => Text("GamePlay_ResultWindow_Text") == "Нет связи с сервером. Решение сохранено и будет отправлено, когда связь восстановится.", 5));
        // Exactly one solution is kept in storage.
        Assert.Single(UserData.ReadDefferedSolvesFromStorage());

        // Restart keeps the data folder, so the stored solution survives. The server comes back
        // only after the game has started.
        Restart();
        server.Start(server.Port);
        Assert.True(TestHost.RunUntil(() => Text("GamePlay_ShowMessage_Text") == "Найдено неотправленных решений: 1. Отправить?", 2));
        TestHost.Run("click GamePlay_ShowMessage_ButtonYes");

        Assert.True(WaitFor(() => Text("PopUpWindow_PanelMessage_Text") == "<color=green>Успешно отправлено</color>"));
        var solve = server.Solutions.Single(s => s.Deferred);
        // Sent as deferred for task 201 with result 0. The function string holds four 1s, one for
        // each cmdMoveForward.
        Assert.Equal((201, 0, "Robot>;0(1,1,1,1);"), (solve.TaskId, solve.Result, solve.Solve));
        // Once sent, the stored list is empty.
        Assert.Empty(UserData.ReadDefferedSolvesFromStorage());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void OutdatedClientOpensTheDownloadPageAndQuits()
    {
        // Set before the start, so the login answer already carries this client version.
        server.Data.ClientVersion = "2.3.0";
        StartGame();

        TestHost.Run("type MainMenu_LoginInputField pupil", "type MainMenu_PasswordInputField pupil123", "click MainMenu_Button_Input");
        Assert.True(WaitFor(() => Text("GamePlay_ShowMessage_Text") == "Вы используете старую версию приложения.\r\nДля использования онлайн режима, пожалуйста обновите приложение.\r\nПерейти к скачиванию?"));
        // Yes opens the download page and asks the game to quit.
        TestHost.Run("click GamePlay_ShowMessage_ButtonYes");

        Assert.Equal(new[] { "http://vendor.example/site/download" }, StandInPlayer.OpenedUrls);
        Assert.True(StandInPlayer.QuitRequested);
    }

    [Fact]
    public void LogInBringsTheInventoryAndThePartsCatalogueAndTheServerAddsAnItem()
    {
        StartGame();
        LogIn();
        // details_JSON is filled once the parts catalogue has arrived after login.
        Assert.True(WaitFor(() => Configs.GetParametr<string>("details_JSON") != string.Empty));
        Assert.Equal("Корпус сборщика", ItemDatabase.Instance.GetItem(5).Name);
        // Item 5's name comes from the catalogue, and item 3's count comes from the inventory.
        Assert.Equal(2, Inventory.GetInstance().GetItem(3).Count);

        Open("Первые шаги", "Кристаллы вокруг");
        Assert.Equal("1", Text("GamePlay_IndicatorValueOne_Text"));
        Assert.Equal("0", Text("GamePlay_IndicatorValueTwo_Text"));
        // AddItem(2, 3) hands out three of item 2 during play, and the second indicator shows it.
        server.AddItem(2, 3);
        Assert.True(WaitFor(() => Text("GamePlay_IndicatorValueTwo_Text") == "3"));

        // The part handed out in play is shown on the way to the level list.
        TestHost.Run("click GamePlay_PanelLeft_ChooseLevelButton");
        Assert.Equal("Бонус", Text("GamePlay_ResultWindow_Title"));
        Assert.Equal("Получены детали:\nМанипулятор (3)", Text("GamePlay_ResultWindow_Text"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void PartsCatalogueIsAskedForOnlyWhenItsMd5Changed()
    {
        var asked = new List<string>();
        // Log runs on the server's thread, so the list is locked on both sides. Only lines
        // containing "<- 34 " are kept.
        server.Log = line => { lock (asked) if (line.Contains("<- 34 ")) asked.Add(line); };
        StartGame();
        LogIn();
        Assert.True(WaitFor(() => Configs.GetParametr<string>("details_JSON") != string.Empty));

        // Logging out and back in gives a second login with the catalogue unchanged.
        TestHost.Run("click SelectionCompetetion_Button_PrevState");
        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        LogIn();

        // Over two logins, exactly one matching request was logged.
        lock (asked) Assert.Single(asked);
    }

    // Both levels of the championship, won one after the other.
    private static void WinTheChampionship()
    {
        Open("Чемпионат", "Выход из ангара");
        // Four forward moves win the first level. The second level needs a left turn between two
        // pairs of moves.
        EnterProgram("cmdMoveForward", "cmdMoveForward", "cmdMoveForward", "cmdMoveForward");
        RunToVictory();
        Assert.True(WaitFor(() => Text("GamePlay_ResultWindow_Title") == "Победа!"));
        // NextLevel goes straight on to task 202 without the level list.
        TestHost.Run("click GamePlay_ResultWindow_NextLevel");
        Assert.True(TestHost.RunUntil(() => Text("GamePlay_TitleLevelText") == "202: Поворот налево", 5));
        WaitForTheLevel();
        EnterProgram("cmdMoveForward", "cmdMoveForward", "cmdTurnLeft", "cmdMoveForward", "cmdMoveForward");
        RunToVictory();
    }

    [Fact]
    public void PromoCodeIsShownAfterTheChampionshipTrialTour()
    {
        StartGame();
        // Logged in with a championship token instead of a login and password.
        TestHost.Run("click MainMenu_Button_Test_Case", "type MainMenu_ChampionshipTokenField CHAMP-7Q4K-2024", "click mainMenu_Championship_Button");
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedCompetition));
        WinTheChampionship();
        // The promo code appears in the certificate window after the second win.
        Assert.True(WaitFor(() => Text("gameplay_CertificateWindow_newPromocode") == "CHAMP-PROMO"));
        TestHost.Run("click gameplay_url_button");
        Assert.Equal(new[] { "http://contest.example/promo" }, StandInPlayer.OpenedUrls);
        // The site button stands above the back button, not over it.
        Assert.True(StandInPlayer.FindActive("gameplay_url_button_frame").GetComponent<RectTransform>().anchorMin.y
            >= StandInPlayer.FindActive("gameplay_CertificateWindow_button_frame").GetComponent<RectTransform>().anchorMax.y);

        // The next log-in has no promo code but its own.
        TestHost.Run("click GamePlay_ExitMainMenu", "click GamePlay_ShowMessage_ButtonYes");
        // The exit needs the Yes of its prompt before the state returns to MainMenu.
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.MainMenu));
        // This time the login uses login and password. The promo field then exists but is empty.
        LogIn();
        WinTheChampionship();
        Assert.True(WaitFor(() => Text("gameplay_CertificateWindow_newPromocode") != null));
        Assert.Equal("", Text("gameplay_CertificateWindow_newPromocode"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void GroupListFillsTheChosenPupilsLogInAndPassword()
    {
        StartGame();
        // GroupAuthController reads its url (https://groups.example/groups.csv) with WWW: the stand-in's web
        // folder is <persistentDataPath>/www/<host>/<path>.
        string csv = Path.Combine(Application.persistentDataPath, "www", "groups.example", "groups.csv");
        Directory.CreateDirectory(Path.GetDirectoryName(csv));
        // Nine fields per row: school, teacher, class, number, first name, patronymic, last name,
        // login, password. One row holds only empty fields, and no error may be logged.
        File.WriteAllText(csv, "Школа 1;Иванова Мария Петровна;5А;17;Пётр;Сергеевич;Смирнов;smirnov5a;pass17\n"
            + "Школа 1;Иванова Мария Петровна;5А;18;Анна;Олеговна;Кузнецова;kuzn5a;pass18\n;;;;;;;;;\n"
            + "Школа 2;Петров Олег Ильич;7Б;31;Иван;Андреевич;Волков;volkov7b;pass31\n");

        TestHost.Run("click MainMenu_Button_GroupAuth");
        // Waiting for the last school's button means the whole file has been read.
        Assert.True(TestHost.RunUntil(() => StandInPlayer.FindActive("Школа 2") != null, 2));
        // School, then teacher, then class narrow the list, and the label shows the path taken.
        TestHost.Run("click Школа 1", "click Иванова Мария Петровна", "click 5А");
        StandInPlayer.Frame();
        Assert.Equal("/groups/Школа 1/Иванова Мария Петровна/5А", Text("mainMenu_GroupAuthLabel"));
        Assert.NotNull(StandInPlayer.FindActive("Кузнецова Анна Олеговна"));
        // A pupil button's name is built from last name, first name and patronymic, which are
        // fields 7, 5 and 6 of the row.
        TestHost.Run("click Смирнов Пётр Сергеевич");

        Assert.Equal("smirnov5a", StandInPlayer.FindActive("MainMenu_LoginInputField").GetComponent<InputField>().text);
        Assert.Equal("pass17", StandInPlayer.FindActive("MainMenu_PasswordInputField").GetComponent<InputField>().text);
        Assert.Equal(new[] { "Смирнов", "Пётр", "Сергеевич" }, new[] { Text("member_LastName"), Text("member_FirstName"), Text("member_Patronymic") });
        // Choosing a pupil closes the group window.
        Assert.Null(StandInPlayer.FindActive("mainMenu_GroupAuthWindowPanel"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void CachedSessionIsResumedFromTheRecoveredSessionsPage()
    {
        StartGame();
        LogIn();
        Assert.True(TestHost.RunUntil(() => StandInPlayer.Click("Первые шаги"), 5));
        Assert.True(WaitFor(() => GameManager.CurrentGameState == gameState.SelectedLevels));
        // The server stays stopped from here on, so the competition and its four tasks after
        // resuming come from local data.
        server.Stop();
        Restart();

        // The page is opened only by the LocalSessions button of UIMainMenu.CreateTestButtons (which nothing
        // calls): what its listener does.
        GameObject page = GameObject.Find("Canvas").GetComponentsInChildren<RecoveredSessionController>(true).Single().transform.parent.gameObject;
        page.SetActive(true);
        // Recovered mode tells the data channel to serve the stored session.
        GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Recovered);
        // Sessions are listed newest first: the first row is this user's.
        Assert.Equal("pupil", Text("Username#1"));
        TestHost.Run("type Password#1 pupil123", "click ApplyButton#1");

        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.SelectedCompetition, 2));
        Assert.True(TestHost.RunUntil(() => StandInPlayer.Click("Первые шаги"), 5));
        Assert.True(TestHost.RunUntil(() => GameManager.CurrentGameState == gameState.SelectedLevels, 2));
        // Tasks 101 to 104 are listed with no server running.
        Assert.Equal(new[] { 101, 102, 103, 104 }, GameManager.UserDataRepository.GetCurrentCompetition().GetTasks().Keys.OrderBy(id => id));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void F2ExportsTheCsvSketchToALevelFile()
    {
        StartGame();
        // The developer's sketch and the output folder, under the data folder as in the editor's Assets.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Builder"));
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Levels", "Builder"));
        // The sketch is written, and the level file read back, in code page 1251.
        Encoding cp1251 = Encoding.GetEncoding(1251);
        // Three grid rows, then a quoted line of level conditions, then the row whose 7 appears in
        // the output name O7.
        File.WriteAllText(Path.Combine(Application.dataPath, "Builder", "To.csv"),
            "1;1 b Робот 2;1\r\n1 k 3;1;1 tur Пушка 2 0(3)\r\n\"Win>1#MaxNC>Робот:5\";;\r\n7;;\r\n", cp1251);

        // F2 reads Builder/To.csv and writes Levels/Builder/O7.txt. One frame lets it run.
        TestHost.Run("key F2");
        StandInPlayer.Frame();

        // Every grid cell becomes an Add for its floor tile. A cell with an object also gets an
        // AddO at z 1 carrying that object's properties.
        Assert.Equal("Win>1#MaxNC>Робот:5&Add=x:0,y:0,z:0*1,r:1,m:1\\Add=x:1,y:0,z:0*1,r:1,m:1\\"
            + "AddO=x:1,y:0,z:1|Type>0&Name>Робот&MaxHP>100&HP>100&AccessCommands>1,2,3,4,5&Charge>150&MaxCharge>150"
            + "&CommandEnergyCosts>0=1,1=1,2=1,3=1,4=1,5=1&Direction>2\\Add=x:2,y:0,z:0*1,r:1,m:1\\"
            + "Add=x:0,y:1,z:0*1,r:1,m:1\\AddO=x:0,y:1,z:1|Type>5&Name>Res0&Capacity>3\\Add=x:1,y:1,z:0*1,r:1,m:1\\"
            + "Add=x:2,y:1,z:0*1,r:1,m:1\\AddO=x:2,y:1,z:1|Type>4&Name>Пушка&MaxHP>20&HP>20&Charge>50&PowerAttack>10"
            + "&Program>0(3)&AccessCommands>2,3,10&CommandEnergyCosts>10=0,2=0,3=0&Direction>2\\",
            File.ReadAllText(Path.Combine(Application.dataPath, "Levels", "Builder", "O7.txt"), cp1251));

        // The exported level is played offline (LeftShift): read in the code page it was written in.
        TestHost.Run("key LeftShift", "click MainMenu_Button_Input_Off", "wait 1", "click Builder", "wait 1", "click O7", "wait 1");
        Assert.Equal(gameState.GamePlay, GameManager.CurrentGameState);
        // The turret and the robot are found under the names written in the sketch.
        Assert.IsType<TTurret>(ExecutionController.currentLevel.arrayObject["Пушка"]);
        Assert.IsType<THuman>(ExecutionController.currentLevel.arrayObject["Робот"]);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
