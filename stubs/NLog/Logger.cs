// Stand-in for the game's logging library "NLog" (its own API, not the NLog package): prints to the console.
using System;

namespace NLog
{
    public class Logger
    {
        private static readonly object Sync = new object();
        private readonly string name;

        public Logger(string name)
        {
            this.name = name;
        }

        public void sbDebug(string message)
        {
            Write("DEBUG", message);
        }

        public void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            lock (Sync)
                Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} [{name}] {message}");
        }
    }
}
