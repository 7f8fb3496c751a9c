using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Hbm.Api.Common;
using Perception.Common;
using Perception.Controls;
using Perception.Controls.Reboot_System;
using Perception.Controls.Dialogs.PrintSettings;
using Perception.Controls.ValueLogger;
using Perception.Core.Serialization;
using Perception.Dialogs;
using Perception.DXperience;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.ILO.Engine;
using Perception.Ipc;
using Perception.PowerWizard;
using Perception.Restrictions;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.Scripting;
using Perception.Settings.Controls;
using Perception.Tests.Cloud;
using Perception.UserKeys;
using Perception.UserKeys.Scripting;

namespace Perception.Tests.ProgramHost
{
    /// <summary>
    /// Runs one job of the main program as its Main sets it up (kernel, provider, main window) and prints
    /// "ok" or "failed: ..."; exit code 0 when the job did what it should.
    /// Jobs: workbench.pVWB, workbench.cVWB, menu, handover, preferences, gettingstarted, edrivelicence, startfile, fileopen,
    /// filenew, append, logconfig, clearlog, openinexcel, scriptmanager, formulasheet, sheets, userkeys, export, recentexperiments,
    /// saveexperimentas, navigationkeys, voicemark, experiment, definerpassword, changepassword, controlrestrictions, helprestricted,
    /// restrictionssave and restrictionsread (these two with the restrictions file after the job), usersheetedit, printsettingsfile;
    /// balance and reboot with the stand-in devices of the start setting.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            try
            {
                if (args.Length > 1)
                    RestrictionsManager.FileName = args[1];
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
                    case "recentexperiments": failure = RecentExperiments(workbook, Path.Combine(folder, "Run1.pNRF"), Path.Combine(folder, "Run2.pNRF")); break;
                    case "saveexperimentas": failure = SaveExperimentAs(workbook, Path.Combine(folder, "Run1.pNRF")); break;
                    case "append": failure = Append(workbook, Path.Combine(folder, "log.xml")); break;
                    case "logconfig": failure = LogConfiguration(workbook, Path.Combine(folder, "log.xml")); break;
                    case "clearlog": failure = ClearLog(workbook, Path.Combine(folder, "log.xml")); break;
                    case "openinexcel": failure = OpenInExcel(workbook, Path.Combine(folder, "log.xml")); break;
                    case "scriptmanager": failure = ScriptManager(workbook); break;
                    case "preferences": failure = Preferences(workbook); break;
                    case "gettingstarted": failure = GettingStarted(); break;
                    case "edrivelicence": failure = eDriveLicence(workbook); break;
                    case "formulasheet": failure = FormulaSheet(workbook); break;
                    case "sheets": failure = InMessageLoop(workbook, new string[0], count => SheetsSavedAndOpened(Path.Combine(folder, "sheets.pVWB"))); break;
                    case "userkeys": failure = InMessageLoop(workbook, new string[0], count => UserKeys(workbook, Path.Combine(folder, "keys.pVWB"))); break;
                    case "export": failure = Export(workbook, folder); break;
                    case "navigationkeys": failure = InMessageLoop(workbook, new string[0], count => NavigationKeys(workbook)); break;
                    case "balance": failure = InMessageLoop(workbook, new string[0], count => Balance()); break;
                    case "voicemark": failure = VoiceMark(workbook, Path.Combine(folder, "Active.pnrf")); break;
                    case "reboot": failure = InMessageLoop(workbook, new string[0], count => Reboot()); break;
                    case "experiment": failure = InMessageLoop(workbook, new string[0], count => ExperimentSavedAndClosed(Path.Combine(folder, "Test.pNRF"))); break;
                    case "loadexperiment": failure = InMessageLoop(workbook, new string[0], count => LoadExperimentMessage(Path.Combine(folder, "Test.pNRF"))); break;
                    case "definerpassword": failure = InMessageLoop(workbook, new string[0], count => DefinerPassword()); break;
                    case "changepassword": failure = InMessageLoop(workbook, new string[0], count => ChangePassword()); break;
                    case "controlrestrictions": failure = InMessageLoop(workbook, new string[0], count => ControlRestrictions()); break;
                    case "helprestricted": failure = InMessageLoop(workbook, new string[0], count => HelpRestricted(folder)); break;
                    case "restrictionssave": failure = InMessageLoop(workbook, new string[0], count => RestrictionsSaved()); break;
                    case "restrictionsread": failure = InMessageLoop(workbook, new string[0], count => RestrictionsRead()); break;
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

        /// <summary>
        /// Clicks Logfile > Enable in the main window's menu (on, then off): the value logger's manual entries switch, and the
        /// menu shows it, Enable checked and Append to log offered only while they are on.
        /// </summary>
        private static string Menu(Workbook workbook)
        {
            var enable = (ToolStripMenuItem)FindMenuItem(workbook, "Logfile", "Enable");
            if (enable == null)
                return "no Logfile > Enable in the menu";
            ValueLogger.Instance.AllowManualEntries = !enable.Checked;
            for (int click = 0; click < 2; click++)
            {
                bool before = ValueLogger.Instance.AllowManualEntries;
                enable.PerformClick();
                if (ValueLogger.Instance.AllowManualEntries == before)
                    return "handler not run";
                if (enable.Checked == before || FindMenuItem(workbook, "Logfile", "Append to log").Enabled == before)
                    return "menu shows manual entries " + (before ? "on" : "off");
            }
            return null;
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

        /// <summary>
        /// Two experiments loaded: File > LUExperiment lists them, the last first; choosing the other loads it as
        /// File > LoadExperiment does, its result message shown; Clear empties the list.
        /// </summary>
        private static string RecentExperiments(Workbook workbook, string first, string second)
        {
            return InMessageLoop(workbook, new string[0], count =>
            {
                if (count == 0)
                {
                    foreach (string file in new[] { first, second })
                    {
                        GlobalManager.Instance.InternalWorkbench.SaveInto(file);
                        Experiment.Instance.Load(file);
                    }
                    return string.Empty;
                }
                ToolStripItem[] items = RecentExperimentItems();
                if (items.Length < 3 || items[0].Text != second || items[1].Text != first || items.Last().Text != "Clear")
                    return "listed: " + string.Join(", ", items.Select(i => i.Text));
                string failure = ClickForDialog<Form>(items[1], message => message.Owner == PrimaryWorkbook ? null : "result message not owned by the main window");
                if (failure != null)
                    return failure;
                string active = RecordingSupport.Manager.OpenRecordings.ActiveRecording.FullPath;
                if (active != first)
                    return "active recording " + active;
                RecentExperimentItems().Last().PerformClick();
                items = RecentExperimentItems();
                return items.Length == 1 ? null : "left after Clear: " + items.Length;
            });
        }

        /// <summary>The items of File > LUExperiment as the sub menu shows them when it opens.</summary>
        private static ToolStripItem[] RecentExperimentItems()
        {
            var recent = (ToolStripMenuItem)FindMenuItem(PrimaryWorkbook, "File", "LUExperiment");
            var file = (ToolStripMenuItem)recent.OwnerItem;
            file.ShowDropDown();
            recent.ShowDropDown();
            ToolStripItem[] items = recent.DropDownItems.Cast<ToolStripItem>().ToArray();
            file.HideDropDown();
            return items;
        }

        /// <summary>An experiment loaded, File > SaveExperimentAs and its "..." open the file dialog for experiments.</summary>
        private static string SaveExperimentAs(Workbook workbook, string file)
        {
            return InMessageLoop(workbook, new string[0], count =>
            {
                if (count == 0)
                {
                    GlobalManager.Instance.InternalWorkbench.SaveInto(file);
                    Experiment.Instance.Load(file);
                    return string.Empty;
                }
                return ClickForDialog<Form>(FindMenuItem(PrimaryWorkbook, "File", "SaveExperimentAs"), saveCopy =>
                    ClickForDialog<Form>(Descendants(saveCopy).OfType<Button>().First(b => b.Text == "...").PerformClick, fileDialog =>
                        Descendants(fileDialog).OfType<ComboBox>().Any(c => c.Items.Cast<object>().Any(i => i.ToString() == "Experiments (*.pNRF)")) ? null : "no filter for experiments"));
            });
        }

        /// <summary>
        /// Logfile > Append to log (its progress dialog shown, no failure reported) twice: the log file holds two Log entries,
        /// each the time and the chosen pool entries' values and units (a value entry's own, a device reading's from its
        /// source); with overwrite on a third leaves two; with manual entries off nothing is added.
        /// </summary>
        private static string Append(Workbook workbook, string file)
        {
            var errors = new StringWriter();
            Trace.Listeners.Add(new TextWriterTraceListener(errors) { Filter = new EventTypeFilter(SourceLevels.Error) });
            ValueLogger logger = ValueLogger.Instance;
            PoolValue("Test.P", 12.5, "W");
            PoolValue("Test.u", 0.25, "%");
            logger.FileName = file;
            logger.PoolEntries = new StringCollection { "Test.P", "Test.u", "Hardware.Left.System.Recorders" };
            logger.OverWriteEntry = false;
            logger.AllowManualEntries = true;
            workbook.DXperience.MenuBars.UpdateToolBar(ToolBarType.Logbook);
            return InMessageLoop(workbook, new string[0], count =>
            {
                // The device's reading is published once the engine has connected it.
                if (DataManagerWrapper.DataManager.PoolEntries["Hardware.Left.System.Recorders"].DataSource == null)
                    return string.Empty;
                ToolStripItem append = FindMenuItem(PrimaryWorkbook, "Logfile", "Append to log");
                append.PerformClick();
                append.PerformClick();
                if (errors.ToString().Length > 0)
                    return errors.ToString();
                XmlNodeList entries = LogEntries(file);
                if (entries.Count != 2 || entries.Cast<XmlNode>().Any(e => e["Date_and_Time"].InnerText == "" || e["Test.P"].InnerText != "12.5"
                    || e["Test.P_Units"].InnerText != "W" || e["Test.u"].InnerText != "0.25" || e["Test.u_Units"].InnerText != "%"
                    || e["Hardware.Left.System.Recorders"].InnerText != "2"))
                    return "log: " + File.ReadAllText(file);
                logger.OverWriteEntry = true;
                append.PerformClick();
                logger.AllowManualEntries = false;
                Workbook.PerformManualLogEntry(PrimaryWorkbook);
                return LogEntries(file).Count == 2 ? null : "entries after overwrite and with manual entries off: " + LogEntries(file).Count;
            });
        }

        /// <summary>
        /// Logfile > Configuration lists the pool's entries; one checked, the file given, manual entries and overwrite on and
        /// OK: the value logger keeps them.
        /// </summary>
        private static string LogConfiguration(Workbook workbook, string file)
        {
            PoolValue("Test.P", 12.5, "W");
            ValueLogger logger = ValueLogger.Instance;
            logger.AllowManualEntries = logger.OverWriteEntry = false;
            logger.PoolEntries = new StringCollection();
            string failure = ClickForDialog<ValueLoggerDialog>(FindMenuItem(workbook, "Logfile", "Configuration"), dialog =>
            {
                var list = Descendants(dialog).OfType<CheckedListBox>().Single();
                if (!list.Items.Contains("Test.P"))
                    return "pool entry not offered";
                list.SetItemChecked(list.Items.IndexOf("Test.P"), true);
                Descendants(dialog).OfType<TextBox>().Single().Text = file;
                foreach (CheckBox box in Descendants(dialog).OfType<CheckBox>())
                    box.Checked = true;
                ((Button)dialog.AcceptButton).PerformClick();
                return null;
            });
            if (failure != null)
                return failure;
            return logger.FileName == file && logger.PoolEntries.Cast<string>().SequenceEqual(new[] { "Test.P" }) && logger.AllowManualEntries && logger.OverWriteEntry
                ? null : "not kept";
        }

        /// <summary>Logfile > Clear Log: the log file is left without entries.</summary>
        private static string ClearLog(Workbook workbook, string file)
        {
            ValueLogger.Instance.FileName = file;
            ValueLogger.Instance.Log(LogEntryType.Automatic, false, workbook);
            FindMenuItem(workbook, "Logfile", "Clear Log").PerformClick();
            return LogEntries(file).Count == 0 ? null : "entries left: " + LogEntries(file).Count;
        }

        /// <summary>Logfile > Open In Excel, the spreadsheet program not reachable: the user is told so, with the log file's name.</summary>
        private static string OpenInExcel(Workbook workbook, string file)
        {
            ValueLogger.Instance.FileName = file;
            return ClickForDialog<SimpleDialog>(FindMenuItem(workbook, "Logfile", "Open In Excel"), dialog =>
                dialog.Message.Contains("not available") && dialog.Message.Contains(file) ? null : dialog.Message);
        }

        private static void PoolValue(string name, double value, string unit)
        {
            DataSrcManager.PoolEntry entry = DataManagerWrapper.DataManager.PoolEntries[name];
            entry.EntryType = DataSrcManager.PoolEntryType.Value;
            entry.Value = value;
            entry.Unit = unit;
        }

        private static XmlNodeList LogEntries(string file)
        {
            var log = new XmlDocument();
            log.Load(file);
            return log.DocumentElement.SelectNodes("Log");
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
            return ClickForDialog(item.PerformClick, check);
        }

        /// <summary>Clicks; once its dialog (the newest modal form of the type) shows, checks it and closes it. "no dialog" when none showed.</summary>
        private static string ClickForDialog<T>(Action click, Func<T, string> check) where T : Form
        {
            string failure = "no dialog";
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Modal);
                if (dialog == null || !dialog.Visible || (FileDialog() != null && FileDialog() != dialog))
                    return;
                timer.Stop();
                failure = check(dialog);
                dialog.Close();
            };
            timer.Start();
            click();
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
        /// A CSV recording loaded as the active recording (its loader registered as the program does past its licence
        /// check), its two channels shown in a display of a "Sheet": File > ExportRecording into another folder writes
        /// the recording's names, units, times and values.
        /// </summary>
        private static string Export(Workbook workbook, string folder)
        {
            var lines = new List<string> { "Recording title:;run1", "Recording path:;" + folder, "Time format:;Relative", "Start time:;2024 45 13:05:30.5", "Time;Force;Current", "s;N;A" };
            for (int i = 0; i < 12; i++)
                lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:G15};{1:R};{2:R}", i * 0.001, 1.5 + i, -2.0 * i));
            string recording = Path.Combine(folder, "run1.csv");
            File.WriteAllLines(recording, lines);
            string exported = Path.Combine(folder, "export", "run1.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(exported));
            GlobalManager.Instance.RecordingManager.FileLoaders.RegisterLoader(new Perception.Recording.Loader.CSV.CSVRecordingLoader());
            return InMessageLoop(workbook, new string[0], count =>
            {
                if (count > 0)
                    return !File.Exists(exported) ? string.Empty : File.ReadAllLines(exported).Skip(4).SequenceEqual(lines.Skip(4)) ? null : "exported: " + File.ReadAllText(exported);
                RecordingSupport.Manager.OpenRecordings.OpenRecording(recording, "Active");
                ISheet sheet = SheetManager.Instance.Create(SheetManager.Instance.SheetTypes.First(t => t.FullName == "Perception.UserSheet"));
                GlobalManager.Instance.InternalWorkbench.AddSheetToParent(PrimaryWorkbook, sheet);
                var display = (Perception.Components.Display)((IUserSheet)sheet).AddComponent<IDisplay>();
                Perception.Components.DisplayHelper.AddTrace(display, 1, 1, "Active.Group1.Recorder1.Force");
                Perception.Components.DisplayHelper.AddTrace(display, 1, 1, "Active.Group1.Recorder1.Current");
                return ClickForDialog<Perception.ManagedExport.ExportFramework.Views.ExportDialog>(FindMenuItem(PrimaryWorkbook, "File", "ExportRecording"), dialog =>
                {
                    dialog.Controls.OfType<TextBox>().First().Text = Path.GetDirectoryName(exported);
                    dialog.AcceptButton.PerformClick();
                    return null;
                }) ?? string.Empty;
            });
        }

        /// <summary>
        /// Once the start setting's devices are connected, Control > Balance > Balance makes a channel with 0.25 V at its
        /// input read 0, and Balance Undo gives the 0.25 back.
        /// </summary>
        private static string Balance()
        {
            CtrlRecorders recorders = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.Recorders;
            if (recorders.Count < 2)
                return string.Empty;
            CtrlChannel channel = recorders[1].Channels[1];
            channel.ElectricalValue = 0.25;
            ToolStripItemCollection balance = ((ToolStripDropDownItem)FindMenuItem(PrimaryWorkbook, "Control", "Balance")).DropDownItems;
            balance.Cast<ToolStripItem>().Single(item => item.Text == "Balance").PerformClick();
            double zeroed = channel.GetElectricalValue();
            balance.Cast<ToolStripItem>().Single(item => item.Text == "Balance Undo").PerformClick();
            return zeroed == 0 && channel.GetElectricalValue() == 0.25 ? null : "balanced " + zeroed + ", undone " + channel.GetElectricalValue();
        }

        /// <summary>
        /// With a recording active (started 10 s ago) and a display on a "Sheet", Control > VoiceMark twice gives the display
        /// one voice mark, 10 s into the recording; the next voice mark key moves the display's cursor to it.
        /// </summary>
        private static string VoiceMark(Workbook workbook, string recording)
        {
            File.WriteAllText(recording, string.Empty);
            File.SetLastWriteTimeUtc(recording, DateTime.UtcNow.AddSeconds(-10));
            RecordingSupport.Manager.OpenRecordings.OpenRecording(recording, "Active");
            var sheet = (UserSheet)SheetManager.Instance.Create(typeof(UserSheet));
            GlobalManager.Instance.InternalWorkbench.AddSheetToParent(workbook, sheet);
            var display = (Components.Display)sheet.AddComponent<IDisplay>();
            // The display the user works in.
            ComponentManager.Instance.ActiveDisplay = display;
            return InMessageLoop(workbook, new string[0], count =>
            {
                ToolStripItem voiceMark = FindMenuItem(PrimaryWorkbook, "Control", "VoiceMark");
                voiceMark.PerformClick();
                voiceMark.PerformClick();
                List<double> marks = display.TimeDisplay.VoiceMarks;
                if (marks.Count != 1 || marks[0] < 10 || marks[0] > 15)
                    return "voice marks at " + string.Join(", ", marks);
                new GoToNextVoiceMarkScriptAction().RunAction(null);
                return display.TimeDisplay.GetCursorPosition(1) == marks[0] ? null : "cursor at " + display.TimeDisplay.GetCursorPosition(1);
            });
        }

        /// <summary>
        /// With a user key pane, Window > NavigationKeysProperties edits its display cursor keys: key 1 set to the next
        /// level crossing of 2.5 (OK) moves the active display's cursor to the next rising crossing at each press; the
        /// editor cancelled after another choice leaves the key as it was.
        /// </summary>
        private static string NavigationKeys(Workbook workbook)
        {
            FindMenuItem(workbook, "Window", "UserKeys AddNew").PerformClick();
            // No screen loads a recording into a display yet: the active display shows a recorded channel's samples
            // (1 s apart), rising through 2.5 at 3 s and 7 s.
            var display = new Components.Display("Recording");
            display.TimeDisplay.ActiveTrace = new TimeView.DTrace("Recording.Channel") { Samples = new double[] { 0, 1, 2, 3, 2, 1, 2, 3, 2 } };
            ComponentManager.Instance.ActiveDisplay = display;

            ToolStripItem properties = FindMenuItem(workbook, "Window", "NavigationKeysProperties");
            string failure = ClickForDialog<DisplayCursorKeysPropertiesForm>(properties, dialog =>
            {
                Descendants(dialog).OfType<ComboBox>().First(c => c.Items.Contains("Next Level Crossing")).SelectedItem = "Next Level Crossing";
                Button level = Descendants(dialog).OfType<Button>().First(b => b.Text == "Level / Position...");
                string levelFailure = ClickForDialog<PerceptionForm>(level.PerformClick, form =>
                {
                    Descendants(form).OfType<TextBox>().First().Text = "2.5";
                    form.AcceptButton.PerformClick();
                    return null;
                });
                ((Button)dialog.Controls.Find("btnOK", true)[0]).PerformClick();
                return levelFailure;
            });
            DisplayCursorKeysControl keys = Descendants(UserKeysPane()).OfType<DisplayCursorKeysControl>().First();
            UserKeysPane().SelectedTab = (TabPage)keys.Parent;
            var key = (DisplayCursorKeyButton)keys.KeyContainer.Buttons[0];
            key.PerformClick();
            if (failure != null || display.TimeDisplay.GetCursorPosition(1) != 3.0)
                return failure ?? "cursor at " + display.TimeDisplay.GetCursorPosition(1);

            failure = ClickForDialog<DisplayCursorKeysPropertiesForm>(properties, dialog =>
            {
                Descendants(dialog).OfType<ComboBox>().First(c => c.Items.Contains("Previous Trigger")).SelectedItem = "Previous Trigger";
                return null;
            });
            key.PerformClick();
            return failure ?? (display.TimeDisplay.GetCursorPosition(1) == 7.0 ? null : "after Cancel, cursor at " + display.TimeDisplay.GetCursorPosition(1));
        }

        /// <summary>
        /// Once the start setting's devices are connected, Control > Reboot lists both; with Left checked, OK reboots the
        /// Left device through the engine and its driver, and leaves Right alone.
        /// </summary>
        private static string Reboot()
        {
            if (GlobalManager.Instance.AcquisitionSystem.MainFrames.Count < 2)
                return string.Empty;
            string failure = ClickForDialog<RebootSystemsForm>(FindMenuItem(PrimaryWorkbook, "Control", "Reboot"), dialog =>
            {
                CheckedListBox mainFrames = dialog.Controls.OfType<CheckedListBox>().Single();
                string[] names = mainFrames.Items.Cast<CtrlMainFrame>().Select(m => m.Name).ToArray();
                if (names.Length != 2)
                    return "listed: " + string.Join(", ", names);
                mainFrames.SetItemChecked(Array.IndexOf(names, "Left"), true);
                dialog.AcceptButton.PerformClick();
                return null;
            });
            // The driver waits for the rebooted device to come back: the engine's end stops it.
            GlobalManager.Instance.AcquisitionSystem.Dispose();
            string reboots = string.Join(", ", DaqEnvironment.GetInstance().NetworkDevices.Select(d => d.Name + " " + d.RebootCount));
            return failure ?? (reboots == "Left 1, Right 0" ? null : "reboots: " + reboots);
        }

        /// <summary>
        /// An experiment (a recording file holding a workbench) loaded, changed and saved; File > CloseExperiment closes
        /// its recording; loaded again, it shows the change.
        /// </summary>
        private static string ExperimentSavedAndClosed(string file)
        {
            SaveBench(file);
            Experiment.Instance.Load(file);
            PrimaryWorkbook.UserName = "changed";
            if (!GlobalManager.Instance.SaveActiveOpenExperiment())
                return "not saved";
            FindMenuItem(PrimaryWorkbook, "File", "CloseExperiment").PerformClick();
            if (RecordingSupport.Manager.OpenRecordings.ActiveRecording != null)
                return "not closed";
            Experiment.Instance.Load(file);
            return PrimaryWorkbook.UserName == "changed" ? null : "loaded as " + PrimaryWorkbook.UserName;
        }

        /// <summary>
        /// File > LoadExperiment of an experiment file, the file dialog answered: the load's result message shows, owned by
        /// the main window, which keeps its window and shows the experiment's workbench.
        /// </summary>
        private static string LoadExperimentMessage(string file)
        {
            Workbook mainWindow = PrimaryWorkbook;
            SaveBench(file);
            Form owner = null;
            AnswerFileDialog(file);
            string failure = Dialogs(new[] { "File", "LoadExperiment" }, form =>
            {
                if (!DialogDriver.MessageBox(Application.ProductName, DialogResult.OK)(form))
                    return false;
                owner = form.Owner;
                return true;
            });
            if (failure != null || owner != mainWindow || owner.IsDisposed)
                return failure ?? "message owned by " + (owner == null ? "none" : owner.IsDisposed ? "a closed window" : owner.Text);
            return PrimaryWorkbook == mainWindow && mainWindow.UserName == "Bench A" ? null : "main window " + PrimaryWorkbook.UserName;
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

        /// <summary>
        /// Definer > SetPassword "abc"; File > Definer Mode: "wrong" is told and the password dialog stays, "abc" goes on to
        /// the licence check, which the key stand-in refuses.
        /// </summary>
        private static string DefinerPassword()
        {
            string failure = Dialogs(new[] { "Definer", "SetPassword", "File", "Definer Mode" },
                Typed<SetRestrictionsPasswordForm>(DialogResult.OK, "abc"),
                Typed<EnterRestrictionsPasswordForm>(DialogResult.OK, "wrong"),
                DialogDriver.MessageBox(Application.ProductName, DialogResult.OK),
                Typed<EnterRestrictionsPasswordForm>(DialogResult.OK, "abc"));
            if (failure != null)
                return failure;
            object licence = typeof(GlobalManager).GetField("m_bDefinerModeAllowed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GlobalManager.Instance);
            return licence != null && !GlobalManager.Instance.DefinerMode ? null : "licence not asked";
        }

        /// <summary>Definer > ChangePassword with a wrong old password is told and the dialog stays; with the right one it changes.</summary>
        private static string ChangePassword()
        {
            string failure = Dialogs(new[] { "Definer", "SetPassword", "Definer", "ChangePassword" },
                Typed<SetRestrictionsPasswordForm>(DialogResult.OK, "abc"),
                Typed<ChangeRestrictionsPasswordForm>(DialogResult.OK, "bad", "xyz"),
                DialogDriver.MessageBox(Application.ProductName, DialogResult.OK),
                Typed<ChangeRestrictionsPasswordForm>(DialogResult.OK, "abc", "xyz"));
            RestrictionsPassword password = GlobalManager.Instance.RestrictionsManager.RestrictionsPassword;
            return failure ?? (password.Check("xyz") && !password.Check("abc") ? null : "password not changed");
        }

        /// <summary>
        /// Definer > SetUpControlRestrictions lists the power wizard's restriction IDs; SaveSetup picked is restricted under its
        /// ID, as the power wizard's components read the restriction of an item (the ID base with no callback is 0). A component
        /// on the diagnostics sheet gets that sheet's base ID, so the setpoint map's item of the same tag stays unrestricted
        /// there; on a "Sheet", which tells no base, it gets -1.
        /// </summary>
        private static string ControlRestrictions()
        {
            var listed = new List<string>();
            string failure = Dialogs(new[] { "Definer", "SetUpControlRestrictions" }, Checked<ControlRestrictionsSetupForm>("SaveSetup", listed));
            if (failure != null || !listed.SequenceEqual(Enum.GetNames(typeof(PowerWizardRestrictionID))))
                return failure ?? "listed: " + string.Join(", ", listed);
            IRestrictionsManager restrictions = GlobalManager.Instance.RestrictionsManager;
            if (restrictions.GetRestriction((int)PowerWizardRestrictionID.SaveSetup) == RestrictionsType.None)
                return "not restricted";
            int onDiagnostics = BaseRestrictionsID(SheetManager.Instance.Create(SheetManager.Instance.SheetTypes.Single(t => t.Namespace == "Perception.Sheets.Diagnostics.Status")));
            int onUserSheet = BaseRestrictionsID(SheetManager.Instance.Create(typeof(UserSheet)));
            return onDiagnostics == 720896 && onUserSheet == -1 && restrictions.GetRestriction(onDiagnostics + (int)SetpointMapRestrictionsID.Properties) == RestrictionsType.None
                ? null : "base IDs " + onDiagnostics + ", " + onUserSheet;
        }

        /// <summary>The base restriction ID that a component on the sheet gets from the program, as its builder hands it on.</summary>
        private static int BaseRestrictionsID(ISheet sheet)
        {
            var image = new Components.Image();
            ((Control)sheet).Controls.Add(image);
            new Components.ComponentBuilder(image).WithRestrictions();
            return image.RestrictionsID_Callback.GetRestrictionsID(image);
        }

        /// <summary>
        /// F1 in the main window (WM_HELP as Windows hands it to the window) opens the manual (here the missing reader's message);
        /// with Help > ViewHelp restricted in the menu restrictions the item is hidden and F1 opens nothing; in the definer mode
        /// (its licence check passed) the restricted item is shown again, shaded.
        /// </summary>
        private static string HelpRestricted(string folder)
        {
            File.WriteAllText(Path.Combine(folder, "A02689 User Manual.pdf"), "%PDF");
            Environment.SetEnvironmentVariable(Perception.Common.Helpers.InstallHelper.EnglishManualsVariable, folder);
            if (HelpMessagesOnF1() != 1)
                return "no help on F1";
            string failure = Dialogs(new[] { "Definer", "SetUpMenuRestrictions" }, Checked<MenuRestrictionsSetupForm>("Menu_Help_ViewHelp", new List<string>()));
            ToolStripItem viewHelp = FindMenuItem(PrimaryWorkbook, "Help", "ViewHelp");
            if (failure != null || viewHelp.Available)
                return failure ?? "ViewHelp still shown";
            if (HelpMessagesOnF1() != 0)
                return "help opened on F1";
            typeof(GlobalManager).GetField("m_bDefinerMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GlobalManager.Instance, true);
            GlobalManager.Instance.FireDefinerModeChanged();
            return viewHelp.Available && viewHelp.BackColor == System.Drawing.Color.LightGray ? null : "not shown shaded in the definer mode";
        }

        /// <summary>The message boxes shown when the main window gets WM_HELP.</summary>
        private static int HelpMessagesOnF1()
        {
            Func<Form, bool> anyMessage = form =>
            {
                if (form.GetType().Name != "MessageBoxForm")
                    return false;
                form.DialogResult = DialogResult.OK;
                return true;
            };
            using (var driver = new DialogDriver(anyMessage))
            {
                PrimaryWorkbook.Activate();
                var message = Message.Create(PrimaryWorkbook.Handle, 83, IntPtr.Zero, IntPtr.Zero);
                typeof(Workbook).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(PrimaryWorkbook, new object[] { message });
                return 1 - driver.Remaining;
            }
        }

        /// <summary>
        /// Help > ViewHelp restricted and the password "abc" set; File > Definer Mode, "abc" and New password..., "abc" again and
        /// Yes to keep it: both are written to the restrictions file.
        /// </summary>
        private static string RestrictionsSaved()
        {
            string failure = Dialogs(new[] { "Definer", "SetUpMenuRestrictions", "Definer", "SetPassword", "File", "Definer Mode" },
                Checked<MenuRestrictionsSetupForm>("Menu_Help_ViewHelp", new List<string>()),
                Typed<SetRestrictionsPasswordForm>(DialogResult.OK, "abc"),
                Typed<EnterRestrictionsPasswordForm>(DialogResult.Yes, "abc"),
                Typed<SetRestrictionsPasswordForm>(DialogResult.OK, "abc"),
                DialogDriver.MessageBox(Application.ProductName, DialogResult.Yes));
            return failure ?? (File.Exists(RestrictionsManager.FileName) ? null : "no restrictions file");
        }

        /// <summary>The program started again: Help > ViewHelp is hidden and the password "abc" is asked for.</summary>
        private static string RestrictionsRead()
        {
            RestrictionsPassword password = GlobalManager.Instance.RestrictionsManager.RestrictionsPassword;
            if (FindMenuItem(PrimaryWorkbook, "Help", "ViewHelp").Available)
                return "ViewHelp shown";
            return password.PasswordRequired && password.Check("abc") ? null : "password not kept";
        }

        /// <summary>Clicks the menu items (menu and caption in pairs) in turn; the dialogs they open are answered by the steps, all of them.</summary>
        private static string Dialogs(string[] items, params Func<Form, bool>[] steps)
        {
            using (var driver = new DialogDriver(steps))
            {
                for (int i = 0; i < items.Length; i += 2)
                    FindMenuItem(PrimaryWorkbook, items[i], items[i + 1]).PerformClick();
                return driver.Remaining == 0 ? null : driver.Remaining + " dialogs not shown";
            }
        }

        /// <summary>
        /// A step: the texts into the password boxes (left to right) of the dialog of the type, then the answer, given from the dialog's own loop
        /// (a refusal shows its message there, where the driver answers it).
        /// </summary>
        private static Func<Form, bool> Typed<T>(DialogResult answer, params string[] texts) where T : Form
        {
            return form =>
            {
                if (form.GetType() != typeof(T))
                    return false;
                TextBox[] boxes = form.Controls.OfType<TextBox>().OrderBy(b => b.Left).ToArray();
                for (int i = 0; i < texts.Length; i++)
                    boxes[i].Text = texts[i];
                form.BeginInvoke((Action)(() => form.DialogResult = answer));
                return true;
            };
        }

        /// <summary>A step: the restrictions setup form of the type lists its items (into listed), the one named is checked, the form closed.</summary>
        private static Func<Form, bool> Checked<T>(string item, List<string> listed) where T : Form
        {
            return form =>
            {
                if (form.GetType() != typeof(T))
                    return false;
                CheckedListBox list = form.Controls.OfType<CheckedListBox>().Single();
                listed.AddRange(list.Items.Cast<object>().Select(i => i.ToString()));
                list.SetItemChecked(listed.IndexOf(item), true);
                form.Close();
                return true;
            };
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
