/*
 * Runs an interactive upload of either the Perception diagnostics folder or user-chosen files as a
 * small state machine. Start loops over EState, and each dialog method returns the report and also
 * sets currentState to choose the next step, or Done to end. When the connectivity check passes,
 * PerformUpload sends the report through ReportUploader; otherwise it saves the report to a
 * removable device through ReportSaver. While either task runs, a modal ProgressForm is shown:
 * ReportUploader_ProgressChanged feeds it text and step states, and a 100 ms timer polls
 * UploadTask or SaveTask to show the finish state or an error. StartUI or RetryUpload must run
 * first, because they create the progress form and timer that the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Perception.Cloud.Interfaces;
using Perception.Cloud.SoftwareUpdate;
using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;

namespace Perception.Cloud.GUI
{
    public class UserInterface
    {
        /// <summary>
        /// Default endpoint. It is used when the arguments carry no UploadUrl, and for reports that
        /// RetryUpload builds without recovered arguments.
        /// </summary>
        private const string azureURL = "https://uploadsas.example/api/request/uploadtool/";
        /// <summary>
        /// Recomputed on each read as CommonApplicationData, then the company name, then
        /// Perception\Diagnostics. GetPerceptionData queues this whole folder.
        /// </summary>
        private static string PerceptionDiagnosticsFolder
        {
            get
            {
                var documentFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                documentFolder = Path.Combine(documentFolder, Application.CompanyName);
                documentFolder = Path.Combine(documentFolder, "Perception", "Diagnostics");
                return documentFolder;
            }
        }
        /// <summary>
        /// Computed once per instance and passed to every form as its title.
        /// </summary>
        internal readonly string titleText = BuildTitle();
        /// <summary>
        /// Guards _progressText and _progressValue, because SetProgress writes them on whatever
        /// thread raises progress events and UpdateProgress reads them on the UI thread.
        /// </summary>
        private object _lock = new object();
        private string _progressText = string.Empty;
        private IWin32Window owner;
        private SELDAVIKReport targetReport;
        private ToolArguments applicationArguments;
        private ProgressForm progress;
        /// <summary>
        /// Set when an online upload starts and polled by ProgressTimer_Elapsed; seeing it finished
        /// ends the polling.
        /// </summary>
        private Task<SELDAVIKReportUploader.UploadResult> UploadTask;
        /// <summary>
        /// Set only for offline saves, and polled the same way as UploadTask.
        /// </summary>
        private Task<bool> SaveTask;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so UI work in the handler
        /// goes through InvokeOnUI. It stays disabled until an upload or save starts.
        /// </summary>
        private System.Timers.Timer ProgressTimer;
        /// <summary>
        /// Steps of the Start loop. Each step's handler sets the next state.
        /// </summary>
        private enum EState
        {
            DataType,
            Files,
            Contact,
            Upload,
            Done
        }
        /// <summary>
        /// Shared between Start and the dialog methods, which write it to choose the next step.
        /// </summary>
        private EState currentState;
        /// <summary>
        /// Last choice made in the data-type dialog. It also picks the preselected radio button and
        /// where the contact dialog's back button leads.
        /// </summary>
        private DataTypeForm.UploadDataType gatherDataType;
        private ReportUploader reportUploader;
        /// <summary>
        /// Percentage shown in the bar. SetProgress either replaces it or adds to it.
        /// </summary>
        private int _progressValue;
        internal static string BuildTitle()
        {
            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return $"Cloud Upload Tool {versionInfo.FileMajorPart}.{versionInfo.FileMinorPart,0}.{versionInfo.FileBuildPart,0}";
        }
        public UserInterface(ToolArguments arguments)
        {            
            Perception.Core.ExtensionMethods.UIInvokers.Initialize();
            // With no arguments, the tool asks for the data type and contact details itself and
            // uses a fresh GUID as the report id.
            if (arguments == null)
            {
                arguments = new ToolArguments();
                arguments.PerceptionData = false;
                arguments.ShowDataTypeDialog = true;
                arguments.ShowContactInfoDialog = true;
                arguments.ReportId = Guid.NewGuid().ToString();
            }
            // Only a null UploadUrl falls back to the default; an empty string is kept.
            if (arguments.UploadUrl == null)
            {
                arguments.UploadUrl = azureURL;
            }
            //we havent made the container name a valid string yet
            arguments.ReportId = arguments.ReportId.Trim(new[] { '{', '}' });

            // The report is built after trimming, so it sees the cleaned id.
            targetReport = new SELDAVIKReport(arguments);
            applicationArguments = arguments;
        }
        /// <summary>
        /// Runs the whole flow synchronously and returns only when Start reaches Done, including
        /// after the modal progress dialog closes.
        /// </summary>
        public void StartUI(IWin32Window owner)
        {
            this.owner = owner;
            progress = new ProgressForm(titleText);
            ProgressTimer = new System.Timers.Timer();
            ProgressTimer.Interval = 100;
            ProgressTimer.Elapsed += ProgressTimer_Elapsed;
            Start(applicationArguments.ShowDataTypeDialog, applicationArguments.ShowCustomDataDialog, applicationArguments.ShowContactInfoDialog, applicationArguments.PerceptionData);
        }
        /// <summary>
        /// Wait(1) blocks for at most 1 ms, so a tick acts only once the task has finished.
        /// Disabling the timer first means each result is handled once.
        /// </summary>
        private void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if ((UploadTask != null) && UploadTask.Wait(1))
            {
                ProgressTimer.Enabled = false;
                if (UploadTask.Result == SELDAVIKReportUploader.UploadResult.SUCCESS)
                {
                    //invoke this back onto the ui thread, otherwise cross thread invocation exception will be thrown
                    this.progress.InvokeOnUI(() =>
                    {
                        // The finish state shows the report identifier and the contact address
                        // taken from the metadata.
                        progress.SetFinishState(targetReport.ReportIdentifier, targetReport.Metadata.GetValue(cContactAddress));
                    });
                }
                else
                {
                    MessageBox.Show(owner, "Error occured during upload", "Error");
                }
            }
            // Same pattern for the offline save. The finish state is set only when the progress
            // form already has a window handle.
            if ((SaveTask != null) && SaveTask.Wait(1))
            {
                ProgressTimer.Enabled = false;
                if (SaveTask.Result)
                {
                    if (progress.IsHandleCreated)
                    {
                        this.progress.InvokeOnUI(() =>
                        {
                            progress.SetFileSavingFinishState();
                        });
                    }
                }
                else
                {
                    MessageBox.Show(owner, "Error saving data", "Error");
                }
            }
        }
        /// <summary>
        /// Adds 0 to the value, so only the text changes and the bar stays where it is.
        /// </summary>
        private void SetProgress(string text)
        {
            SetProgress(text, 0, true);
        }
        /// <summary>
        /// Runs on the UI thread. It reads both values under the lock, so the text and bar shown
        /// come from the same update.
        /// </summary>
        private void UpdateProgress()
        {
            lock (_lock)
            {
                progress.SetProgressText(_progressText);
                progress.SetProgress(_progressValue, false);
            }
                    }
        /// <summary>
        /// With increment the value is added, otherwise it replaces the current one. For example,
        /// UPLOADING at 100 sets the bar to 100, and a later SetProgress("Done") adds 0, so it
        /// stays at 100.
        /// </summary>
        private void SetProgress(string text, int value, bool increment)
        {
            lock (_lock)
            {
                this._progressText = text;
                if (increment)
                {
                    _progressValue += value;
                }
                else
                {
                    _progressValue = value;
                }
            }
            // Values are stored before the UI call, so several quick updates may display only the
            // latest pair.
            this.progress.InvokeOnUI(this.UpdateProgress);
        }
        /// <summary>
        /// Loops until Done. A handler that leaves the state unchanged makes the same step run
        /// again; for example, closing the data-type dialog with neither OK nor Cancel shows it
        /// once more.
        /// </summary>
        private void Start(bool dataTypeDialog, bool customDataDialog, bool contactInfoDialog, bool perceptionData)
        {
            currentState = EState.DataType;
            while (currentState != EState.Done)
            {
                switch (currentState)
                {
                    case EState.DataType:
                        DetermineDataType(dataTypeDialog, customDataDialog, perceptionData);
                        break;
                    case EState.Files:
                        // Returns null when the user declines to retry an empty selection; in that
                        // case the state is already Done.
                        targetReport = GetCustomData(targetReport);
                        break;
                    case EState.Contact:
                        // Uploading requires a report with queued files. With none, for example a
                        // missing diagnostics folder, the flow goes back to file selection if that
                        // dialog is allowed, and otherwise warns and exits.
                        if ((targetReport != null) && (targetReport.QueuedFiles.Count > 0))
                        {
                            if (contactInfoDialog)
                            {
                                targetReport = ShowCustomerDataDialog(targetReport);
                            }
                            else
                            {
                                // Skipping the contact dialog also skips the default metadata it
                                // would add.
                                currentState = EState.Upload;
                            }
                        }
                        else if (customDataDialog)
                        {
                            currentState = EState.Files;
                        }
                        else
                        {
                            MessageBox.Show(owner, "No files to upload defined. Exiting", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            currentState = EState.Done;
                        }
                        break;
                    case EState.Upload:
                        // The flow ends after a single upload or save attempt, whatever its
                        // outcome.
                        PerformUpload(targetReport);
                        currentState = EState.Done;
                        break;
                    case EState.Done:
                        break;
                }
            }
        }
        /// <summary>
        /// The data-type dialog appears only when it is requested and neither data-kind flag
        /// already decides. Otherwise custom data wins over Perception data; with neither flag, the
        /// flow goes straight to the contact step, which needs files already queued from the
        /// arguments.
        /// </summary>
        private void DetermineDataType(bool dataTypeDialog, bool customDataDialog, bool perceptionData)
        {
            bool unspecifiedFlags = (dataTypeDialog && !perceptionData && !customDataDialog);
            if (unspecifiedFlags)
            {
                gatherDataType = ShowDataTypeDialog();
                if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
                {
                    // Clears entries from the arguments, so the file dialog opens without
                    // predefined files.
                    targetReport.ResetEntries();
                    currentState = EState.Files;
                }
                else if (gatherDataType == DataTypeForm.UploadDataType.PerceptionData)
                {
                    // May return null; the Contact step handles that case.
                    targetReport = GetPerceptionData(targetReport);
                    currentState = EState.Contact;
                }
            }
            else
            {
                if (customDataDialog)
                {
                    currentState = EState.Files;
                }
                else if (perceptionData)
                {
                    targetReport = GetPerceptionData(targetReport);
                    currentState = EState.Contact;
                }
                else
                {
                    currentState = EState.Contact;
                }
            }
        }
        /// <summary>
        /// The earlier choice picks the radio button, so coming back keeps the selection:
        /// CustomData maps to false and anything else to true. Any result other than OK returns
        /// None, and only Cancel also ends the flow.
        /// </summary>
        private DataTypeForm.UploadDataType ShowDataTypeDialog()
        {
            DataTypeForm dataTypeForm = new DataTypeForm(titleText);
            if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
            {
                dataTypeForm.SetRadioButton(false);
            }
            else
            {
                dataTypeForm.SetRadioButton(true);
            }
            using (dataTypeForm)
            {
                DialogResult dr = dataTypeForm.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    return dataTypeForm.SelectedDataType;
                }
                else if (dr == DialogResult.Cancel)
                {
                    currentState = EState.Done;
                }
                return DataTypeForm.UploadDataType.None;
            }
        }
        /// <summary>
        /// Separate entry point for an earlier offline dataset. It builds its own progress form and
        /// timer but uses owner, which only StartUI sets. Saved arguments, if present, rebuild the
        /// report. Otherwise a new report with a fresh GUID queues dataPath and asks for contact
        /// details.
        /// </summary>
        public void RetryUpload(string dataPath)
        {
            progress = new ProgressForm(titleText);
            ProgressTimer = new System.Timers.Timer();
            ProgressTimer.Interval = 100;
            ProgressTimer.Elapsed += ProgressTimer_Elapsed;
            DialogResult retry = MessageBox.Show(owner, "An uncompleted (offline) upload was detected (CloudDataset.zip). Would you like to try and upload the file now?", "Cloud Upload Tool - Uncompleted upload detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (retry == DialogResult.Yes)
            {
                if (this.CheckAzureConnection())
                {
                    // The path is relative to the working directory.
                    ToolArguments recoveredArguments = File.Exists("CloudDataset.xml") ? ToolArguments.Deserialize(File.ReadAllText("CloudDataset.xml")) : null;
                    if (File.Exists("CloudDataset.xml"))
                    {
                        // Deleted right after reading and before the upload, so a later retry no
                        // longer finds it.
                        File.Delete("CloudDataset.xml");
                    }
                    if (recoveredArguments != null)
                    {
                        targetReport = new SELDAVIKReport(recoveredArguments);
                    }
                    else
                    {
                        var reportId = Guid.NewGuid();
                        targetReport = new SELDAVIKReport(azureURL, reportId.ToString());
                        targetReport.AddFileEntry(dataPath);
                        targetReport = ShowCustomerDataDialog(targetReport);
                        // Only the contact dialog's OK sets Upload; back, cancel or any other
                        // result ends here.
                        if ((targetReport == null) || (currentState != EState.Upload))
                        {
                            return;
                        }
                        }
                    using (ReportUploader reportUploader = new ReportUploader(targetReport))
                    {
                        reportUploader.ProgressChanged += ReportUploader_ProgressChanged;
                        ProgressTimer.Enabled = true;
                        // Marks this upload as coming from an offline dataset; PerformUpload
                        // writes "Online" instead.
                        targetReport.Metadata.AddMetadata("UploadState", "Offline");
                        UploadTask = reportUploader.PerformUpload();
                        // Blocks until the progress form closes; the timer handles completion
                        // meanwhile. The uploader is disposed afterwards.
                        progress.ShowDialog();
                    }
                }
                else
                {
                    DialogResult dr = MessageBox.Show(owner, "The SELDAVIK Cloud could not be reached. Try again?", "Retry Upload?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        // Each "Yes" repeats the whole method with a new progress form and timer.
                        RetryUpload(dataPath);
                    }
                }
            }                       
        }
        private bool PerformUpload(SELDAVIKReport newReport)
        {
            bool result = false;
            if (newReport != null)
            {
                //check azure connection
                if (CheckAzureConnection())
                {
                    // Stored in the field as well as used in the using block, so it is disposed
                    // when the progress dialog closes.
                    using (reportUploader = new ReportUploader(newReport))
                    {
                        reportUploader.ProgressChanged += ReportUploader_ProgressChanged;
                        ProgressTimer.Enabled = true;
                        // In the flow from Start, targetReport and newReport are the same object.
                        targetReport.Metadata.AddMetadata("UploadState", "Online");                                                        
                        UploadTask = reportUploader.PerformUpload();
                        progress.ShowDialog(owner);
                    }
                }
                else
                {
                    // Offline path: adds up the queued sizes so the user knows how much space the
                    // device needs. GetFiles without options lists only a directory's top level,
                    // so a folder with files of 1000 and 500 bytes plus a 200-byte file gives
                    // 1700.
                    long totalFileSize = 0;
                    foreach (var path in newReport.QueuedFiles)
                    {
                        var attributes = File.GetAttributes(path);
                        if (attributes.HasFlag(FileAttributes.Directory))
                        {
                            var di = new DirectoryInfo(path);
                            totalFileSize += di.GetFiles().Sum(x => x.Length);
                        }
                        else
                        {
                            var fi = new FileInfo(path);
                            totalFileSize += fi.Length;
                        }
                    }
                    var fileSize = totalFileSize.ConvertToBytes();
                    DialogResult offlineResult = MessageBox.Show(owner, $"The application could not connect to the SELDAVIK Cloud, continuing in offline mode. \r\r Please select a removable storage device to allow uploading via another (online) PC. The content created on the storage device includes an executable “CloudUploadTool.exe” to facilitate this. Run this included executable on the online PC to finish the upload process. \r\r Required storage space: {fileSize}B", "Cloud Upload Tool - No SELDAVIK Cloud connection", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (offlineResult == DialogResult.OK)
                    {
                        using (ReportSaver reportSaver = new ReportSaver())
                        {
                            reportSaver.ProgressChanged += ReportUploader_ProgressChanged;
                            ProgressTimer.Enabled = true;
                            SaveTask = reportSaver.SaveReport(newReport, true);
                            // Saving shows only the text and bar, yet uses the same progress
                            // handler and timer as an upload.
                            this.progress.HideSteps();
                            progress.ShowDialog(owner);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Metadata keys. The contact address appears in the finish state, and all three get
        /// defaults when the contact dialog returns no entries.
        /// </summary>
        private const string cContactAddress = "ContactAddress";
        private const string cSELDAVIKReference = "SELDAVIKReference";
        private const string cDateTime = "ReportDateTime";
        /// <summary>
        /// Shows a non-modal notice while the blocking connectivity check runs, then closes it and
        /// returns the check's result.
        /// </summary>
        private bool CheckAzureConnection()
        {
            bool serverConnection = false;
            AzureConnectionCheckForm connectionForm = new AzureConnectionCheckForm(titleText);
            SELDAVIKCloudManager manager = new SELDAVIKCloudManager();
            connectionForm.Show(owner);
            serverConnection = manager.CheckConnectivity();
            connectionForm.Close();
            return serverConnection;            
        }
        /// <summary>
        /// Queues the diagnostics folder. If it is missing, shows the error and returns null, which
        /// callers treat as nothing to upload.
        /// </summary>
        private SELDAVIKReport GetPerceptionData(SELDAVIKReport report)
        {            
            if (Directory.Exists(PerceptionDiagnosticsFolder))
            {
                report.AddDirectoryEntry(PerceptionDiagnosticsFolder, true);
            }
            else
            {
                MessageBox.Show(owner, string.Format("Error! No Perception \"diagnostic\" folder exists at the expected location ({0}).", PerceptionDiagnosticsFolder), "Error");
                report = null;
                return null;
            }           
            return report;
        }
        private SELDAVIKReport GetCustomData(SELDAVIKReport report)
        {
            report = ShowFileSelectionDialog(report);
            return report;
        }
        /// <summary>
        /// The dialog is prefilled from the queue, and the queue is then cleared whatever the
        /// result. OK with entries moves to Contact. OK with none asks to retry: Yes recurses, No
        /// ends with null. Back (No) returns to DataType, and Cancel ends.
        /// </summary>
        private SELDAVIKReport ShowFileSelectionDialog(SELDAVIKReport report)
        {
            FileSelectionForm fileForm = new FileSelectionForm(titleText);
            using (fileForm)
            {
                fileForm.AddPredefinedFiles(report.QueuedFiles);
                DialogResult dr = fileForm.ShowDialog();
                // Rebuilding from the selection avoids duplicating prefilled entries. It also
                // leaves the report empty after back or cancel.
                report.ResetEntries();
                if (dr == DialogResult.OK)
                {
                    if ((fileForm.SelectedFiles.Count > 0) || (fileForm.SelectedDirectories.Count > 0))
                    {
                        foreach (string path in fileForm.SelectedFiles)
                        {
                            report.AddFileEntry(path);
                        }
                        foreach (string path in fileForm.SelectedDirectories)
                        {
                            report.AddDirectoryEntry(path, true);
                        }                                                
                        currentState = EState.Contact;
                    }
                    else
                    {
                        DialogResult emptyContent = MessageBox.Show(owner, "Application cannot continue with no files selected. Retry?", "No files selected", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (emptyContent == DialogResult.Yes)
                        {
                            // The inner call sets currentState itself.
                            report = ShowFileSelectionDialog(report);
                        }
                        else
                        {
                            currentState = EState.Done;
                            return null;
                        }
                    }
                }
                else if (dr == DialogResult.No)
                {
                    currentState = EState.DataType;
                }
                else if (dr == DialogResult.Cancel)
                {                   
                    fileForm.Close();
                    currentState = EState.Done;
                }
            }
            return report;
        }
        /// <summary>
        /// OK copies every entered metadata pair. With none entered, it adds defaults only for
        /// missing keys: the date is year, two-digit month and day, "-", then two-digit hour,
        /// minute and second in local 24-hour time.
        /// </summary>
        private SELDAVIKReport ShowCustomerDataDialog(SELDAVIKReport report)
        {
            CustomerDataForm dataForm = new CustomerDataForm(titleText);
            using (dataForm)
            {
                DialogResult dr = dataForm.ShowDialog();
                switch (dr)
                {
                    case DialogResult.OK:
                        if (dataForm.Metadata.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> item in dataForm.Metadata)
                            {
                                report.Metadata.AddMetadata(item.Key, item.Value);
                            }
                        }
                        else
                        {
                            if (!report.Metadata.MetadataList.ContainsKey(cContactAddress))
                            {
                                report.Metadata.AddMetadata(cContactAddress, "no e-mail address specified");
                            }
                            if (!report.Metadata.MetadataList.ContainsKey(cSELDAVIKReference))
                            {
                                report.Metadata.AddMetadata(cSELDAVIKReference, "no SELDAVIK contact specified");
                            }
                            if (!report.Metadata.MetadataList.ContainsKey(cDateTime))
                            {
                                DateTime time = DateTime.Now;
                                report.Metadata.AddMetadata(cDateTime, String.Format("{0}{1:00}{2:00}-{3:00}{4:00}{5:00}", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second));
                            }
                        }
                        currentState = EState.Upload;
                        break;
                    // Back leads to file selection for custom data, to the data-type dialog for
                    // Perception data, and otherwise ends; the report is returned unchanged.
                    case DialogResult.No:
                        if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
                        {
                            currentState = EState.Files;
                        }
                        else if (gatherDataType == DataTypeForm.UploadDataType.PerceptionData)
                        {
                            currentState = EState.DataType;
                        }
                        else
                        {
                            currentState = EState.Done;
                        }
                        return report;
                    case DialogResult.Cancel:
                        currentState = EState.Done;
                        break;
                    default:
                        // Any other result gives null, which the Contact step then treats as
                        // having no files.
                        return null;
                }
            }
            return report;
        }
        /// <summary>
        /// Also serves ReportSaver events. Each stage marks itself busy and the previous stage
        /// done, so the first ENCRYPTING event marks zipping done. Stage percentages replace the
        /// bar value, and IDLE and REQUESTING_SAS change nothing.
        /// </summary>
        private void ReportUploader_ProgressChanged(object sender, ReportUploader.ProgressUpdate e)
        {
            switch (e.State)
            {
                case SELDAVIKReportUploader.ProgressState.ERROR:
                    //invoke this back onto the ui thread, otherwise cross thread invocation exception will be thrown
                    this.progress.InvokeOnUI(() =>
                    {
                        // Only flags the error on the form; the timer still reports the task's
                        // final result.
                        progress.SetErrorState(true);
                    });
                    SetProgress("Application encountered an error");
                    break;
                case SELDAVIKReportUploader.ProgressState.ZIPPING:                    
                    SetZippingBusy();
                    SetProgress("Zipping... (" + e.Progress + "%)", e.Progress, false);
                    break;
                case SELDAVIKReportUploader.ProgressState.ENCRYPTING:
                    SetEncryptingBusy();
                    SetProgress($"Encrypting... ({e.Progress}%)", e.Progress, false);
                    SetZippingDone();
                    break;
                case SELDAVIKReportUploader.ProgressState.UPLOADING:
                    SetUploadingBusy();
                    SetProgress("Uploading... (" + e.Progress + "%)", e.Progress, false);
                    SetEncryptingDone();
                    break;
                case SELDAVIKReportUploader.ProgressState.SUCCESS:
                    SetUploadingDone();
                    SetProgress("Done");
                    break;
                case SELDAVIKReportUploader.ProgressState.IDLE:
                case SELDAVIKReportUploader.ProgressState.REQUESTING_SAS:
                default:
                    break;
            }
        }
        private void SetUploadingDone()
        {
            this.progress.InvokeOnUI(progress.SetUploadingDone);
        }
        private void SetEncryptingDone()
        {
            this.progress.InvokeOnUI(progress.SetEncryptingDone);
        }
        private void SetZippingDone()
        {
            this.progress.InvokeOnUI(progress.SetZippingDone);
        }
        private void SetUploadingBusy()
        {
            this.progress.InvokeOnUI(progress.SetUploadingBusy);
        }
        private void SetEncryptingBusy()
        {
            this.progress.InvokeOnUI(progress.SetEncryptingBusy);
        }
        private void SetZippingBusy()
        {
            this.progress.InvokeOnUI(progress.SetZippingBusy);
        }
    }
}
