/*
 * Runs a fixed level turn by turn as a Unity component. FixLevel loads a level by id, and
 * InitialStartExecution resets it if needed and loads each controlled player's on/off schedule
 * into a DocStaion. Step then advances one quant at a time, either from a repeating Unity invoke
 * or once per step-by-step request. Each Step toggles scheduled players, lets active players and
 * then other active objects act, checks the victory conditions, and reports a win, ends the run as
 * a loss, or refreshes sensors for the next step. View and server effects go out as buffer
 * notifications or DataChannel calls.
 */
using GalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExecutionController : MonoBehaviour
{
	/// <summary>
	/// Seconds between repeated Step calls in normal runs; Initial sets it to 2.
	/// </summary>
	public static float stepTime;
	/// <summary>
	/// True from InitialStartExecution until StopExecution; a pause keeps it true, which lets
	/// step-by-step mode keep going without reinitializing.
	/// </summary>
	public static bool IsBeginExecution;
	/// <summary>
	/// When set, runs repeat Step every 0.001 s instead of every stepTime.
	/// </summary>
	public static bool isFastStart;
	/// <summary>
	/// Overwritten by every GetInstance call; the static members below read through it.
	/// </summary>
	public static ExecutionController instance;

	/// <summary>
	/// Same object as level after FixLevel; GamePlay passes it to the view.
	/// </summary>
	public static TLevel currentLevel;

	public IBuffer buffer;

	private int currentQuant;

	private int currentSpentEnergy;

	private GalbeVia.DocStaion docStation;

	public OptionsLevel.PropertyExitPoint exitPoint;

	private int indexCurrentLevel;

	/// <summary>
	/// True right after FixLevel or Reset; InitialStartExecution skips its Reset while this holds,
	/// so a freshly fixed level is not reset twice.
	/// </summary>
	private bool isInitialStateLevel;

	/// <summary>
	/// Ids of levels marked open; replaced by an empty list whenever a task set arrives.
	/// </summary>
	public List<int> isOpenLevel;

	private TLevel level;

	private GamePlay mainModel;

	private List<ResultGameData> results;

	/// <summary>
	/// Solution string kept from a finished vsosh run until the player confirms sending it in
	/// On_Vsosh_Send_OK.
	/// </summary>
	private string solve_Vsosh;

	/// <summary>
	/// Next task id sent with an online win, where -1 means none; GamePlay reads it on victory.
	/// </summary>
	public int nextTaskId;

	/// <summary>
	/// Reads through mainModel, so it works only after Initial has run.
	/// </summary>
	private LogsExecution logsExecution
	{
		get
		{
			return mainModel.logsExecution;
		}
	}

	/// <summary>
	/// The setter adds the current level id at most once; assigning false changes nothing.
	/// </summary>
	public static bool IsOpenCurrentLevel
	{
		get
		{
			return ExecutionController.instance.isOpenLevel.Contains(ExecutionController.instance.indexCurrentLevel);
		}
		set
		{
			if (value && !ExecutionController.instance.isOpenLevel.Contains(ExecutionController.instance.indexCurrentLevel))
			{
				ExecutionController.instance.isOpenLevel.Add(ExecutionController.instance.indexCurrentLevel);
			}
		}
	}

	/// <summary>
	/// Builds a fresh GameObject under the scene object named MainGame on each call, so two calls
	/// leave two controllers with only the last one in instance.
	/// </summary>
	public static ExecutionController GetInstance()
	{
		GameObject gameObject = new GameObject();
		gameObject.name = "ExecutionController";
		gameObject.transform.SetParent(GameObject.Find("MainGame").transform);
		ExecutionController executionController = gameObject.AddComponent<ExecutionController>();
		ExecutionController.instance = executionController;
		executionController.isOpenLevel = new List<int>();
		return executionController;
	}

	/// <summary>
	/// Must run before any execution: it takes the model's buffer, subscribes the energy, pause and
	/// continue handlers, then sets the default 2 s step and clears both run flags.
	/// </summary>
	public void Initial(GamePlay mainModel)
	{
		this.mainModel = mainModel;
		buffer = mainModel.buffer;
		buffer.Subscribe(keyEvents.on_GamePlay_UpdateSpentEnergy, new MethodContainer(UpdateSpentEnergy));
		buffer.Subscribe(keyEvents.on_GamePlay_PauseExecution, new MethodContainer(PauseBreakPoint));
		buffer.Subscribe(keyEvents.on_GamePlay_ContinueExecution, new MethodContainer(ContinueExecution));
		GameManager.GlobalBuffer.Subscribe(keyEvents.on_Vsosh_Send_OK, new MethodContainer(On_Vsosh_Send_OK));
		GameManager.GlobalBuffer.Subscribe(keyEvents.on_GetTaskset_OK, new MethodContainer((object data) => { isOpenLevel = new List<int>(); }));
		docStation = new GalbeVia.DocStaion();
		ExecutionController.stepTime = 2f;
		ExecutionController.IsBeginExecution = false;
		ExecutionController.isFastStart = false;
	}

	public void FixLevel(int id)
	{
		level = StorageLevels.GetLevel(id);
		currentLevel = level;
		isInitialStateLevel = true;
		indexCurrentLevel = id;
	}

	/// <summary>
	/// The returned id is read after UpdateIDNextLevel refreshes it and before UpdateDataNextLevel
	/// runs.
	/// </summary>
	public int NextLevel(bool allowSearchInSubnodes = true)
	{
		int idNextLevel = int.MinValue;
		level.UpdateIDNextLevel(allowSearchInSubnodes);
		idNextLevel = level.GetIdNextLevel;
		level.UpdateDataNextLevel();
		return idNextLevel;
	}

	/// <summary>
	/// One quant of the simulation. flag ends true only when the run should stop as a loss: any
	/// active player whose Do returns false makes it false, and when no controlled player is active
	/// it is true exactly when no scheduled toggles remain. The win check comes first and takes
	/// precedence over flag.
	/// </summary>
	private void Step()
	{
		bool flag = true;
		TPlayer tPlayer = null;
		// The quant is incremented before Pop, so the first Step runs as quant 1 and schedule
		// entries of 0 never fire.
		UpdateQuant();
		docStation.Pop(currentQuant, ref level.arrayObject);
		foreach (KeyValuePair<string, GalbeVia.TGameObject> keyValuePair in level.arrayObject)
		{
			if (keyValuePair.Value as TPlayer != null)
			{
				tPlayer = keyValuePair.Value as TPlayer;
				if (tPlayer.active)
				{
					// A true return deactivates a controlled player, so it sits out later steps
					// until a schedule toggle turns it back on.
					if (!tPlayer.Do(ref level.map, ref level.arrayObject, ref buffer, currentQuant))
					{
						flag = false;
					}
					else if (tPlayer.isControl)
					{
						tPlayer.active = false;
					}
				}
			}
		}
		foreach (KeyValuePair<string, GalbeVia.TGameObject> keyValuePair1 in level.arrayObject)
		{
			// Skips controlled players and every TPlayer, so non-player objects act only after all
			// players have moved this quant.
			if (level.controlsPlayers.IndexOf(keyValuePair1.Key) != -1)
			{
				continue;
			}
			GalbeVia.TGameObject value = level.arrayObject[keyValuePair1.Key];
			if (!value.active || value as TPlayer != null)
			{
				continue;
			}
			value.Do(ref level.map, ref level.arrayObject, ref buffer, currentQuant);
		}
		int num = 0;
		foreach (string str in level.controlsPlayers)
		{
			tPlayer = level.arrayObject[str] as TPlayer;
			if (!tPlayer.active || !tPlayer.isControl)
			{
				continue;
			}
			num++;
		}
		// With no controlled player active, pending schedule entries keep the run going, e.g. a
		// player due to be toggled on at quant 9 while the quant is 5.
		if (num == 0)
		{
			if (docStation.Empty())
			{
				flag = true;
			}
			else
			{
				flag = false;
			}
		}
		// IsWinLevel also rebuilds results, which the scoring and refresh notifications below
		// read; with no victory conditions it returns true, since 0 of 0 count as won.
		if (IsWinLevel())
		{
			bool flag1 = true;
			foreach (string str1 in level.controlsPlayers)
			{
				tPlayer = level.arrayObject[str1] as TPlayer;
				if (tPlayer.active)
				{
					tPlayer.NotifyCompleted();
				}
				if (!flag1 || tPlayer.GetChangeRequiredCells() >= 0)
				{
					continue;
				}
				flag1 = false;
			}

			// Offline, the success degree is stored locally and on_VictoryGame raised; otherwise
			// the solution goes to the server with the next task id, and scenario competitions
			// also send their level data string.
			string str3 = CreateResultSolveSTR();
			string empty = string.Empty;
			buffer.Notify(keyEvents.on_RefreshResultGame, results);
			if (GameManager.DataChannel.CurrentTypeGameMode == TypeGameMode.Offline)
			{
				GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(level.id).SetDegreeOfSuccess(GetSolvePercentWIN(results));
				buffer.Notify(keyEvents.on_VictoryGame, null);
			}
			else
			{
				nextTaskId = -1;
				nextTaskId = NextLevel(true);
				Competition currentCompetition = GameManager.UserDataRepository.GetCurrentCompetition();
				if (currentCompetition.GetTypeCompetition == "scenario")
				{
					empty = currentCompetition.GetDataLevel();
				}
				// For nodeTask competitions the competition's own next task replaces the NextLevel
				// result, and an id that is not a subnode becomes -1.
				if (currentCompetition.GetTypeCompetition == "nodeTask")
				{
					nextTaskId = currentCompetition.GetNextTaskId(level.id, true);
					if (!currentCompetition.IsSubnode(nextTaskId))
					{
						nextTaskId = -1;
					}
				}

				GameManager.DataChannel.SendSolveForTask(level.id, str3, currentQuant, currentSpentEnergy, GetSolvePercentWIN(results), string.Empty, nextTaskId, empty);
			}
			StopExecution();
			buffer.Notify(keyEvents.on_StepComplete, null);
			buffer.Notify(keyEvents.on_RefreshResultGame, results);
			return;
		}
		if (flag)
		{
			// The run ended without a win: the success degree is stored and the attempt is sent in
			// every competition type.
			string str2 = CreateResultSolveSTR();
			GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(level.id).SetDegreeOfSuccess(GetSolvePercentWIN(results));
			if (GameManager.UserDataRepository.GetCurrentCompetition().GetTypeCompetition == "vsosh")
			{
				// Score is the mean percentWIN times 100, truncated: results of 0.5 and 0.8
				// average 0.65, giving 65. A zero score skips the prompt; otherwise the solution
				// is kept so On_Vsosh_Send_OK can send it once confirmed.
				int num1 = (int)(GetSolvePercentWIN(results) * 100);
				if (num1 != 0)
				{
					UIShowMessage.ShowQuestionMessage("<color=yellow>ВНИМАНИЕ</color>", string.Format("Результат {0}/100 баллов.\n\rЗафиксировать попытку на сервере?", (int)(GetSolvePercentWIN(results) * 100)), keyEvents.on_Vsosh_Send_OK, keyEvents.none);
					solve_Vsosh = str2;
				}
			}
			GameManager.DataChannel.SendAttemptTask(level.id, str2, currentQuant, currentSpentEnergy, GetSolvePercentWIN(results));
			buffer.Notify(keyEvents.on_RefreshResultGame, results);
			buffer.Notify(keyEvents.on_GameOver, null);
			// tPlayer is the last object assigned above, which is the last entry of
			// controlsPlayers when that list is not empty.
			if (tPlayer != null && tPlayer.Memory.CurState.GetCountUnusedСells() == 0 && level.IsPrevOverrunMemoryOnLevels)
			{
				buffer.Notify(keyEvents.on_GameOverLackOfMemory, null);
			}
			StopExecution();
			buffer.Notify(keyEvents.on_StepComplete, null);
			buffer.Notify(keyEvents.on_RefreshResultGame, results);
			return;
		}
		// The run continues: sensors are refreshed so players read the state left by this quant on
		// the next Step.
		UpdateSensors();
		buffer.Notify(keyEvents.on_StepComplete, null);
		buffer.Notify(keyEvents.on_RefreshResultGame, results);
	}

	/// <summary>
	/// Arithmetic mean of percentWIN; with an empty list the division is 0/0 and gives NaN.
	/// </summary>
	private double GetSolvePercentWIN(List<ResultGameData> resultData)
	{
		List<ResultGameData> resultGameData = resultData;
		double num = 0;
		for (int i = 0; i < resultGameData.Count; i++)
		{
			ResultGameData resultGameDatum = resultGameData[i];
			num += resultGameDatum.percentWIN;
		}
		num /= resultGameData.Count;
		return num;
	}

	public void UpdateSensors()
	{
		foreach (KeyValuePair<string, GalbeVia.TGameObject> keyValuePair in level.arrayObject)
		{
			if (!(keyValuePair.Value is TPlayer))
			{
				continue;
			}
			(keyValuePair.Value as TPlayer).UpdateSenors(ref level.map, ref level.arrayObject);
		}
	}

	/// <summary>
	/// Initializes, then repeats Step starting now, at stepTime or 0.001 s, until StopExecution or
	/// a pause cancels it.
	/// </summary>
	public void StartExecution(Dictionary<string, List<int>> valuesDocStantion)
	{
		InitialStartExecution(valuesDocStantion);
		if (!ExecutionController.isFastStart)
		{
			base.InvokeRepeating("Step", 0f, ExecutionController.stepTime);
		}
		else
		{
			base.InvokeRepeating("Step", 0f, 0.001f);
		}
	}

	/// <summary>
	/// The first call, or the first after a stop, initializes; later calls only advance one quant
	/// while IsBeginExecution stays true.
	/// </summary>
	public void StartExecutionStepByStep(Dictionary<string, List<int>> valuesDocStantion)
	{
		if (!ExecutionController.IsBeginExecution)
		{
			InitialStartExecution(valuesDocStantion);
		}
		Step();
	}

	public void InitialStartExecution(Dictionary<string, List<int>> valuesDocStantion)
	{
		if (level == null)
		{
			throw new Exception("ExecutionController: Уровень не зафиксирован.");
		}
		logsExecution.Clear();
		if (!isInitialStateLevel)
		{
			Reset();
		}
		ExecutionController.IsBeginExecution = true;
		buffer.Notify(keyEvents.on_StartExecution, null);
		isInitialStateLevel = false;
		// Only the quant is zeroed here; spent energy is zeroed by Reset through
		// RefreshStatistics.
		currentQuant = 0;
		docStation.Clear();
		// Every controlled player must have a key in valuesDocStantion or the indexer throws. The
		// lists are stored as given, and Pop removes entries from them as quants pass.
		foreach (string controlsPlayer in level.controlsPlayers)
		{
			TPlayer item = level.arrayObject[controlsPlayer] as TPlayer;
			if (!item.isControl)
			{
				continue;
			}
			docStation.AddPlayer(controlsPlayer, valuesDocStantion[controlsPlayer]);
		}
		UpdateSensors();
	}

	public void StopExecution()
	{
		buffer.Notify(keyEvents.on_GamePlay_StopExecution, null);
		base.CancelInvoke("Step");
		ExecutionController.IsBeginExecution = false;
	}

	/// <summary>
	/// Builds results afresh on each call, one entry per victory condition in list order.
	/// </summary>
	private bool IsWinLevel()
	{
		if (level == null)
		{
			throw new Exception("ExecutionController: Зафиксированный уровень не инициализирован.");
		}
		if (level.victoryConditions == null)
		{
			throw new Exception("ExecutionController: Условия победы у зафиксированного уровеня не инициализировано.");
		}
		int num = 0;
		int num1 = level.victoryConditions.Count;
		results = new List<ResultGameData>();
		foreach (IVictoryCondition victoryCondition in level.victoryConditions)
		{
			ResultGameData result = victoryCondition.GetResult();
			if (result.IsWin)
			{
				num++;
			}
			results.Add(result);
		}
		return num == num1;
	}

	/// <summary>
	/// Joins one entry per controlled player as name&gt;commands, separated by ';'. Players that
	/// are not controlled still add a separator: for [A, B] with only A controlled the result is
	/// 'A&gt;cmds;'.
	/// </summary>
	private string CreateResultSolveSTR()
	{
		string str = string.Empty;
		bool flag = false;
		foreach (string controlsPlayer in level.controlsPlayers)
		{
			TPlayer item = level.arrayObject[controlsPlayer] as TPlayer;
			if (flag)
			{
				str = string.Concat(str, ";");
			}
			flag = true;
			if (!item.isControl)
			{
				continue;
			}
			str = string.Concat(new string[] { str, controlsPlayer, ">", item.TransPlayer.ShowCommand() });
		}
		return str;
	}

	public void RefreshStatistics()
	{
		ResetQuantAndSpentEnergy();
		UpdateSensors();
	}

	/// <summary>
	/// Needs a fixed level. Stops the run, restores every object from the level, zeroes quant and
	/// energy, and marks the level initial so the next start does not reset again.
	/// </summary>
	public void Reset()
	{
		StopExecution();
		foreach (KeyValuePair<string, GalbeVia.TGameObject> keyValuePair in level.arrayObject)
		{
			keyValuePair.Value.ResetObject(level);
		}
		RefreshStatistics();
		isInitialStateLevel = true;
	}

	private void ResetQuantAndSpentEnergy()
	{
		currentQuant = 0;
		currentSpentEnergy = 0;
		buffer.Notify(keyEvents.on_GamePlay_View_UpdateQuant, currentQuant);
		buffer.Notify(keyEvents.on_GamePlay_View_UpdateSpentEnergy, currentSpentEnergy);
	}

	public void UpdateQuant()
	{
		currentQuant++;
		buffer.Notify(keyEvents.on_GamePlay_View_UpdateQuant, currentQuant);
	}

	/// <summary>
	/// value must be a boxed int; the total grows with each notification until
	/// ResetQuantAndSpentEnergy.
	/// </summary>
	public void UpdateSpentEnergy(object value)
	{
		currentSpentEnergy += (int)value;
		buffer.Notify(keyEvents.on_GamePlay_View_UpdateSpentEnergy, currentSpentEnergy);
	}

	/// <summary>
	/// Only cancels the repeat; IsBeginExecution and the quant are kept, so ContinueExecution
	/// resumes where it stopped.
	/// </summary>
	public void PauseBreakPoint(object value)
	{
		base.CancelInvoke("Step");
	}

	public void ContinueExecution(object value)
	{
		if (!ExecutionController.isFastStart)
		{
			base.InvokeRepeating("Step", 0f, ExecutionController.stepTime);
		}
		else
		{
			base.InvokeRepeating("Step", 0f, 0.001f);
		}
	}

	/// <summary>
	/// name must key a TPlayer in the level; the command text is handed to its TransPlayer.
	/// </summary>
	public void SetCommand(string name, string command)
	{
		(level.arrayObject[name] as TPlayer).TransPlayer.Initial(command);
	}

	/// <summary>
	/// Sends the solution kept at the vsosh prompt with the quant, energy and results of the last
	/// Step, and no next task.
	/// </summary>
	private void On_Vsosh_Send_OK(object value)
	{
		GameManager.DataChannel.SendSolveForTask(level.id, solve_Vsosh, currentQuant, currentSpentEnergy, GetSolvePercentWIN(results), string.Empty, -1, string.Empty);
		print("Данные успешно отправлены");
	}
}
