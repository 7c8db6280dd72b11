/*
 * Game-play model that ties buffer events to level loading and execution. Initial creates the
 * ExecutionController, the execution log and the level storage, then subscribes handlers on the
 * state buffer, the global buffer and the data channel's buffer. Level changes go through
 * SwitchLevel, which fixes the level in the controller, tells the view to show it and resets it.
 * Start, step, reset and command events are forwarded to the controller, and victory events decide
 * which task opens next.
 */
using GalbeVia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlay : MonoBehaviour, IModel
{
    public static GamePlay instance;

    private int _currentNodeID;

    private int _currentSubnodeID;

    public IBuffer buffer;

    private ExecutionController executionController;

    private int idNextLevel;

    private int indexCurrentLevel;

    public LogsExecution logsExecution;

    private StorageLevels storageLevels;

    public void Heave()
    {
    }

    /// <summary>
    /// executionController.Initial runs before logsExecution is assigned; this works because the
    /// controller reads the log through this model only when a run starts.
    /// </summary>
    public void Initial(ref IBuffer buffer)
    {
        GamePlay.instance = this;
        this.buffer = buffer;
        indexCurrentLevel = -1;
        executionController = ExecutionController.GetInstance();
        executionController.Initial(this);
        logsExecution = new LogsExecution(ref buffer);
        storageLevels = new StorageLevels(ref buffer);
        buffer.Subscribe(keyEvents.on_GamePlay_StartExecution, new MethodContainer(on_StartExecution));
        buffer.Subscribe(keyEvents.on_GamePlay_StartExecutionStepByStep, new MethodContainer(on_StartExecutionStepByStep));
        buffer.Subscribe(keyEvents.on_GamePlay_ResetLevel, new MethodContainer(on_ResetLevel));
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_GetTaskset_OK, new MethodContainer((object data) =>
		{
            // When a task set arrives, level loading runs as a coroutine on this component.
            base.StartCoroutine(InitialTaskSetLevels());
            return;
        }));
        buffer.Subscribe(keyEvents.on_VictoryGame, new MethodContainer(On_VictoryGame));
        buffer.Subscribe(keyEvents.on_NoConnection_VictoryGame, new MethodContainer(on_NoConnection_VictoryGame));
        buffer.Subscribe(keyEvents.on_Competition_Victory, new MethodContainer(on_Competition_Victory));
        buffer.Subscribe(keyEvents.on_GamePlay_SetCommand, new MethodContainer(on_SetCommand));
        buffer.Subscribe(keyEvents.on_GamePlay_SwitchSelectLevels, new MethodContainer(on_SwitchSelectLevels));
        GameManager.GlobalBuffer.Subscribe(keyEvents.on_GamePlay_SwitchMainMenu, new MethodContainer(on_SwitchMainMenu));
        buffer.Subscribe(keyEvents.on_GamePlay_AddLogsExecution, new MethodContainer(on_AddLineLogExecuiton));
        buffer.Subscribe(keyEvents.on_SwitchNextLevel, new MethodContainer(On_SwitchNextLevel));
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_ForceSwitchNextLevel, new MethodContainer(On_ForceSwitchNextLevel));
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_SwitchLevel, new MethodContainer(On_SwitchLevel));
    }

    public void Launch()
    {
        // Opens the task the user repository marks as current.
        int num = GameManager.UserDataRepository.CurrentTaskId;
		SwitchLevel(num);
    }

    public void SetActive(bool active)
    {
    }

    /// <summary>
    /// True when storage has no level after the current one, searching subnodes too.
    /// </summary>
    public static bool IsLastLevel()
    {
        int num;
        return !StorageLevels.TryGetNextLevelId(GamePlay.instance.indexCurrentLevel, out num, true);
    }

    /// <summary>
    /// value must be a LogsExecution.LineData; any other type makes the cast throw.
    /// </summary>
    public void on_AddLineLogExecuiton(object value = null)
    {
        LogsExecution.LineData item = (LogsExecution.LineData)value;
        logsExecution.AddLine(item);
    }

    /// <summary>
    /// Raising ResetLevel first stops and resets the running level through on_ResetLevel before the
    /// main menu is shown.
    /// </summary>
    private void on_SwitchMainMenu(object value)
    {
        buffer.Notify(keyEvents.on_GamePlay_ResetLevel, null);
        GameManager.ResetToMainMenu(null);
    }

    private void on_SwitchSelectLevels(object value)
    {
        buffer.Notify(keyEvents.on_GamePlay_ResetLevel, null);
        GameManager.SwitchState(gameState.SelectedLevels);
    }

    /// <summary>
    /// value is a list whose first item is the player name and second the command text.
    /// </summary>
    private void on_SetCommand(object value)
    {
        List<string> strs = value as List<string>;
        executionController.SetCommand(strs[0], strs[1]);
    }

    private void on_StartExecution(object value)
    {
        Dictionary<string, List<int>> strs = value as Dictionary<string, List<int>>;
        executionController.StartExecution(strs);
    }

    private void on_StartExecutionStepByStep(object value)
    {
        Dictionary<string, List<int>> strs = value as Dictionary<string, List<int>>;
        executionController.StartExecutionStepByStep(strs);
    }

    private void on_ResetLevel(object value)
    {
        executionController.Reset();
        buffer.Notify(keyEvents.on_GamePlay_View_ResetLevelView, null);
    }

    /// <summary>
    /// Shows the loading window, waits for storage to load the current competition's levels, then
    /// opens level selection and hides the window.
    /// </summary>
    private IEnumerator InitialTaskSetLevels()
    {
        UIGlobal.SetActiveLoadWindow(true, 1f, true);
        Competition currentCompetition = GameManager.UserDataRepository.GetCurrentCompetition();
        IEnumerator enumerator = storageLevels.SetLevels(currentCompetition);
        yield return base.StartCoroutine(enumerator);
        GameManager.SwitchState(gameState.SelectedLevels);
        UIGlobal.SetActiveLoadWindow(false, 1f, true);
    }

    /// <summary>
    /// int.MinValue and -1 both mean there is no next level, so nothing switches.
    /// </summary>
    private void On_SwitchNextLevel(object value)
    {
        UpdateNextLevelID(true);
        int num = idNextLevel;
        if (num != -2147483648 && idNextLevel != -1)
        {
            SwitchLevel(num);
        }
    }

    /// <summary>
    /// A passed value replaces the computed id, but the guard still tests the computed idNextLevel,
    /// so a given id opens only when a next level also exists; subnodes are not searched.
    /// </summary>
    private void On_ForceSwitchNextLevel(object value)
    {
        UpdateNextLevelID(false);
        int num = idNextLevel;
        if (value != null)
        {
            num = (int)value;
        }
        if (num != -2147483648 && idNextLevel != -1)
        {
            SwitchLevel(num);
        }
    }

    private void On_SwitchLevel(object value)
    {
        // Accepts any value whose text is an integer, such as 12 or "12"; int.Parse throws
        // otherwise.
        int num = int.Parse(value.ToString());
        SwitchLevel(num);
    }

    private void UpdateNextLevelID(bool allowSearchInSubnodes = true)
    {
        idNextLevel = executionController.NextLevel(allowSearchInSubnodes);
    }

    /// <summary>
    /// Order matters: FixLevel sets ExecutionController.currentLevel, which the ShowLevel
    /// notification sends, and views are unsubscribed before the new level is shown. The server
    /// hears of the chosen task only online, outside Recovered mode, and while connected.
    /// </summary>
    private void SwitchLevel(int id)
    {
        indexCurrentLevel = id;
        GameManager.UserDataRepository.SetCurrentTask(id);
        if (GameManager.DataChannel.CurrentTypeGameMode != TypeGameMode.Offline && GameManager.DataChannel.CurrentTypeGameMode != TypeGameMode.Recovered && NetworkManager.GetInstance().IsConnected())
        {
            NetworkManager.GetInstance().ChoosedTask(indexCurrentLevel);
        }
        buffer.Notify(keyEvents.on_UnsubscribeAllView, null);
        executionController.FixLevel(indexCurrentLevel);
        buffer.Notify(keyEvents.on_GamePlay_View_ShowLevel, ExecutionController.currentLevel);
        buffer.Notify(keyEvents.on_GamePlay_View_ResetInterface, null);
        executionController.Reset();
    }

    /// <summary>
    /// Takes the next task id the controller stored at the win; -1 means none, otherwise that task
    /// is activated before the competition-wide victory check.
    /// </summary>
    private void On_VictoryGame(object value)
    {
        idNextLevel = executionController.nextTaskId;
        buffer.Notify(keyEvents.on_View_VictoryGame, ExecutionController.currentLevel.getVictoryExitPoint);
        if (idNextLevel != -1)
        {
            GameManager.UserDataRepository.GetCurrentCompetition().SetActiveTask(idNextLevel, true);
        }
        if (GameManager.UserDataRepository.CheckCurrentCompetitionVictory())
        {
            buffer.Notify(keyEvents.on_Competition_Victory, null);
        }
    }

    /// <summary>
    /// True when the competition's solved count equals its task count.
    /// </summary>
    private bool CheckCompetitionVictory()
    {
        Competition currentCompetition = GameManager.UserDataRepository.GetCurrentCompetition();
        return currentCompetition.GetTaskCount() == currentCompetition.GetSolvedCount();
    }

    private void on_NoConnection_VictoryGame(object value)
    {
        buffer.Notify(keyEvents.on_NoConnection_View_VictoryGame, null);
    }

    private void on_Competition_Victory(object value)
    {
        // Competition victory is shown only in championship mode.
        if (UserData.GetInstance().IsChampionship)
        {
            buffer.Notify(keyEvents.on_View_Championship_Victory, null);
        }
    }
}
