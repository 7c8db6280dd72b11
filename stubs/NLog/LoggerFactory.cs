// Stand-in for the game's logging library "NLog": hands out console loggers by name.
using System.Collections.Concurrent;

namespace NLog
{
    public static class LoggerFactory
    {
        private static readonly ConcurrentDictionary<string, Logger> Loggers = new ConcurrentDictionary<string, Logger>();

        public static Logger GetLogger(string name)
        {
            return Loggers.GetOrAdd(name, n => new Logger(n));
        }
    }
}
