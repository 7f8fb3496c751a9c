using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Perception.Cloud;
using Perception.Cloud.GUI;
using Xunit;

namespace Perception.Tests.Cloud
{
    public class CloudUploadToolTests
    {
        private const string cOfflineCaption = "Cloud Upload Tool - No SELDAVIK Cloud connection";
        private const string cRetryCaption = "Cloud Upload Tool - Uncompleted upload detected";

        /// <summary>
        /// Builds arguments with a report id, files and a contact address. Runs built from them
        /// queue none of the data type, file selection or contact forms.
        /// </summary>
        private static ToolArguments Unattended(string reportId, params string[] files)
        {
            var arguments = new ToolArguments { ReportId = reportId };
            arguments.Files.AddRange(files);
            arguments.Metadata.Add(new MetadataEntry("ContactAddress", "bench@example.org"));
            return arguments;
        }

        private static void RunInFolder(string folder, Action action)
        {
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                action();
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void WizardPacksEncryptsAndUploadsTheChosenFilesAndFolders()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                string file = cloud.WriteFile("data.txt", "measured data");
                // A file two folders deep inside logs, to check that a chosen folder is packed
                // with its relative paths.
                cloud.WriteFile("logs/sub/trace.log", "trace");
                using (var driver = new DialogDriver(
                    DialogDriver.Answer<DataTypeForm>(DialogResult.OK, form => form.SetRadioButton(false)),
                    DialogDriver.Answer<FileSelectionForm>(DialogResult.OK, form => form.AddPredefinedFiles(new[] { file, Path.Combine(cloud.Folder, "logs") })),
                    DialogDriver.Answer<CustomerDataForm>(DialogResult.OK),
                    DialogDriver.CloseWhenDone<ProgressForm>()))
                {
                    new UserInterface(null).StartUI(null);
                    Assert.Equal(0, driver.Remaining);
                }

                string reportId = Assert.Single(cloud.Reports());
                using (ZipArchive package = cloud.Package(reportId))
                {
                    Assert.Equal("measured data", CloudService.Read(package, "data.txt"));
                    Assert.Equal("trace", CloudService.Read(package, "logs/sub/trace.log"));
                }
                // The contact form was left empty: the defaults go up instead.
                Assert.Equal("no e-mail address specified", cloud.Metadata(reportId, "ContactAddress"));
                Assert.Equal("no SELDAVIK contact specified", cloud.Metadata(reportId, "SELDAVIKReference"));
                Assert.Matches(new Regex(@"^\d{8}-\d{6}$"), cloud.Metadata(reportId, "ReportDateTime"));
                // Uploaded straight from the wizard, so the state is Online, unlike the Offline of
                // a retried package.
                Assert.Equal("Online", cloud.Metadata(reportId, "UploadState"));
            }
        }

        [Fact]
        public void WithoutConnectionThePackageIsSavedAndRetryUploadsItLater()
        {
            using (var cloud = new CloudService())
            {
                // Start is not called yet, so the first run cannot reach the service and saves the
                // package to this folder instead.
                string drive = Directory.CreateDirectory(Path.Combine(cloud.Folder, "drive")).FullName;
                string file = cloud.WriteFile("data.txt", "measured data");
                using (var driver = new DialogDriver(
                    DialogDriver.MessageBox(cOfflineCaption, DialogResult.OK),
                    DialogDriver.Answer<DriveSelectionForm>(DialogResult.OK, form => form.SelectedPath = drive),
                    DialogDriver.CloseWhenDone<ProgressForm>()))
                {
                    new UserInterface(Unattended("offline-report", file)).StartUI(null);
                    Assert.Equal(0, driver.Remaining);
                }
                Assert.True(File.Exists(Path.Combine(drive, "CloudDataset.zip")));
                // Besides the package, the tool's own executable is written to the drive.
                Assert.True(File.Exists(Path.Combine(drive, "CloudUploadTool.exe")));
                Assert.Empty(cloud.Reports());

                // Now the service runs, and the retry from the drive sends the saved package.
                cloud.Start();
                using (var driver = new DialogDriver(
                    DialogDriver.MessageBox(cRetryCaption, DialogResult.Yes),
                    DialogDriver.CloseWhenDone<ProgressForm>()))
                {
                    RunInFolder(drive, () => new UserInterface(null).RetryUpload(Path.Combine(drive, "CloudDataset.zip")));
                    Assert.Equal(0, driver.Remaining);
                }

                // The saved id offline-report is reused. The saved CloudDataset.zip sits inside
                // the uploaded package as one entry, and that entry is itself a zip holding
                // data.txt.
                using (ZipArchive package = cloud.Package("offline-report"))
                using (var saved = new ZipArchive(package.GetEntry("CloudDataset.zip").Open()))
                {
                    Assert.Equal("measured data", CloudService.Read(saved, "data.txt"));
                }
                // The contact address from the first run's arguments survives the retry, and
                // CloudDataset.xml is gone once the upload succeeds.
                Assert.Equal("bench@example.org", cloud.Metadata("offline-report", "ContactAddress"));
                Assert.Equal("Offline", cloud.Metadata("offline-report", "UploadState"));
                Assert.False(File.Exists(Path.Combine(drive, "CloudDataset.xml")));
            }
        }

        [Fact]
        public void DiagnosticsDataChoiceUploadsTheFolderTheProgramOpensAsDiagnostics()
        {
            // A uniquely named file in the shared diagnostics folder, deleted in finally so that
            // nothing is left there.
            string file = Path.Combine(Perception.Common.Folders.Diagnostics, "Cloud." + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(file, "diagnostics");
            try
            {
                using (var cloud = new CloudService())
                {
                    cloud.Start();
                    ToolArguments arguments = Unattended("diagnostics-report");
                    // With PerceptionData set and no files given, the tool uploads the diagnostics
                    // folder, and its entries land under Diagnostics/.
                    arguments.PerceptionData = true;
                    using (var driver = new DialogDriver(DialogDriver.CloseWhenDone<ProgressForm>()))
                    {
                        new UserInterface(arguments).StartUI(null);
                        Assert.Equal(0, driver.Remaining);
                    }
                    using (ZipArchive package = cloud.Package("diagnostics-report"))
                    {
                        Assert.Equal("diagnostics", CloudService.Read(package, "Diagnostics/" + Path.GetFileName(file)));
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MainReadsTheArgumentsFileTheProgramWrites()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                // The braces around the report id are dropped, and the package arrives under
                // from-program.
                ToolArguments arguments = Unattended("{from-program}", cloud.WriteFile("data.txt", "measured data"));
                arguments.UploadUrl = "https://dumps.example/api/request/perceptiondump/1.0.0.0/1.0.0.0/";
                string argumentsFile = cloud.WriteFile("cloudtoolarguments.xml", arguments.Serialize());
                using (var driver = new DialogDriver(DialogDriver.CloseWhenDone<ProgressForm>()))
                {
                    // Main is static and non-public, so it is found by reflection and called with
                    // the arguments file path as its only argument.
                    Assembly.Load("CloudUploadTool").GetType("Perception.Cloud.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { argumentsFile } });
                    Assert.Equal(0, driver.Remaining);
                }
                using (ZipArchive package = cloud.Package("from-program"))
                {
                    Assert.Equal("measured data", CloudService.Read(package, "data.txt"));
                }
            }
        }
    }
}
