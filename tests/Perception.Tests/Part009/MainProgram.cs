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
        private static Workbook s_workbook;

        /// <summary>The main window (made once, on the UI thread of the test).</summary>
        public static Workbook Workbook
        {
            get
            {
                if (s_workbook == null || s_workbook.IsDisposed)
                {
#pragma warning disable CS0618
                    ProgramProvider.Program = GlobalManager.Instance;
#pragma warning restore CS0618
                    s_workbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook
                        ?? GlobalManager.Instance.InternalWorkbench.CreatePrimaryWorkbook();
                    s_workbook.Show();
                }
                return s_workbook;
            }
        }

        private static Control s_uiControl;

        /// <summary>
        /// Runs the action on the tests' one UI thread (a single-threaded apartment with a message loop, as the
        /// program's UI runs): the main window and the sheets live there from test to test.
        /// </summary>
        public static void OnUIThread(Action action)
        {
            if (s_uiControl == null)
            {
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    s_uiControl = new Control();
                    s_uiControl.CreateControl();
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true, Name = "Test UI" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            Exception error = null;
            s_uiControl.Invoke(new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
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
