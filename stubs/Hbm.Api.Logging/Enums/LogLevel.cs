// Stand-in for the vendor device API type LogLevel (Hbm.Api.Logging): only the members the API wrapper calls.
namespace Hbm.Api.Logging.Enums
{
    public enum LogLevel
    {
        Trace,
        Error
    }
}
