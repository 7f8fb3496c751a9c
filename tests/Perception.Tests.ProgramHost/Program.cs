using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls;
using Perception.Controls.Dialogs.PrintSettings;
using Perception.Controls.ValueLogger;
using Perception.Core.Serialization;
using Perception.Dialogs;
using Perception.DXperience;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Ipc;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.Scripting;
using Perception.Settings.Controls;
using Perception.UserKeys;

namespace Perception.Tests.ProgramHost
{
    /// <summary>
    /// Runs one job of the main program as its Main sets it up (kernel, provider, main window) and prints
    /// "ok" or "failed: ..."; exit code 0 when the job did what it should.
    /// Jobs: workbench.pVWB, workbench.cVWB, menu, handover, preferences, gettingstarted, edrivelicence, startfile, fileopen,
    /// filenew, append, scriptmanager, formulasheet, sheets, userkeys, usersheetedit, printsettingsfile.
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
                    case "handover": failure = HandOver(workbook, Path.Combine(folder, "handed.pVWB")); break;
                    case "startfile": failure = StartFile(workbook, Path.Combine(folder, "Start.pVWB")); break;
                    case "fileopen": failure = FileOpen(workbook, Path.Combine(folder, "Open.pVWB")); break;
                    case "filenew": failure = FileNew(workbook); break;
                    case "append": failure = Append(workbook); break;
                    case "scriptmanager": failure = ScriptManager(workbook); break;
                    case "preferences": failure = Preferences(workbook); break;
                    case "gettingstarted": failure = GettingStarted(); break;
                    case "edrivelicence": failure = eDriveLicence(workbook); break;
                    case "formulasheet": failure = FormulaSheet(workbook); break;
                    case "sheets": failure = InMessageLoop(workbook, new string[0], count => SheetsSavedAndOpened(Path.Combine(folder, "sheets.pVWB"))); break;
                    case "userkeys": failure = InMessageLoop(workbook, new string[0], count => UserKeys(workbook, Path.Combine(folder, "keys.pVWB"))); break;
                    case "usersheetedit": failure = InMessageLoop(workbook, new string[0], count => UserSheetEdit(Path.Combine(folder, "display.pDsp"))); break;
                    case "printsettingsfile": failure = PrintSettingsFromFile(workbook, Path.Combine(folder, "run.pnrf")); break;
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

        /// <summary>
        /// Runs the program's message loop on the main window as Main does, with the arguments; step runs every 100 ms with
        /// its count until it gives null (done) or a failure, "" goes on. The loop must last until then.
        /// </summary>
        private static string InMessageLoop(Workbook workbook, string[] args, Func<int, string> step)
        {
            string failure = "the message loop ended";
            int count = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                string result = count < 50 ? step(count++) : "timed out";
                if (result == string.Empty)
                {
                    timer.Start();
                    return;
                }
                failure = result;
                PrimaryWorkbook.Close(false);
            };
            workbook.Shown += (sender, e) => timer.Start();
            global::Perception.Program.Run(workbook, args);
            return failure;
        }

        /// <summary>The bench is saved under a name, the name then changed.</summary>
        private static void SaveBench(string file)
        {
            PrimaryWorkbook.UserName = "Bench A";
            GlobalManager.Instance.InternalWorkbench.SaveInto(file);
            PrimaryWorkbook.UserName = "running";
        }

        /// <summary>The saved bench is shown in the main window, which the program still runs on.</summary>
        private static string BenchShown(string file)
        {
            if (GlobalManager.Instance.InternalWorkbench.CurrentVwb != file)
                return string.Empty;
            return PrimaryWorkbook.Visible && PrimaryWorkbook.UserName == "Bench A" ? null : "main window: " + PrimaryWorkbook.UserName;
        }

        /// <summary>A workbench file named on the command line is opened at start.</summary>
        private static string StartFile(Workbook workbook, string file)
        {
            SaveBench(file);
            return InMessageLoop(workbook, new[] { file }, count => BenchShown(file));
        }

        /// <summary>File > Open of a workbench (the file as its dialog gives it) keeps the main window and the program running.</summary>
        private static string FileOpen(Workbook workbook, string file)
        {
            SaveBench(file);
            return InMessageLoop(workbook, new string[0], count =>
            {
                if (count == 0)
                    GlobalManager.Instance.InternalWorkbench.Open(file);
                return count == 0 ? string.Empty : BenchShown(file);
            });
        }

        /// <summary>A second start hands its switch and workbench file over the pipe: the first opens it and keeps its window.</summary>
        private static string HandOver(Workbook workbook, string file)
        {
            SaveBench(file);
            string[] secondStart = { "-setforeground", file };
            return InMessageLoop(workbook, new string[0], count =>
            {
                if (count > 0)
                    return BenchShown(file);
                Parameters.ScanParameterTypes(secondStart);
                return global::Perception.Program.HandOverToRunningInstance(secondStart) ? string.Empty : "not handed over";
            });
        }

        /// <summary>File > New, answered OK in its start dialog: the sheets go and the main window stays.</summary>
        private static string FileNew(Workbook workbook)
        {
            return InMessageLoop(workbook, new string[0], count =>
            {
                Type type = SheetManager.Instance.SheetTypes.First(t => t.FullName == "Perception.Sheets.SystemChannels.SystemChannelSheet");
                GlobalManager.Instance.InternalWorkbench.AddSheetToParent(PrimaryWorkbook, SheetManager.Instance.Create(type));
                string failure = ClickForDialog<SimpleDialog>(FindMenuItem(PrimaryWorkbook, "File", "New"), dialog =>
                {
                    dialog.AcceptButton.PerformClick();
                    return null;
                });
                if (failure != null)
                    return failure;
                return PrimaryWorkbook.Visible && PrimaryWorkbook.MdiChildren.Length == 0 ? null : "sheets left: " + PrimaryWorkbook.MdiChildren.Length;
            });
        }

        /// <summary>Logfile > Append shows its progress dialog while the entry is made, and no failure is reported.</summary>
        private static string Append(Workbook workbook)
        {
            var errors = new StringWriter();
            Trace.Listeners.Add(new TextWriterTraceListener(errors) { Filter = new EventTypeFilter(SourceLevels.Error) });
            ValueLogger.Instance.AllowManualEntries = true;
            return InMessageLoop(workbook, new string[0], count =>
            {
                int entries = ValueLogger.Instance.Entries.Count;
                FindMenuItem(PrimaryWorkbook, "Logfile", "Append to log").PerformClick();
                if (errors.ToString().Length > 0)
                    return errors.ToString();
                return ValueLogger.Instance.Entries.Count == entries + 1 ? null : "no entry";
            });
        }

        /// <summary>Script > Manager: the action search of its dialog finds the program's four open actions.</summary>
        private static string ScriptManager(Workbook workbook)
        {
            var actions = new IScriptActionInfo[] { new OpenRecordingAction(), new OpenNextRecordingAction(), new OpenPreviousRecordingAction(), new OpenExperimentAction() };
            return InMessageLoop(workbook, new string[0], count =>
            {
                string failure = "no dialog";
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ScriptManagerForm" && f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    Control composer = Descendants(dialog).First(c => c is ActionListComposer);
                    TextBox search = Descendants(composer).OfType<TextBox>().First();
                    ListBox results = Descendants(composer).OfType<ListBox>().First(l => l.Dock == DockStyle.Top);
                    failure = null;
                    foreach (IScriptActionInfo action in actions)
                    {
                        search.Text = action.Text;
                        if (!results.Items.Cast<object>().Any(item => item.ToString() == action.Text))
                            failure = (failure ?? "not listed:") + " " + action.Text;
                    }
                    dialog.Close();
                };
                timer.Start();
                FindMenuItem(PrimaryWorkbook, "Script", "Manager").PerformClick();
                timer.Dispose();
                return failure;
            });
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child))
                    yield return descendant;
            }
        }

        /// <summary>File > Preferences shows its pages; a changed setting written by Apply, put back by Default.</summary>
        private static string Preferences(Workbook workbook)
        {
            ToolStripItem preferences = FindMenuItem(workbook, "File", "Preferences");
            if (preferences == null)
                return "no File > Preferences in the menu";
            return ClickForDialog<PreferencesDialog>(preferences, PreferencesPages);
        }

        /// <summary>
        /// Clicks the item; once its dialog shows (and a file dialog it asks first is answered), checks it and closes it.
        /// "no dialog" when none showed.
        /// </summary>
        private static string ClickForDialog<T>(ToolStripItem item, Func<T, string> check) where T : Form
        {
            string failure = "no dialog";
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null || !dialog.Visible || FileDialog() != null)
                    return;
                timer.Stop();
                failure = check(dialog);
                dialog.Close();
            };
            timer.Start();
            item.PerformClick();
            timer.Dispose();
            return failure;
        }

        /// <summary>The file dialog shown (Mono's form of Open and Save As), or null.</summary>
        private static Form FileDialog()
        {
            return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().DeclaringType == typeof(CommonDialog));
        }

        /// <summary>Answers the next file dialog as a user does: types the file name and presses Open or Save.</summary>
        private static void AnswerFileDialog(string file)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = FileDialog();
                if (dialog == null)
                    return;
                timer.Dispose();
                Descendants(dialog).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = file;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
        }

        /// <summary>Whether the page shows nothing where the printout begins (the top left of its margins).</summary>
        private static bool BlankPage(Image page)
        {
            var bitmap = (Bitmap)page;
            return Enumerable.Range(100, 200).All(i => bitmap.GetPixel(i, i).ToArgb() == Color.White.ToArgb());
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

        /// <summary>Sheets > ManageSheets, the formula sheet chosen, Create: the formula sheet opens in the main window.</summary>
        private static string FormulaSheet(Workbook workbook)
        {
            ToolStripItem manage = FindMenuItem(workbook, "Sheets", "ManageSheets");
            if (manage == null)
                return "no Sheets > ManageSheets in the menu";
            return ClickForDialog<ManageSheetsDialog>(manage, dialog =>
            {
                dialog.SelectType(typeof(Perception.Sheets.FormulaSheet));
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Create").PerformClick();
                return workbook.MdiChildren.Any(f => Misc.GetContainedSheet(f) is Perception.Sheets.FormulaSheet) ? null : "no formula sheet window";
            });
        }

        /// <summary>The eDrive setup sheet's class, when the sheet manager found it beside the program.</summary>
        private static Type eDriveSheetType()
        {
            return SheetManager.Instance.SheetTypes.FirstOrDefault(t => t.FullName == "Perception.Sheets.eDrive.eDriveSetupSheet");
        }

        /// <summary>
        /// A workbench with a System channels, a Sensors, a "Sheet" and a TALNOREN sheet is saved and opened: the four
        /// sheets are back, the TALNOREN sheet under the name it was given.
        /// </summary>
        private static string SheetsSavedAndOpened(string file)
        {
            string[] sheetTypes =
            {
                "Perception.Sheets.SystemChannels.SystemChannelSheet", "Perception.Sheets.Sensors.SensorsSheet",
                "Perception.UserSheet", "Perception.Sheets.TALNOREN.Formulas.TALNOREN_SheetControl",
            };
            Workbench workbench = GlobalManager.Instance.InternalWorkbench;
            foreach (string name in sheetTypes)
            {
                Type type = SheetManager.Instance.SheetTypes.FirstOrDefault(t => t.FullName == name);
                if (type == null)
                    return "no sheet " + name;
                ISheet sheet = SheetManager.Instance.Create(type);
                workbench.AddSheetToParent(PrimaryWorkbook, sheet);
                if (type.Name == "TALNOREN_SheetControl")
                    sheet.UserName = "Breaker test";
            }
            workbench.SaveInto(file);
            workbench.Open(file);

            ISheet[] sheets = PrimaryWorkbook.MdiChildren.Select(Misc.GetContainedSheet).Where(s => s != null).ToArray();
            string missing = string.Join(", ", sheetTypes.Where(name => !sheets.Any(s => s.GetType().FullName == name)));
            if (missing.Length > 0)
                return "not loaded: " + missing;
            return sheets.Any(s => s.UserName == "Breaker test") ? null : "TALNOREN sheet's name lost";
        }

        /// <summary>
        /// Window > UserKeys AddNew gives a pane with formula, calculator and display cursor keys; a click on a formula
        /// key sets its value in the data pool; the pane and its key come back with the saved workbench.
        /// </summary>
        private static string UserKeys(Workbook workbook, string file)
        {
            ToolStripItem addNew = FindMenuItem(workbook, "Window", "UserKeys AddNew");
            if (addNew == null)
                return "no Window > UserKeys AddNew in the menu";
            addNew.PerformClick();
            UserKeysControl keys = UserKeysPane();
            if (keys == null)
                return "no user key pane";
            Control[] keyControls = Descendants(keys).Where(c => c is BaseKeyControl).ToArray();
            if (!keyControls.Any(c => c is FormulaKeysControl) || !keyControls.Any(c => c is DisplayCalculatorKeysControl) || !keyControls.Any(c => c is DisplayCursorKeysControl))
                return "key controls: " + string.Join(", ", keyControls.Select(c => c.GetType().Name));

            var key = (FormulaKeyButton)Descendants(keys).OfType<FormulaKeysControl>().First().KeyContainer.Buttons[0];
            key.Formula = "6*7";
            key.PerformClick();
            object value = new DataSrcManager.DataManagerClass().PoolEntries[key.DatasourceName].DataSource?.Value;
            if (!(value is double) || (double)value != 42.0)
                return "formula key value " + value;

            GlobalManager.Instance.InternalWorkbench.SaveInto(file);
            GlobalManager.Instance.InternalWorkbench.Open(file);
            keys = UserKeysPane();
            if (keys == null)
                return "user key pane not loaded";
            key = (FormulaKeyButton)Descendants(keys).OfType<FormulaKeysControl>().First().KeyContainer.Buttons[0];
            return key.Formula == "6*7" ? null : "formula key loaded as " + key.Formula;
        }

        /// <summary>
        /// A "Sheet" with a display: File > PrintPreview shows it; Edit > Copy and Paste add a second display, Copy To File
        /// and Paste From File a third through the file; Edit > Delete removes one.
        /// </summary>
        private static string UserSheetEdit(string file)
        {
            var sheet = (UserSheet)SheetManager.Instance.Create(typeof(UserSheet));
            GlobalManager.Instance.InternalWorkbench.AddSheetToParent(PrimaryWorkbook, sheet);
            ((IUserSheet)sheet).AddComponent<IDisplay>();
            string failure = ClickForDialog<PrintPreview>(FindMenuItem(PrimaryWorkbook, "File", "PrintPreview"), preview => BlankPage(preview.Pages[0]) ? "display not on the page" : null);
            if (failure != null)
                return failure;
            var counts = new List<int>();
            foreach (string command in new[] { "Copy", "Paste", "Copy To File", "Paste From File", "Delete" })
            {
                if (command.EndsWith("File"))
                    AnswerFileDialog(file);
                FindMenuItem(PrimaryWorkbook, "Edit", command).PerformClick();
                counts.Add(sheet.Controls.OfType<IDisplay>().Count());
            }
            return string.Join(" ", counts) == "1 2 2 3 2" ? null : "displays after Copy, Paste, Copy To File, Paste From File, Delete: " + string.Join(" ", counts);
        }

        /// <summary>File > PrintSettingsFromFile asks for a recording; its engine settings, a recorder's channel among them, show as tables.</summary>
        private static string PrintSettingsFromFile(Workbook workbook, string file)
        {
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            CtrlMainFrame mainFrame;
            system.Configuration.Add("Rig 1").Connect(null, null, null, out mainFrame);
            CtrlRecorder recorder = mainFrame.Recorders.Add("A");
            recorder.Group = system.Groups.GroupAll;
            recorder.Channels.Add("A01");
            // The recording keeps the engine's settings in System/Settings/Settings.xml.
            var settings = new PersistStream();
            ((IPersistStreamInit)system).Save(settings, false);
            NSSStorageHelper root = NSSStorageHelper.Create(file);
            int written = 0;
            root.CreateStorage("System").CreateStorage("Settings").CreateStream("Settings.xml", nssFlags.READ | nssFlags.WRITE).Write(settings.ToArray(), (int)settings.Length, ref written);
            root.Flush();
            return InMessageLoop(workbook, new string[0], count =>
            {
                AnswerFileDialog(file);
                return ClickForDialog<PrintSettings>(FindMenuItem(PrimaryWorkbook, "File", "PrintSettingsFromFile"), dialog =>
                {
                    DataTable channels = dialog.Tables.FirstOrDefault(t => t.TableName == "Analog channels");
                    if (channels == null || channels.Rows.Count != 1 || (string)channels.Rows[0]["Recorder"] != "A" || (string)channels.Rows[0]["Name"] != "A01")
                        return "no table of the recorder's channel";
                    return BlankPage(dialog.Pages[0]) ? "tables not on the page" : null;
                });
            });
        }

        private static UserKeysControl UserKeysPane()
        {
            var pane = (DockPanelPlus)PrimaryWorkbook.GetAllDockingPanes(PaneType.UserKeyGroup).FirstOrDefault();
            return pane == null ? null : pane.Control as UserKeysControl;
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
