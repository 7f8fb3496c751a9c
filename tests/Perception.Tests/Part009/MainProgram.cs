using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Tests.Part009
{
    /// <summary>The running program as its Main makes it: the kernel, the provider and one main window.</summary>
    internal static class MainProgram
    {
        /// <summary>The main window of the test running now.</summary>
        public static Workbook Workbook
        {
            get { return GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook; }
        }

        /// <summary>
        /// Runs the action on a single-threaded apartment thread, as the program's UI runs, with a main window of
        /// its own (handle made, not shown). The thread's windows are gone again when it ends.
        /// </summary>
        public static void OnUIThread(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                Workbench workbench = GlobalManager.Instance.InternalWorkbench;
                try
                {
#pragma warning disable CS0618
                    ProgramProvider.Program = GlobalManager.Instance;
#pragma warning restore CS0618
                    Workbook workbook = workbench.CreatePrimaryWorkbook();
                    workbook.CreateControl();
                    IntPtr handle = workbook.Handle;
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    foreach (Workbook workbook in workbench)
                        workbench.Remove(workbook);
                    // Every window this thread made (an opened workbench replaces the main window) goes with it.
                    foreach (Form form in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                        if (!form.InvokeRequired)
                            form.Dispose();
                    Application.DoEvents();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        /// <summary>Pumps the window messages until the condition holds or the time is up.</summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "perception-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
