// Stand-in for the vendor device API type LogManager (Hbm.Api.Logging): only the members the API wrapper calls.
using Hbm.Api.Logging.Enums;

namespace Hbm.Api.Logging
{
    /// <summary>
    /// Starts the vendor's own log of its calls; the stand-in only records which logger runs at
    /// which level.
    /// </summary>
    public static class LogManager
    {
        public static bool IsStarted { get; private set; }

        public static LoggingFramework Framework { get; private set; }

        public static LogLevel Level { get; private set; }

        public static void Start(LoggingFramework framework, LogLevel level, string configuration)
        {
            Framework = framework;
            Level = level;
            IsStarted = true;
        }
    }
}
