// Stand-in for the game's logging library "NLog": the log set-up that GameManager creates.
namespace NLog
{
    public class LogManager
    {
        public LogManager()
        {
            LoggerFactory.GetLogger(nameof(LogManager)).Info("Log to the console");
        }
    }
}
