/*
 * Keeps the session's user state in one shared object: competitions by id, the chosen competition
 * and task ids, the account and the token. GetCurrentTask and CheckCurrentCompetitionVictory
 * depend on SetCurrentCompetition having chosen an id that exists in competitions. The static
 * storage methods keep a dictionary of pending solutions, keyed by the base64 form of a byte
 * array. That whole dictionary is read from SPlayerPrefs and written back on every add or remove.
 */
using System;
using System.Collections.Generic;
using GalbeVia.Net.Data;

/// <summary>
/// Данные пользователя: учётная запись, соревнования, текущие соревнование и задание. Объект
/// один: GameManager создаёт его через new, остальные берут через GetInstance. Решения, ещё не
/// подтверждённые сервером, хранятся в SPlayerPrefs под KeyPlayerPrefabs.accountLocalCash.
/// </summary>
public class UserData
{
    /// <summary>
    /// Each constructor call replaces this field, so GetInstance returns the object created most
    /// recently and creates one only when none exists.
    /// </summary>
    private static UserData instance;

    public Dictionary<int, Competition> competitions = new Dictionary<int, Competition>();
    public AccountState account;
    public bool IsChampionship { get; set; }
    public string currentToken;
    public string Promocode { get; set; }
    public int CurrentTaskId { get; private set; }

    /// <summary>
    /// Stays -1 until SetCurrentCompetition runs. Until then, GetCurrentCompetition throws
    /// KeyNotFoundException unless some competition has id -1.
    /// </summary>
    private int currentCompetitionId = -1;

    public UserData()
    {
        instance = this;
    }

    public static UserData GetInstance()
    {
        if (instance == null)
            instance = new UserData();
        return instance;
    }

    public void SetAccount(string login, string password)
    {
        account = new AccountState(login, password);
    }

    public void SetCompetetion(List<Competition> list)
    {
        // A new dictionary replaces the old one, and a later competition with a repeated id
        // overwrites the earlier one. currentCompetitionId is kept, even if that id is no longer
        // present.
        competitions = new Dictionary<int, Competition>();
        foreach (Competition competition in list)
            competitions[competition.GetId()] = competition;
    }

    public void SetCurrentCompetition(int id)
    {
        currentCompetitionId = id;
    }

    /// <summary>
    /// Бросает исключение, если соревнование не выбрано.
    /// </summary>
    public Competition GetCurrentCompetition()
    {
        return competitions[currentCompetitionId];
    }

    public void SetCurrentTask(int id)
    {
        CurrentTaskId = id;
    }

    public void SetCurrentTask(Task task)
    {
        CurrentTaskId = task.GetId();
    }

    public Task GetCurrentTask()
    {
        // CurrentTaskId is 0 until a SetCurrentTask overload runs.
        return GetCurrentCompetition().GetTaskById(CurrentTaskId);
    }

    public void SetActiveToTask(int competitionId, int taskId, bool active)
    {
        Competition competition;
        // Ids of unknown competitions are ignored silently.
        if (competitions.TryGetValue(competitionId, out competition))
            competition.SetActiveTask(taskId, active);
    }

    /// <summary>
    /// Все задания текущего соревнования (и подзадания) решены.
    /// </summary>
    public bool CheckCurrentCompetitionVictory()
    {
        Competition competition = GetCurrentCompetition();
        // The first unsolved task in the main list or in any subnode list returns false at once. A
        // competition with no tasks at all counts as won.
        foreach (Task task in competition.GetTasks().Values)
            if (!task.GetSolved())
                return false;
        if (competition.HaveSubnodes())
            foreach (var taskSet in competition.GetSubnodes().Values)
                foreach (Task task in taskSet.GetTaskList())
                    if (!task.GetSolved())
                        return false;
        return true;
    }

    public static Dictionary<string, DefferedSolve> ReadDefferedSolvesFromStorage()
    {
        string json = SPlayerPrefs.GetString(KeyPlayerPrefabs.accountLocalCash, string.Empty);
        // A missing key returns the empty default, which gives an empty dictionary.
        if (json == string.Empty)
            return new Dictionary<string, DefferedSolve>();
        return SerializationAPI.Deserialize<Dictionary<string, DefferedSolve>>(json);
    }

    public static void AddSolveToStorage(byte[] control, DefferedSolve solve)
    {
        var solves = ReadDefferedSolvesFromStorage();
        // The indexer overwrites an earlier solution with the same control bytes. For example,
        // bytes {1,2,3} are stored under the key "AQID".
        solves[Convert.ToBase64String(control)] = solve;
        WriteDefferedSolves(solves);
    }

    public static void RemoveSolveFromStorage(byte[] control)
    {
        var solves = ReadDefferedSolvesFromStorage();
        // Storage is rewritten only when an entry was actually removed.
        if (solves.Remove(Convert.ToBase64String(control)))
            WriteDefferedSolves(solves);
    }

    private static void WriteDefferedSolves(Dictionary<string, DefferedSolve> solves)
    {
        SPlayerPrefs.SetString(KeyPlayerPrefabs.accountLocalCash, SerializationAPI.Serialize(solves));
        // Save writes the preferences to disk right away rather than when the application quits.
        SPlayerPrefs.Save();
    }

    /// <summary>
    /// Логин и пароль, с которыми DataChannel авторизуется после подключения.
    /// </summary>
    public class DataAuthorization
    {
        public string Login { get; private set; }
        public string Password { get; private set; }

        public DataAuthorization(string login, string password)
        {
            Login = login;
            Password = password;
        }
    }
}
