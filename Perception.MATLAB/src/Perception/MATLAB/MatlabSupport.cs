using System;
using System.Runtime.InteropServices;
using Perception.Core.Diagnostics;

namespace Perception.MATLAB
{
    public partial class MatlabSupport
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string filename);

        /// <summary>
        /// Loading the matlab dlls takes ~1.8 seconds on some machines. The list of DLLs is more than 80. 
        /// This can slow down application startup time.
        /// Thus the dlls are only loaded once on the first access. 
        /// This mechanism along with running dlls in a separate thread should attack this issue better.
        /// </summary>
        private static Object LoadMatlabDlls()
        {
            // The switch is matched without regard to case, anywhere on the command line.
            if (Environment.CommandLine.ToUpper().Contains("/NOMATLAB"))
            {
                // the old code returns IntPtr.Zero, and the availability 
                // of Matlab is tested using `==` comparison. Thus preserve
                // the "signature".

                return IntPtr.Zero;
            }

            // At runtime this breaks if the matlab runtime is not installed, as the process will immediately 
            // crash as .NET attempts to load the native DLL.

            try
            {
                // Creating the dispatch object is what forces the runtime DLLs to load. That
                // happens once, through the static field initializer below.
                return new MWDispatchDriverClass();
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                if (ex.InnerException != null)
                {
                    DiagnosticsLogger.ReportException(ex.InnerException);
                }
                // A null result makes IsMATLABSupported false. Both the exception and its inner
                // exception have been logged first.
                return null;
            }
        }
        // Static member variables are initialized before they are first accessed. Thus
        // if no instance of a matlab plotting class is created and IMatlabSupport is
        // not accessed, the Dlls will never be loaded.
        static Object s_dispatcher = LoadMatlabDlls();

        public static Boolean IsMATLABSupported
        {
            // True for any non-null result of LoadMatlabDlls, which is evaluated once per process,
            // other than the IntPtr.Zero that /NOMATLAB gives.
            get { return s_dispatcher != null && !IntPtr.Zero.Equals(s_dispatcher); }
        }
    }
}
