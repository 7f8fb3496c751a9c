using System;
using Perception.MATLAB;

namespace Perception.Tests.MatlabHost
{
    /// <summary>
    /// Prints "IsMATLABSupported|a contour plot came back" for this process's command line.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            using (IDisposable plot = new MatlabContourPlot())
                Console.WriteLine("{0}|{1}", MatlabSupport.IsMATLABSupported,
                    ((MatlabContourPlot)plot).CreatePlot(new double[] { 0, 1, 0 }, new double[] { 0, 0, 1 }, new double[] { 1, 2, 3 }, 20, 20) != null);
            return 0;
        }
    }
}
