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

        public bool CanStart()
        {
            return _program != null;
        }
    }
}
