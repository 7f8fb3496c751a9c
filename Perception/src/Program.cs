using System;
using System.Windows.Forms;

using Perception.Common;
using Perception.Core.ExtensionMethods;
using Perception.Dialogs;
using Perception.Helpers;
using Perception.Interfaces;
using Perception.Ipc;
using Perception.Managers;
using Perception.Scripting;
using Perception.UserKeys;

namespace Perception
{
    /// <summary>
    /// The program's start: the command line and the single-instance pipe first (a second start hands its files
    /// and switches to the first and ends), then the program kernel, the recording loaders and the main window.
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

            Run(globalManager.InternalWorkbench.CreatePrimaryWorkbook(), args);

            globalManager.Dispose();
            return 0;
        }

        /// <summary>
        /// Offers the program's script actions, runs the message loop on the main window and, once it shows, takes the
        /// command line and the hand-overs of later starts.
        /// </summary>
        internal static void Run(Workbook workbook, string[] args)
        {
            foreach (IScriptAction action in new IScriptAction[] { new OpenRecordingAction(), new OpenNextRecordingAction(), new OpenPreviousRecordingAction(), new OpenExperimentAction() })
                UserKeyManager.Instance.ScriptManager.RegisterAction(action);
            // File > New: the start dialog's choice of an empty workbench.
            PerceptionStart.NewWorkbenchChosen += (sender, e) => Vwb.Instance.New();

            using (var server = new IPCHandler(false))
            {
                workbook.Shown += (sender, e) => server.ParseCommandLine(args, ParameterType.FileName | ParameterType.Parameter);
                // The application sheets (e.g. eDrive) are told the program has started.
                workbook.Shown += (sender, e) => SheetManager.Instance.GetAllOfType<IApplicationSheet>().ForEach(sheet => sheet.PerformAction(Perception.Sheets.eDrive.ActionState.Post, Perception.Sheets.eDrive.Action.Startup));
                Application.Run(workbook);
            }
        }

        /// <summary>Hands the files and switches of the command line to a program already running; true when one took them.</summary>
        internal static bool HandOverToRunningInstance(string[] args)
        {
            if (Parameters.UsedStartupParameterTypes == ParameterType.None)
                return false;
            var commands = new System.Collections.Generic.List<string>();
            foreach (string arg in args)
            {
                ParameterType type;
                if (Parameters.TryGetParameterType(arg, out type) && type != ParameterType.None)
                    commands.Add(type == ParameterType.FileName ? System.IO.Path.GetFullPath(arg) : arg);
            }
            // One connection, one line a command: the running program reads them all in turn.
            using (var client = new IPCHandler(true))
                return client.SendCommand(string.Join("\n", commands));
        }
    }
}
