/*
 * Lets the user pick a folder and file name for a CSV export of a time display's traces, then
 * writes that file. Setup must come first: it stores the display and the settings callback, and it
 * splits the saved file name pattern into the two text boxes. Closing the dialog with OK copies
 * the boxes into the file name builder and into the model's pattern. DoExport builds its file name
 * from that builder, so an export without an OK close names the file after the recording, with no
 * folder. SaveSettings hands the model's settings back to the callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AxTimeDisplayLib;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.ManagedExport.ExportFramework.ViewModel;
using Perception.Recording.Loader.Base;
using RecordingInterface;
using TimeDisplayLib;
using TimeView;

namespace Perception.ManagedExport.ExportFramework.Views
{
    /// <summary>
    /// Exports the traces of a display to a CSV file, in the folder and under the file name pattern the user picks.
    /// Each trace shows a channel of the active recording ("Active.&lt;group&gt;.&lt;recorder&gt;.&lt;channel&gt;"); the file
    /// holds the recording's values of those channels.
    /// </summary>
    public class ExportDialog : Perception.Dialogs.SimpleDialog
    {
        /// <summary>
        /// Holds what is loaded from and saved as settings, including the file name pattern that
        /// Setup splits and OnFormClosed rebuilds.
        /// </summary>
        private readonly ExportViewModel _model = new ExportViewModel();
        private readonly TextBox _folder = new TextBox { Location = new Point(80, 40), Size = new Size(250, 20) };
        private readonly TextBox _file = new TextBox { Location = new Point(80, 68), Size = new Size(288, 20) };
        /// <summary>
        /// Filled only when the dialog closes with OK; DoExport takes its folder and file from
        /// here, not from the text boxes.
        /// </summary>
        private readonly FileNameBuilder _fileName = new FileNameBuilder();
        private IExportSerializationCallback _serialization;

        public ExportDialog() : base("Export", string.Empty, true)
        {
            // Runs before the dialog's own labels are added, so First finds a label of the base
            // dialog, not "Folder"; First throws if the base dialog has no label.
            Controls.OfType<Label>().First().Height = 24;
            var browse = new Button { Text = "...", Location = new Point(336, 39), Size = new Size(32, 22) };
            browse.Click += (sender, e) =>
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = _folder.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _folder.Text = dialog.SelectedPath;
            };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Folder", Location = new Point(12, 43), AutoSize = true }, _folder, browse,
                new Label { Text = "File name", Location = new Point(12, 71), AutoSize = true }, _file,
            });
        }

        public ITimeDisplay Display { get; private set; }

        public void Setup(ITimeDisplay display, IExportSerializationCallback serialization, object options, string description)
        {
            Display = display;
            _serialization = serialization;
            _model.Description = description;
            _model.DisplayName = display == null ? null : display.Name;
            if (serialization != null)
                _model.FromSettings(serialization.LoadSettings());
            Message = string.Format("Export {0} as {1}", _model.DisplayName, _model.FormatName);
            // Example: "C:\Exports\run.csv" gives cut 10, folder "C:\Exports" and file "run.csv";
            // a pattern with no separator gives cut -1, an empty folder and the whole pattern as
            // the file.
            int cut = _model.FileNamePattern.LastIndexOfAny(new[] { '\\', '/' });
            _folder.Text = cut < 0 ? string.Empty : _model.FileNamePattern.Substring(0, cut);
            _file.Text = _model.FileNamePattern.Substring(cut + 1);
        }

        /// <summary>The folder and file name confirmed become the model's pattern and name the file.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A cancelled dialog leaves the builder and the pattern as they were.
            if (DialogResult == DialogResult.OK)
            {
                _fileName.FormattedFolder = _folder.Text;
                _fileName.FormattedFile = _file.Text;
                _model.FileNamePattern = Path.Combine(_folder.Text, _file.Text);
            }
            base.OnFormClosed(e);
        }

        public void SaveSettings()
        {
            if (_serialization != null)
                _serialization.SaveSettings(_model.ToSettings());
        }

        /// <summary>
        /// Writes the display's traces into the CSV file the pattern names: the recording's title, file and start, a line
        /// of names and one of units, then a line per sample of the first trace: its time and each trace's value at it.
        /// False with the reason when a trace is no channel of the recording.
        /// </summary>
        public bool DoExport(IRecording recording, Dictionary<string, string> placeHolders, IWin32Window owner, out string resultMessage)
        {
            var channels = new List<DataChannel>();
            var values = new List<double[]>();
            foreach (DTrace trace in ((AxTimeDisplay)Display).Traces)
            {
                DataChannel channel = FindChannel(recording as DataRecording, trace.Name);
                object data = null;
                // Reads the first sweep's samples 1 through SampleCount; a trace with no matching
                // channel leaves data null and ends the export with a message.
                if (channel != null)
                    channel.Waveform(channel.Recorder.Sweeps[0], 1, (int)channel.Recorder.Sweeps[0].SampleCount, out data);
                if (!(data is double[]))
                {
                    resultMessage = string.Format("The recording holds no values of {0}.", trace.Name);
                    return false;
                }
                channels.Add(channel);
                values.Add((double[])data);
            }
            // Reached only when the display has no traces, since every failing trace has already
            // returned.
            if (channels.Count == 0)
            {
                resultMessage = string.Format("{0} shows no trace to export.", _model.DisplayName);
                return false;
            }

            int year, yearDay;
            double timeOfDay;
            recording.GetUTCTime(out year, out yearDay, out timeOfDay);
            var text = new StringBuilder();
            text.AppendLine("Recording title:;" + recording.Title);
            text.AppendLine("Recording path:;" + recording.Filename);
            text.AppendLine("Time format:;Relative");
            // timeOfDay counts seconds of the day, so 3725.5 prints as 01:02:05.5; the invariant
            // culture keeps '.' as the decimal point whatever the user's culture.
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "Start time:;{0} {1} {2:00}:{3:00}:{4:00.###}", year, yearDay, (int)(timeOfDay / 3600), (int)(timeOfDay % 3600 / 60), timeOfDay % 60));
            text.AppendLine("Time;" + string.Join(";", channels.Select(c => c.Name)));
            text.AppendLine("s;" + string.Join(";", channels.Select(c => c.YUnits)));
            // The first trace's sweep sets the time axis and the number of data lines.
            DataSweep first = channels[0].Recorder.Sweeps[0];
            for (int i = 0; i < values[0].Length; i++)
            {
                double time = first.X0 + i * first.XStep;
                text.Append(time.ToString("G15", CultureInfo.InvariantCulture));
                for (int c = 0; c < channels.Count; c++)
                {
                    // A trace of another recorder gives its sample nearest to the time, none outside its sweep.
                    DataSweep sweep = channels[c].Recorder.Sweeps[0];
                    // Math.Round rounds halves to even. Example: another sweep with X0 0 and step
                    // 0.002 at time 0.004 gives index 2; a time before its X0 gives a negative
                    // index and an empty cell.
                    long index = (long)Math.Round((time - sweep.X0) / sweep.XStep);
                    text.Append(';').Append(index < 0 || index >= values[c].Length ? string.Empty : values[c][index].ToString("R", CultureInfo.InvariantCulture));
                }
                text.AppendLine();
            }

            // A null template makes Build use this dialog's own builder; the indexer throws
            // KeyNotFoundException when placeHolders lacks the storage location key.
            string file = _fileName.Build(null, new FileNameBuildInfoFromRecording(recording), placeHolders[Core.FileSystem.PlaceHolders.RECORDING_STORAGE_LOCATION]);
            // Only I/O and access errors become a false result carrying their message; any other
            // exception passes to the caller.
            try
            {
                File.WriteAllText(file, text.ToString());
                resultMessage = file;
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                resultMessage = ex.Message;
                return false;
            }
        }

        /// <summary>The recording's channel the data-pool name "Active.&lt;group&gt;.&lt;recorder&gt;.&lt;channel&gt;" stands for, or null.</summary>
        private static DataChannel FindChannel(DataRecording recording, string name)
        {
            // A recording of any other type finds no channel, so DoExport fails on its first
            // trace.
            if (recording == null)
                return null;
            // The first channel whose full name matches is returned; later duplicates are never
            // reached.
            foreach (DataGroup group in recording.Groups)
                foreach (DataRecorder recorder in group.Recorders)
                    foreach (DataChannel channel in recorder.Channels)
                        if (name == "Active." + group.Name + "." + recorder.Name + "." + channel.Name)
                            return channel;
            return null;
        }
    }
}
