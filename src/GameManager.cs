/*
 * Drives startup and screen switching. Awake starts a coroutine that loads configs, language and
 * helpers, then builds the UI controller and global managers, then registers each screen state,
 * advancing a loading bar with short waits between steps. EndInitial subscribes handlers on the
 * data channel's buffer and opens the main menu. After that, SwitchState clears the current state
 * and shows the next one. The order matters: each state's Initial needs UIbuilder, and SwitchState
 * needs gameStates filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.FileManager;
using DefaultNamespace.Source;
using NLog;
using GalbeVia;
using GalbeVia.Net.Model;
using UnityEngine;
using Logger = NLog.Logger;
using Object = UnityEngine.Object;

public class GameManager : MonoBehaviour
{
    private static readonly Logger _log = LoggerFactory.GetLogger(typeof(GameManager).Name);
    public static AudioSource audioSource;
    public static UIBuilder UIbuilder;

    private static UIGlobal UIglobal;
    private static LogManager log;
    /// <summary>
    /// Filled once by InitialGameStates, and SwitchState reads it, so switching must wait until
    /// that coroutine has run.
    /// </summary>
    private static Dictionary<gameState, AGameState> gameStates;
    public static gameState currentGameState = gameState.None;
    private static IBuffer gloabalBuffer;
    public static EditorAPI editorAPI;
    public static GameObject slidesParent;
    public static NetworkManager NetworkManager { get; private set; }
    public static FileManager FileManager { get; private set; }
    public static ResourceFileManager FileResourceManager { get; private set; }
    public static RecoveredSessionManager RecoveredSessionManager { get; private set; }

    public static gameState CurrentGameState
    {
        get { return currentGameState; }
    }

    /// <summary>
    /// Reads DataChannel.Buffer on each access, so it only works after InitialManagers has created
    /// DataChannel.
    /// </summary>
    public static IBuffer GlobalBuffer
    {
        get { return DataChannel.Buffer; }
    }

    public static DataChannel DataChannel { get; private set; }
    public static UserData UserDataRepository { get; private set; }

    public static string loadLevelStartName = string.Empty;

    /// <summary>
    /// Divides the stored integer setting by 99, so a setting of 99 gives 1.0 and 50 gives about
    /// 0.505.
    /// </summary>
    public static float volumeSFX
    {
        get { return (float)Configs.GetParametr<int>("soundVolumeSFX") / 99; }
    }

    public static float volumeMusic
    {
        get { return (float)Configs.GetParametr<int>("soundVolumeMusic") / 99; }
    }

    private void Awake()
    {
        // Runs setup as a coroutine so the loading screen can update between steps.
        StartCoroutine(InitialGameManager());
    }

    private void EndInitial()
    {
        DataChannel.Buffer.Subscribe(keyEvents.on_RefreshConfigs, new MethodContainer(RefreshConfigState));
        GlobalBuffer.Subscribe(keyEvents.on_OpenURLDonwload, new MethodContainer(OpenUlRDonwload));
        // Resetting to None keeps SwitchState(MainMenu) from returning early. None has no entry in
        // gameStates, so nothing gets cleared.
        currentGameState = gameState.None;
        SwitchState(gameState.MainMenu);
        FirstSceneLoad.Close();

        // This is GlobalBuffer, which returns DataChannel.Buffer, not the Buffer created in
        // InitialGameManager.
        GlobalBuffer.Subscribe(keyEvents.on_ResetToMainMenu, new MethodContainer(ResetToMainMenu));
    }

    public void LoadConstructLevel()
    {
    }

    public static void SwitchState(gameState nextGameState)
    {
        // Switching to the current state does nothing, so Clear and Show are not repeated.
        if (nextGameState == currentGameState)
        {
            return;
        }

        AGameState aGameState;

        // TryGetValue allows a current state with no entry, such as None at startup. The next
        // state must have an entry, or the indexer throws KeyNotFoundException.
        if (gameStates.TryGetValue(currentGameState, out aGameState))
        {
            aGameState.Clear();
        }

        gameStates[nextGameState].Show();
        // Recorded only after Show returns, so if Show throws, the previous state stays current.
        currentGameState = nextGameState;
    }

    /// <summary>
    /// The object parameter matches the MethodContainer signature it is subscribed with in
    /// EndInitial.
    /// </summary>
    public static void ResetToMainMenu(object value = null)
    {
        SwitchState(gameState.MainMenu);
        UIbuilder.StopAllCoroutines();
        GamePlay.instance.StopAllCoroutines();
        UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
        DataChannel.source.LogoutAndCloseConnection();
    }

    public void onNextState()
    {
        // Moves to the enum value one higher unless that equals the count of values; with five
        // values 0 to 4, from 4 the index becomes 5 and nothing happens.
        int n = Enum.GetValues(typeof(gameState)).Length;
        int index = (int)currentGameState + 1;
        if (index != n)
        {
            gameState nextState = (gameState)index;
            SwitchState(nextState);
        }
    }

    public void onPrevState()
    {
        int index = (int)currentGameState;
        int indexNextState = index - 1;
        // From value 3 this goes to 2, but from value 1 the target would be 0, so nothing happens.
        if (indexNextState != 0)
        {
            gameState nextState = (gameState)indexNextState;
            SwitchState(nextState);
        }
    }

    public static void SetActiveSettingsWindow(bool active)
    {
        UIglobal.SetActiveSettingsWindow(active);
    }

    public static void RefreshConfigState(object value = null)
    {
    }

    public static void OpenUlRDonwload(object value = null)
    {
        // Handler for on_OpenURLDonwload, subscribed in EndInitial.
        Application.OpenURL(Configs.urlDownload);
        Application.Quit();
    }

    public IEnumerator InitialGameManager()
    {
        // Everything before the first yield runs synchronously in the same frame as Awake.
        Configs.LoadsConfigs();
        DataChannel.LoadIpConfig();
        Language.InitializeDefaultLanguage();
        LocalDataProbeController.Initial();
        gloabalBuffer = new Buffer();
        CompressorString.Initial();
        FirstSceneLoad.SetStepLoad(0.15f, "Инициализация визуального контроллера");
        // Each wait gives the loading screen 0.25 seconds to show the step just set.
        yield return new WaitForSeconds(0.25f);
        // UIbuilder must be found before InitialGameStates, because each state's Initial and the
        // global UI elements receive it by reference.
        InitialUIController();
        FirstSceneLoad.SetStepLoad(0.25f, "Создание глобальных контроллеров");
        yield return new WaitForSeconds(0.25f);
        InitialManagers();
        FirstSceneLoad.SetStepLoad(0.40f, "Создание главного меню");
        yield return new WaitForSeconds(0.25f);
        // Runs as a separate coroutine; this one does not wait for it and ends here.
        StartCoroutine(InitialGameStates());
    }

    static void InitialUIGlobalsElements()
    {
        // Looks the object up by its exact name, so renaming the scene object breaks this lookup.
        UIglobal = GameObject.Find("UIGlobal").GetComponent<UIGlobal>();
        UIglobal.Initial(ref UIbuilder);
    }

    static void InitialUIController()
    {
        UIbuilder = GameObject.Find("UIbuilder").GetComponent<UIBuilder>();
        UIbuilder.Initial();
    }

    static void InitialManagers()
    {
        // Creating DataChannel here is what makes GlobalBuffer and the subscriptions in EndInitial
        // usable.
        DataChannel = new DataChannel();
        NetworkManager = GameObject.Find("Network").GetComponent<NetworkManager>();
        NetworkManager.AwakeInitial();
        FileManager = new FileManager();
        FileResourceManager = new ResourceFileManager();
        RecoveredSessionManager = new RecoveredSessionManager();
        log = new LogManager();
        UserDataRepository = new UserData();
    }

    IEnumerator InitialGameStates()
    {
        // Created fresh here, and AddGameState rejects a duplicate key, so each state is added
        // once.
        gameStates = new Dictionary<gameState, AGameState>();

        AddGameState(gameState.MainMenu, new MainMenuState());
        FirstSceneLoad.SetStepLoad(0.5f, "Создание окна списка соревнований");
        yield return new WaitForSeconds(0.25f);
        AddGameState(gameState.SelectedCompetition, new SelectedCompetitionsState());
        FirstSceneLoad.SetStepLoad(0.6f, "Создание окна списка заданий");
        yield return new WaitForSeconds(0.25f);
        AddGameState(gameState.SelectedLevels, new SelectionLevelState());
        FirstSceneLoad.SetStepLoad(0.7f, "Создание игрового окна");
        yield return new WaitForSeconds(0.25f);
        AddGameState(gameState.GamePlay, new GamePlayState());
        FirstSceneLoad.SetStepLoad(0.75f, "Создание окна настроек");
        yield return new WaitForSeconds(0.25f);

        // Global UI elements are built after all the states exist. Moving slidesParent to the last
        // sibling makes it draw above the earlier children of its parent.
        InitialUIGlobalsElements();
        slidesParent.transform.SetAsLastSibling();
        FirstSceneLoad.SetStepLoad(0.90f, "Открытие главного меню");
        yield return new WaitForSeconds(0.25f);
        // Runs last, once every state exists, because it switches to MainMenu.
        EndInitial();
    }

    /// <summary>
    /// Reuses an existing LogWindow by bringing it to the front. Otherwise it instantiates the
    /// prefab under the UI canvas and names it so the next Find locates it.
    /// </summary>
    static void LoadLogWindow()
    {
        GameObject logWindow = GameObject.Find("LogWindow");

        if (logWindow != null)
        {
            logWindow.transform.SetAsLastSibling();
            return;
        }

        logWindow = Instantiate(Resources.Load<GameObject>("Prefab/LogWindow"));
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        logWindow.transform.SetParent(UIbuilder.canvas.transform, false);
        logWindow.name = "LogWindow";
        logWindow.SetActive(true);
    }

    static void AddGameState(gameState key, AGameState value)
    {
        AGameState state;

        // Initial runs before the state is stored, so a state whose Initial throws is never added.
        if (!gameStates.TryGetValue(key, out state))
        {
            value.Initial(ref UIbuilder);
            gameStates.Add(key, value);
        }
        else
        {
            // Adding a key twice throws instead of replacing the first state.
            throw new Exception($"Сцена {key} уже добавлена.");
        }
    }
}
