// Stand-in for the vendor device API type LoggingFramework (Hbm.Api.Logging): only the members the API wrapper calls.
namespace Hbm.Api.Logging.Enums
{
    public enum LoggingFramework
    {
        Log4NetLogger
    }
}
