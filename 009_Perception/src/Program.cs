using System;
using System.Windows.Forms;

using Perception.Common;
using Perception.Core.ExtensionMethods;
using Perception.Helpers;
using Perception.Ipc;
using Perception.Managers;

namespace Perception
{
    /// <summary>
    /// The program's start: the command line and the single-instance pipe first (a second start hands its files
    /// to the first and ends), then the program kernel, the recording loaders and the main window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        internal static int Main(string[] args)
        {
            new AssemblyHelper();
            // "/grant:<path>" is a start of its own: it grants the access and ends.
            if (Array.Exists(args, a => a.StartsWith("/grant", StringComparison.OrdinalIgnoreCase)))
                return AccessGranter.ProcessGrantArgument() ? 0 : 1;

            Parameters.ScanParameterTypes(args);
            if (HandOverToRunningInstance(args))
                return 0;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            UIInvokers.Initialize();

            new ProcessInit();

            // The kernel comes before any workbook: a workbook reads the acquisition system from it.
            GlobalManager globalManager = GlobalManager.Instance;
#pragma warning disable CS0618
            ProgramProvider.Program = globalManager;
#pragma warning restore CS0618
            RecordingLoaderManager.Init();

            using (var server = new IPCHandler(false))
            {
                Workbook workbook = globalManager.InternalWorkbench.CreatePrimaryWorkbook();
                workbook.Shown += (sender, e) => server.ParseCommandLine(args, ParameterType.FileName | ParameterType.Parameter);
                // The application sheets (e.g. eDrive) are told the program has started.
                workbook.Shown += (sender, e) => SheetManager.Instance.GetAllOfType<IApplicationSheet>().ForEach(sheet => sheet.PerformAction(Perception.Sheets.eDrive.ActionState.Post, Perception.Sheets.eDrive.Action.Startup));
                Application.Run(workbook);
            }

            globalManager.Dispose();
            return 0;
        }

        /// <summary>Hands the files of the command line to a program already running; true when one took them.</summary>
        internal static bool HandOverToRunningInstance(string[] args)
        {
            if ((Parameters.UsedStartupParameterTypes & ParameterType.FileName) != ParameterType.FileName)
                return false;
            using (var client = new IPCHandler(true))
            {
                foreach (string arg in args)
                {
                    ParameterType type;
                    if (Parameters.TryGetParameterType(arg, out type) && type == ParameterType.FileName && !client.SendCommand(System.IO.Path.GetFullPath(arg)))
                        return false;
                }
            }
            return true;
        }
    }
}
