using System;
using System.Threading;
using Perception.Interfaces;

namespace Perception.Common
{
    /// <summary>Hands the running program to the libraries; the program sets it at start.</summary>
    public static class ProgramProvider
    {
        [Obsolete("Reach the program through the objects handed in where possible.")]
        public static IProgram Program { get; set; }

        /// <summary>Gives the calling thread the program's UI culture.</summary>
        public static void UpdateThreadCulture()
        {
#pragma warning disable CS0618
            IProgram program = Program;
#pragma warning restore CS0618
            if (program != null && program.UICulture != null)
                Thread.CurrentThread.CurrentUICulture = program.UICulture;
        }
    }
}
