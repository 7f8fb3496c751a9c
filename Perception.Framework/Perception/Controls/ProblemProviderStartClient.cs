using Perception.Common;

namespace Perception.Controls
{
    /// <summary>Lets the program start unless a problem provider reports an error that forbids it; none is known here.</summary>
    public class ProblemProviderStartClient : IStartClient
    {
        private readonly IProgram _program;

        public ProblemProviderStartClient(IProgram program)
        {
            _program = program;
        }

        public StartCondition PreStart(System.Windows.Forms.IWin32Window WindowHandle, out string StartConditionDetails)
        {
            StartConditionDetails = string.Empty;
            return _program != null ? StartCondition.Proceed : StartCondition.RejectedByUser;
        }

        public string StatusDescription
        {
            get { return "Checking the problems"; }
        }
    }
}
