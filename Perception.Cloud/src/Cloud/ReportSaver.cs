/*
 * Writes a report to a folder the user picks, so that it can be uploaded later from another PC.
 * SaveReport shows DriveSelectionForm on the calling thread and then runs Save on a worker thread.
 * Save packs the queued files into the zip and writes a ToolArguments XML that carries the report
 * id, the upload address and the metadata, and names the zip as its only file. If asked, it also
 * copies the upload tool next to them. Progress and the outcome go out through ProgressChanged as
 * ReportUploader.ProgressUpdate values, raised from the worker thread during the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Cloud.GUI;
using Perception.Core.ExtensionMethods;

namespace Perception.Cloud
{
    /// <summary>
    /// Saves a report for a later upload from another PC: asks for a (removable) storage device, then writes the
    /// packed report (CloudDataset.zip), its arguments (CloudDataset.xml) and, if asked, a copy of the upload tool.
    /// </summary>
    public class ReportSaver : IDisposable
    {
        public const string cPackageFile = "CloudDataset.zip";
        public const string cArgumentsFile = "CloudDataset.xml";
        public const string cToolFile = "CloudUploadTool.exe";

        public event EventHandler<ReportUploader.ProgressUpdate> ProgressChanged;

        public Task<bool> SaveReport(SELDAVIKReport report, bool includeUploadTool)
        {
            string targetFolder = null;
            using (var driveForm = new DriveSelectionForm())
            {
                if (driveForm.ShowDialog() == DialogResult.OK)
                {
                    targetFolder = driveForm.SelectedPath;
                }
            }
            // A cancelled dialog leaves targetFolder null. The ERROR update is then raised on the
            // calling thread, and an already finished false task is returned without starting a
            // worker.
            if (targetFolder == null)
            {
                Report(SELDAVIKReportUploader.ProgressState.ERROR, 0);
                return Task.FromResult(false);
            }
            return Task.Run(() =>
            {
                // Any exception from packing, writing the XML or copying becomes an ERROR update
                // at 0 and a false result, so the returned task does not fault.
                try
                {
                    Save(report, targetFolder, includeUploadTool);
                    Report(SELDAVIKReportUploader.ProgressState.SUCCESS, 100);
                    return true;
                }
                catch (Exception)
                {
                    Report(SELDAVIKReportUploader.ProgressState.ERROR, 0);
                    return false;
                }
            });
        }

        private void Save(SELDAVIKReport report, string targetFolder, bool includeUploadTool)
        {
            // Pack may report the same percentage for many buffers, and this filter passes only
            // changes, so 0, 0, 1, 1, 2 is raised as 0, 1, 2. Starting at -1 lets the first value,
            // even 0, through.
            int lastProgress = -1;
            report.Pack(Path.Combine(targetFolder, cPackageFile), value =>
            {
                if (value != lastProgress)
                {
                    lastProgress = value;
                    Report(SELDAVIKReportUploader.ProgressState.ZIPPING, value);
                }
            });

            var arguments = new ToolArguments { ReportId = report.ReportIdentifier, UploadUrl = report.UploadUrl };
            arguments.Metadata.AddRange(report.Metadata.MetadataList.Select(pair => new MetadataEntry(pair.Key, pair.Value)));
            // Only the bare file name is listed. SELDAVIKReport's ToolArguments constructor turns
            // it into a full path with Path.GetFullPath, so it is resolved against the current
            // directory of the process that reads the XML.
            arguments.Files.Add(cPackageFile);
            File.WriteAllText(Path.Combine(targetFolder, cArgumentsFile), arguments.Serialize());

            if (includeUploadTool)
            {
                foreach (string file in ToolFiles())
                {
                    // Overwriting is allowed, so saving twice to the same device replaces the
                    // earlier copies instead of throwing.
                    File.Copy(file, Path.Combine(targetFolder, Path.GetFileName(file)), true);
                }
            }
        }

        /// <summary>
        /// The upload tool and the assemblies it needs, from the folder of the running program.
        /// </summary>
        private static IEnumerable<string> ToolFiles()
        {
            string tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cToolFile);
            // The list holds the tool from the program's base folder plus the assemblies holding
            // ReportSaver and UIInvokers, each taken from the location it was loaded from.
            var files = new List<string> { tool, typeof(ReportSaver).Assembly.Location, typeof(UIInvokers).Assembly.Location };
            // The .config file is optional and is copied only when it exists, because File.Copy
            // throws for a missing source, which would fail the whole save.
            if (File.Exists(tool + ".config"))
            {
                files.Add(tool + ".config");
            }
            return files;
        }

        /// <summary>
        /// Unlike ReportUploader.Report, this does not drop repeated updates; Save filters the
        /// zipping percentages itself.
        /// </summary>
        private void Report(SELDAVIKReportUploader.ProgressState state, int progress)
        {
            ProgressChanged?.Invoke(this, new ReportUploader.ProgressUpdate(state, progress));
        }

        public void Dispose()
        {
        }
    }
}
