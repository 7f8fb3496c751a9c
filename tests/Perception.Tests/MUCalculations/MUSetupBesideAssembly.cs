using System.IO;
using Perception.MU.Calculations;

namespace Perception.Tests.MUCalculations
{
    /// <summary>
    /// The catalogues read MUSetup beside their assembly. The test runner loads a shadow copy of the
    /// assembly from elsewhere, so the data sheets the build puts in the output folder are copied
    /// beside that copy first (before any catalogue is touched).
    /// </summary>
    internal static class MUSetupBesideAssembly
    {
        public static void Ensure()
        {
            string source = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MUSetup");
            string target = Path.Combine(Path.GetDirectoryName(typeof(Recorders).Assembly.Location), "MUSetup");
            if (Directory.Exists(target) || !Directory.Exists(source))
                return;

            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }
    }
}
