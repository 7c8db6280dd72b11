/// <summary>
/// Источник соревнований и заданий для DataChannel: игровой сервер (NetworkManager) или
/// локальные данные (файлы уровней, встроенная демо-версия, сохранённая сессия).
/// </summary>
public interface ISource
{
    void Init(ref IBuffer buffer);

    bool IsConnected();

    void Connect(string serverIp, int serverPort);

    void Authorization(string login, string password);

    void GetCompetitionsList();

    void ChoseCompetition(int competitionId);

    void GetTaskset();

    void SendSolveForTask(int id, string solve, int quants, int energy, double degreeOfSuccess, string statusPlayer, int nextTaskId, string data);

    void SetRateTask(int taskId, int rate);

    void LogoutAndCloseConnection();
}
