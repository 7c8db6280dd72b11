/*
 * Lazily created singleton holding a username-to-CachedSession dictionary, loaded once from a JSON
 * file. A login is first held as a temporary session. ConfirmSession moves it into the dictionary,
 * merges earlier progress and rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Сессии пользователей, сохранённые на диске (persistentDataPath/Sessions.json). Сессия
    /// создаётся при отправке логина и попадает в список, когда сервер подтвердил вход.
    /// </summary>
    public class LocalCompetitionStorage
    {
        private static LocalCompetitionStorage instance;
        private CachedSession tempSession;

        public Dictionary<string, CachedSession> Sessions { get; private set; }

        private LocalCompetitionStorage()
        {
            Sessions = new Dictionary<string, CachedSession>();
            // Without a file the dictionary stays empty. The file is read only here, so later
            // changes to it on disk are not picked up.
            if (File.Exists(FilePath))
                Sessions = SerializationAPI.Deserialize<Dictionary<string, CachedSession>>(File.ReadAllText(FilePath));
        }

        public static LocalCompetitionStorage GetInstance()
        {
            if (instance == null)
                instance = new LocalCompetitionStorage();
            return instance;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Sessions.json"); }
        }

        public void CreateTempSession(string login, string password)
        {
            // Replaces any unconfirmed session left from an earlier attempt.
            tempSession = new CachedSession(login, password);
        }

        public void ConfirmSession()
        {
            // With no pending login there is nothing to confirm and nothing is saved.
            if (tempSession == null)
                return;
            CachedSession previous;
            if (Sessions.TryGetValue(tempSession.GetUsername(), out previous))
                tempSession.KeepProgress(previous);
            Sessions[tempSession.GetUsername()] = tempSession;
            // Clearing the pending session makes a second ConfirmSession call a no-op.
            tempSession = null;
            Save();
        }

        /// <summary>
        /// null, если сессии с таким логином нет.
        /// </summary>
        public CachedSession GetSession(string login)
        {
            CachedSession session;
            return Sessions.TryGetValue(login, out session) ? session : null;
        }

        public void Save()
        {
            // Serializes every session and overwrites the file; SystemFileManager creates the
            // folder when needed.
            SystemFileManager.GetInstance().OverwriteFile(FilePath, SerializationAPI.Serialize(Sessions));
        }
    }
}
