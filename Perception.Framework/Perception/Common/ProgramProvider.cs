namespace Perception.Common
{
    /// <summary>
    /// Hands the running program to the parts; the program registers itself here at its start.
    /// </summary>
    public static class ProgramProvider
    {
        public static IProgram Program { get; set; }

        /// <summary>Gives the calling thread the program's UI culture.</summary>
        public static void UpdateThreadCulture()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = ProgramCulture.UICulture;
        }
    }
}
