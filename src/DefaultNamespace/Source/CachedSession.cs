using System;
using System.Security.Cryptography;
using System.Text;
using FullSerializer;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Сохранённая сессия пользователя: логин, хеш пароля и время последнего обновления.
    /// </summary>
    public class CachedSession
    {
        [fsProperty] private string _username;
        [fsProperty] private string _passwordHash;
        [fsProperty] private DateTime _lastUpdate;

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

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(_salt + password)));
        }

        private const string _salt = "CachedSession:";
    }
}
