using System.Collections.Generic;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Источник без сервера. Отвечает DataChannel сразу теми же событиями, что и сервер через
    /// NetworkManager (on_Connect_OK, on_Authorization_OK/FAIL, on_CompetitionsList_OK,
    /// on_GetTaskset_OK), так что экраны работают так же, как онлайн. Наследники дают вход,
    /// список соревнований и задания выбранного соревнования.
    /// </summary>
    public abstract class LocalSource : ISource
    {
        protected IBuffer buffer;
        private bool connected;

        public void Init(ref IBuffer buffer)
        {
            this.buffer = buffer;
        }

        public bool IsConnected()
        {
            return connected;
        }

        public void Connect(string serverIp, int serverPort)
        {
            connected = true;
            buffer.Notify(keyEvents.on_Connect_OK, null);
        }

        public void Authorization(string login, string password)
        {
            if (CheckAccount(login, password))
            {
                buffer.Notify(keyEvents.on_Authorization_OK, null);
            }
            else
            {
                // Как LoginResult при неверном пароле.
                buffer.Notify(keyEvents.on_Authorization_FAIL, null);
                PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.FailAuthorization, PopUpWindow.AligmentWindow.rightUp);
            }
        }

        public void GetCompetitionsList()
        {
            // Список сохраняется до события, как в CompetitionListResult.
            GameManager.UserDataRepository.SetCompetetion(LoadCompetitions());
            buffer.Notify(keyEvents.on_CompetitionsList_OK, null);
        }

        public void ChoseCompetition(int competitionId)
        {
            // Как CompetitionChoseResult: выбор, режим чемпионата по типу, затем задания.
            GameManager.UserDataRepository.SetCurrentCompetition(competitionId);
            UserData.GetInstance().IsChampionship = GameManager.UserDataRepository.GetCurrentCompetition().GetTypeCompetition == Competition.TYPE_TYPE_SCENARIO;
            GameManager.DataChannel.GetTaskset();
        }

        public void GetTaskset()
        {
            // Как TasklistResult: задания в соревнование, данные чемпионата, событие.
            Competition competition = GameManager.UserDataRepository.GetCurrentCompetition();
            competition.SetTasks(LoadTasks(competition));
            LocalDataProbeController.Initial(competition);
            buffer.Notify(keyEvents.on_GetTaskset_OK, null);
        }

        /// <summary>
        /// DataChannel уже отметил задание решённым; здесь - то, что делает ответ сервера
        /// TaskSolveResult: закрыть окно загрузки и объявить победу.
        /// </summary>
        public virtual void SendSolveForTask(int id, string solve, int quants, int energy, double degreeOfSuccess, string statusPlayer, int nextTaskId, string data)
        {
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
            GamePlayState.bufferState.Notify(keyEvents.on_VictoryGame, null);
        }

        public void SetRateTask(int taskId, int rate)
        {
            // Оценку уже записал в задание DataChannel, отправлять её некуда.
        }

        public void LogoutAndCloseConnection()
        {
            connected = false;
        }

        protected virtual bool CheckAccount(string login, string password)
        {
            return true;
        }

        protected abstract List<Competition> LoadCompetitions();

        /// <summary>
        /// Задания, уже лежащие в соревновании (пустой список, если их нет).
        /// </summary>
        protected virtual List<Task> LoadTasks(Competition competition)
        {
            Dictionary<int, Task> tasks = competition.GetTasks();
            return tasks == null ? new List<Task>() : new List<Task>(tasks.Values);
        }

        /// <summary>
        /// Задание из файла уровня: JSON (сохранение конструктора) идёт в jsonMap, текст уровня - в
        /// map.
        /// </summary>
        protected static Task NewTask(int id, string name, string text)
        {
            text = text.Trim();
            if (text.StartsWith("{"))
                return new Task(id, name, string.Empty, 0, 0, 0, text);
            return new Task(id, name, LevelText(text), 0, 0);
        }

        /// <summary>
        /// Переводы строк в тексте уровня ничего не значат (команды разделяет '\'), так что в файле
        /// каждая команда может стоять на своей строке.
        /// </summary>
        protected static string LevelText(string text)
        {
            return text.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
        }
    }
}
