/*
 * Offline copy of a user's login state and server data, serialized by FullSerializer through the
 * fsProperty fields. The password is kept only as a salted SHA-256 Base64 string, so CheckPassword
 * re-hashes the input and compares the strings. The constructor with credentials and each setter
 * stamp _lastUpdate with the current UTC time. KeepProgress carries the server data of an older
 * session into a new one for the same user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FullSerializer;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Сохранённая сессия пользователя: логин, хеш пароля, время последнего обновления и то, что
    /// пришло с сервера (id аккаунта, соревнования, задания по id соревнования) - для продолжения
    /// без сервера (RecoveredSessionManager).
    /// </summary>
    public class CachedSession
    {
        /// <summary>
        /// fsProperty makes FullSerializer serialize these private fields.
        /// </summary>
        [fsProperty] private string _username;
        [fsProperty] private string _passwordHash;
        [fsProperty] private DateTime _lastUpdate;
        [fsProperty] private int _accountId;
        [fsProperty] private List<Competition> _competitions = new List<Competition>();
        [fsProperty] private Dictionary<int, List<Task>> _tasks = new Dictionary<int, List<Task>>();

        /// <summary>
        /// Leaves the collections from their field initialisers and the strings null.
        /// </summary>
        public CachedSession()
        {
        }

        public CachedSession(string username, string password)
        {
            _username = username;
            _passwordHash = Hash(password);
            _lastUpdate = DateTime.UtcNow;
        }

        public string GetUsername()
        {
            return _username;
        }

        public DateTime GetLastUpdate()
        {
            return _lastUpdate;
        }

        public bool CheckPassword(string password)
        {
            return _passwordHash == Hash(password);
        }

        public int GetAccountId()
        {
            return _accountId;
        }

        public List<Competition> GetCompetitions()
        {
            // Returns the stored list itself, so changes made by the caller alter the session.
            return _competitions;
        }

        /// <summary>
        /// Пустой список, если задания соревнования не приходили.
        /// </summary>
        public List<Task> GetTasks(int competitionId)
        {
            List<Task> tasks;
            // The fallback list is new and never stored, so adding tasks to it does not reach the
            // session; use SetTasks for that.
            return _tasks.TryGetValue(competitionId, out tasks) ? tasks : new List<Task>();
        }

        public void SetCompetitions(IEnumerable<Competition> competitions, int accountId)
        {
            // ToList copies the sequence, so later changes to the source collection do not affect
            // the cached list.
            _competitions = competitions.ToList();
            _accountId = accountId;
            _lastUpdate = DateTime.UtcNow;
        }

        public void SetTasks(int competitionId, IEnumerable<Task> tasks)
        {
            // Replaces any earlier list for the same competition instead of merging with it.
            _tasks[competitionId] = tasks.ToList();
            _lastUpdate = DateTime.UtcNow;
        }

        /// <summary>
        /// Новый вход того же пользователя сохраняет полученное в прошлые разы.
        /// </summary>
        public void KeepProgress(CachedSession previous)
        {
            // Only server data is taken over. The username, the new password hash and the new
            // _lastUpdate stay. The collections are shared with previous, not copied.
            _accountId = previous._accountId;
            _competitions = previous._competitions;
            _tasks = previous._tasks;
        }

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(_salt + password)));
        }

        private const string _salt = "CachedSession:";
    }
}
