using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.ValueLogger;
using Perception.Dialogs;
using Perception.Ipc;
using Perception.Settings.Controls;

namespace Perception.Tests.ProgramHost
{
    /// <summary>
    /// Runs one job of the main program as its Main sets it up (kernel, provider, main window) and prints
    /// "ok" or "failed: ..."; exit code 0 when the job did what it should.
    /// Jobs: workbench.pVWB, workbench.cVWB, menu, handover, preferences, gettingstarted, edrivelicence.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            try
            {
                GlobalManager globalManager = GlobalManager.Instance;
#pragma warning disable CS0618
                ProgramProvider.Program = globalManager;
#pragma warning restore CS0618
                Workbook workbook = globalManager.InternalWorkbench.CreatePrimaryWorkbook();
                workbook.CreateControl();
                IntPtr handle = workbook.Handle;
                string folder = Path.Combine(Path.GetTempPath(), "perception-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);

                string failure;
                switch (args.Length > 0 ? args[0] : string.Empty)
                {
                    case "workbench.pVWB":
                    case "workbench.cVWB": failure = SaveAndOpen(Path.Combine(folder, "bench" + Path.GetExtension(args[0]))); break;
                    case "menu": failure = Menu(workbook); break;
                    case "handover": failure = HandOver(Path.Combine(folder, "handed.pVWB")); break;
                    case "preferences": failure = Preferences(workbook); break;
                    case "gettingstarted": failure = GettingStarted(); break;
                    case "edrivelicence": failure = eDriveLicence(workbook); break;
                    default: failure = "no such job"; break;
                }
                Console.WriteLine(failure == null ? "ok" : "failed: " + failure);
                return failure == null ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine("failed: " + ex);
                return 1;
            }
        }

        private static Workbook PrimaryWorkbook
        {
            get { return (Workbook)GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook; }
        }

        /// <summary>Saves the workbench, changes the layout, opens the file again: the saved layout is back.</summary>
        private static string SaveAndOpen(string file)
        {
            Workbench workbench = GlobalManager.Instance.InternalWorkbench;
            PrimaryWorkbook.UserName = "Bench A";
            workbench.SaveInto(file);
            PrimaryWorkbook.UserName = "changed";

            workbench.Open(file);

            if (PrimaryWorkbook.UserName != "Bench A")
                return "user name " + PrimaryWorkbook.UserName;
            return workbench.CurrentVwb == file ? null : "current file " + workbench.CurrentVwb;
        }

        /// <summary>Clicks Logfile > Enable in the main window's menu: the value logger's manual entries switch.</summary>
        private static string Menu(Workbook workbook)
        {
            ToolStripItem enable = FindMenuItem(workbook, "Logfile", "Enable");
            if (enable == null)
                return "no Logfile > Enable in the menu";
            bool before = ValueLogger.Instance.AllowManualEntries;
            enable.PerformClick();
            return ValueLogger.Instance.AllowManualEntries != before ? null : "handler not run";
        }

        /// <summary>A second start hands its workbench file over the pipe: the first opens it.</summary>
        private static string HandOver(string file)
        {
            Workbench workbench = GlobalManager.Instance.InternalWorkbench;
            PrimaryWorkbook.UserName = "handed over";
            workbench.SaveInto(file);
            PrimaryWorkbook.UserName = "running";

            using (new IPCHandler(false))
            {
                Parameters.ScanParameterTypes(new[] { file });
                if (!global::Perception.Program.HandOverToRunningInstance(new[] { file }))
                    return "not handed over";
                if (!PumpUntil(() => workbench.CurrentVwb == file))
                    return "not opened";
            }
            return PrimaryWorkbook.UserName == "handed over" ? null : "user name " + PrimaryWorkbook.UserName;
        }

        /// <summary>File > Preferences shows its pages; a changed setting written by Apply, put back by Default.</summary>
        private static string Preferences(Workbook workbook)
        {
            ToolStripItem preferences = FindMenuItem(workbook, "File", "Preferences");
            if (preferences == null)
                return "no File > Preferences in the menu";
            string failure = "no dialog";
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                PreferencesDialog dialog = null;
                foreach (Form form in Application.OpenForms)
                    dialog = dialog ?? form as PreferencesDialog;
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Stop();
                failure = PreferencesPages(dialog);
                dialog.Close();
            };
            timer.Start();
            preferences.PerformClick();
            timer.Dispose();
            return failure;
        }

        private static string PreferencesPages(PreferencesDialog dialog)
        {
            int warnings = dialog.Pages.Count - 1;
            while (warnings >= 0 && dialog.Pages[warnings].Key != Perception.Properties.Resources.IDS_SETTINGS_APP_WARNINGS)
                warnings--;
            if (warnings < 0 || dialog.Pages.Count < 10)
                return "pages: " + dialog.Pages.Count;
            dialog.ShowPage(warnings);
            var editor = (WarningsControl)dialog.ShownPage.CreateUserControl();

            editor.Setting_ShowFolderRemoveWarning = false;
            ((Button)dialog.Controls.Find("Apply", true)[0]).PerformClick();
            if (Perception.Properties.Settings.Default.ShowFolderRemoveWarning)
                return "Apply wrote nothing";
            ((Button)dialog.Controls.Find("Default", true)[0]).PerformClick();
            ((Button)dialog.Controls.Find("Apply", true)[0]).PerformClick();
            return Perception.Properties.Settings.Default.ShowFolderRemoveWarning ? null : "Default not applied";
        }

        /// <summary>
        /// The assembly helper first, as Main has it; the sheet manager then loads the sheets beside the program, the eDrive
        /// sheet's among them: "ePower://GettingStarted" runs through the command provider and shows the getting started page.
        /// </summary>
        private static string GettingStarted()
        {
            new global::Perception.Helpers.AssemblyHelper();
            if (eDriveSheetType() == null)
                return "no eDrive sheet beside the program";
            System.Windows.Input.ICommand command = Perception.Core.Binding.CommandProvider.GetCommand("ePower://GettingStarted");
            if (!command.CanExecute(null))
                return "command not registered";
            command.Execute(null);
            return PumpUntil(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "GettingStartedForm" && f.Visible)) ? null : "no getting started page";
        }

        /// <summary>The eDrive sheet, its licence refused by the key stand-in, gets no window in the main window and leaves the sheet list.</summary>
        private static string eDriveLicence(Workbook workbook)
        {
            Type type = eDriveSheetType();
            if (type == null)
                return "no eDrive sheet beside the program";
            ISheet sheet = SheetManager.Instance.Create(type);
            if (GlobalManager.Instance.InternalWorkbench.AddSheetToParent(workbook, sheet))
                return "shown without its licence";
            if (SheetManager.Instance.Sheets.Contains(sheet))
                return "still listed by the sheet manager";
            return workbook.MdiChildren.Length == 0 ? null : "a window was made";
        }

        /// <summary>The eDrive setup sheet's class, when the sheet manager found it beside the program.</summary>
        private static Type eDriveSheetType()
        {
            return SheetManager.Instance.SheetTypes.FirstOrDefault(t => t.FullName == "Perception.Sheets.eDrive.eDriveSetupSheet");
        }

        /// <summary>The item of the main window's menu strip with the caption, in the top menu of the name.</summary>
        private static ToolStripItem FindMenuItem(Form form, string menu, string caption)
        {
            foreach (Control control in form.Controls)
            {
                var strip = control as ToolStrip;
                if (strip == null)
                    continue;
                foreach (ToolStripItem top in strip.Items)
                {
                    var dropDown = top as ToolStripDropDownItem;
                    if (top.Text != menu || dropDown == null)
                        continue;
                    foreach (ToolStripItem item in dropDown.DropDownItems)
                        if (item.Text == caption)
                            return item;
                }
            }
            return null;
        }

        private static bool PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
