// Stand-in for the vendor device API type Problem (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Problems
{
    public class Problem
    {
        public Problem(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }

        public string BuildReadableString()
        {
            return "Problem: " + Message;
        }
    }
}
