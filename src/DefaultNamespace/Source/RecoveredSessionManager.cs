/*
 * Offline login source backed by sessions in LocalCompetitionStorage. It also records server data
 * into those sessions. Its constructor subscribes to the competition-list and taskset success
 * events, so in Online or Championship mode the logged-in user's session is refreshed and the file
 * rewritten. CheckAccount picks the session that LoadCompetitions, LoadTasks and SendSolveForTask
 * then read, so it has to run before them. Solves made offline are queued as deferred solves.
 */
using System.Collections.Generic;
using GalbeVia;
using GalbeVia.Net.Data;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Продолжение без сервера сессии, сохранённой LocalCompetitionStorage: вход по паролю этой
    /// сессии, её соревнования и задания; решения ждут связи с сервером среди отложенных
    /// (UserData.AddSolveToStorage). Пока игра работает с сервером, запоминает в сессии
    /// вошедшего пользователя полученные соревнования и задания.
    /// </summary>
    public class RecoveredSessionManager : LocalSource
    {
        /// <summary>
        /// Set by CheckAccount; stays null until a login attempt finds a stored session.
        /// </summary>
        private CachedSession session;

        public RecoveredSessionManager()
        {
            GameManager.GlobalBuffer.Subscribe(keyEvents.on_CompetitionsList_OK, new MethodContainer(SaveCompetitions));
            GameManager.GlobalBuffer.Subscribe(keyEvents.on_GetTaskset_OK, new MethodContainer(SaveTasks));
        }

        protected override bool CheckAccount(string login, string password)
        {
            session = LocalCompetitionStorage.GetInstance().GetSession(login);
            // Fails for an unknown username, or for a password whose salted hash differs from the
            // stored one.
            if (session == null || !session.CheckPassword(password))
                return false;
            // Отложенные решения подписываются id аккаунта (DefferedSolve.GenerateControl).
            NetworkManager.GetInstance().AccountId = session.GetAccountId();
            return true;
        }

        protected override List<Competition> LoadCompetitions()
        {
            // Returns the session's own list, not a copy.
            return session.GetCompetitions();
        }

        protected override List<Task> LoadTasks(Competition competition)
        {
            // A competition whose tasks never arrived yields an empty list.
            return session.GetTasks(competition.GetId());
        }

        public override void SendSolveForTask(int id, string solve, int quants, int energy, double degreeOfSuccess, string statusPlayer, int nextTaskId, string data)
        {
            // The control bytes identify this solve in storage and in the server reply that
            // DefferedSolvesSender matches.
            byte[] control = DefferedSolve.GenerateControl(id);
            int competitionId = GameManager.UserDataRepository.GetCurrentCompetition().GetId();
            // Solve time comes from NetworkManager.GetServerTime, and the login is the offline
            // session's username.
            UserData.AddSolveToStorage(control, new DefferedSolve(control, session.GetUsername(), id, solve, quants, energy, competitionId, NetworkManager.GetServerTime(), degreeOfSuccess));
            // Задание уже отмечено решённым, сессия запоминает это.
            session.SetTasks(competitionId, GameManager.UserDataRepository.GetCurrentCompetition().GetTasks().Values);
            // Saving right away keeps the updated task state on disk without waiting for another
            // save.
            LocalCompetitionStorage.GetInstance().Save();
            // Base handling runs last, after the solve is stored and the session saved.
            base.SendSolveForTask(id, solve, quants, energy, degreeOfSuccess, statusPlayer, nextTaskId, data);
        }

        private void SaveCompetitions(object value)
        {
            CachedSession online = OnlineSession();
            if (online == null)
                return;
            online.SetCompetitions(GameManager.UserDataRepository.competitions.Values, NetworkManager.GetInstance().AccountId);
            LocalCompetitionStorage.GetInstance().Save();
        }

        private void SaveTasks(object value)
        {
            CachedSession online = OnlineSession();
            if (online == null)
                return;
            Competition competition = GameManager.UserDataRepository.GetCurrentCompetition();
            // Only the current competition's tasks are stored, under its id.
            online.SetTasks(competition.GetId(), competition.GetTasks().Values);
            LocalCompetitionStorage.GetInstance().Save();
        }

        /// <summary>
        /// Сессия пользователя, вошедшего на сервер; null без входа на сервер.
        /// </summary>
        private static CachedSession OnlineSession()
        {
            TypeGameMode mode = GameManager.DataChannel.CurrentTypeGameMode;
            // Offline modes and a missing account give null, so the handlers do nothing. A user
            // without a confirmed local session also gives null.
            if ((mode != TypeGameMode.Online && mode != TypeGameMode.Championship) || GameManager.UserDataRepository.account == null)
                return null;
            return LocalCompetitionStorage.GetInstance().GetSession(GameManager.UserDataRepository.account.name);
        }
    }
}
