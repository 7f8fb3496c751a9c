using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Cloud;
using Perception.Cloud.GUI;
using Xunit;

namespace Perception.Tests.Cloud
{
    public class CloudUploadRulesTests
    {
        /// <summary>
        /// The caption of the message box that offers to resend a package left on a drive.
        /// </summary>
        private const string cRetryCaption = "Cloud Upload Tool - Uncompleted upload detected";

        private static void RetryIn(string drive)
        {
            string current = Environment.CurrentDirectory;
            // RetryUpload runs with the drive as the current directory, and the finally block
            // restores the old one so later tests do not start in the drive.
            Environment.CurrentDirectory = drive;
            try
            {
                new UserInterface(null).RetryUpload(Path.Combine(drive, "CloudDataset.zip"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void BackFromTheFileSelectionReturnsToTheDataTypeWithTheChoiceKept()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                var shown = DataTypeForm.UploadDataType.None;
                // SetRadioButton(false) picks custom data, and No on the file selection is the
                // back step. The second DataTypeForm is cancelled after its selection is recorded.
                using (var driver = new DialogDriver(
                    DialogDriver.Answer<DataTypeForm>(DialogResult.OK, form => form.SetRadioButton(false)),
                    DialogDriver.Answer<FileSelectionForm>(DialogResult.No, form => form.AddPredefinedFiles(new[] { cloud.WriteFile("data.txt", "x") })),
                    DialogDriver.Answer<DataTypeForm>(DialogResult.Cancel, form => shown = form.SelectedDataType)))
                {
                    new UserInterface(null).StartUI(null);
                    Assert.Equal(0, driver.Remaining);
                }
                // The custom-data choice made on the first pass is still selected on return.
                Assert.Equal(DataTypeForm.UploadDataType.CustomData, shown);
                Assert.Empty(cloud.Reports());
            }
        }

        [Fact]
        public void WithNoFilesAndNoFileDialogTheToolWarnsAndEnds()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                using (var driver = new DialogDriver(DialogDriver.MessageBox("Warning", DialogResult.OK)))
                {
                    // These arguments hold only a report id, with no files, and no file dialog is
                    // queued, so the only dialog is the warning.
                    new UserInterface(new ToolArguments { ReportId = "empty" }).StartUI(null);
                    Assert.Equal(0, driver.Remaining);
                }
                Assert.Empty(cloud.Reports());
            }
        }

        [Fact]
        public void RetryWithoutSavedArgumentsAsksForContactDataAndUploadsThePackage()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                string drive = Directory.CreateDirectory(Path.Combine(cloud.Folder, "drive")).FullName;
                // The drive holds only the package, with no CloudDataset.xml, so the saved
                // arguments are missing and the tool asks for contact data.
                File.WriteAllBytes(Path.Combine(drive, "CloudDataset.zip"), new byte[] { 1, 2, 3, 4, 5 });
                using (var driver = new DialogDriver(
                    DialogDriver.MessageBox(cRetryCaption, DialogResult.Yes),
                    DialogDriver.Answer<CustomerDataForm>(DialogResult.OK, form => DialogDriver.Find<TextBox>(form, "contactAddressTextBox").Text = "lab@example.org"),
                    DialogDriver.CloseWhenDone<ProgressForm>()))
                {
                    RetryIn(drive);
                    Assert.Equal(0, driver.Remaining);
                }

                // With no saved report id, a new GUID names the report.
                string reportId = Assert.Single(cloud.Reports());
                Assert.True(Guid.TryParse(reportId, out Guid unused));
                using (ZipArchive package = cloud.Package(reportId))
                using (var content = new MemoryStream())
                {
                    package.GetEntry("CloudDataset.zip").Open().CopyTo(content);
                    // These five bytes are not a real zip, and the package carries them unchanged
                    // as the entry CloudDataset.zip.
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, content.ToArray());
                }
                Assert.Equal("lab@example.org", cloud.Metadata(reportId, "ContactAddress"));
                // In this retry path no SELDAVIKReference entry is written, and the state is
                // Offline.
                Assert.Null(cloud.Metadata(reportId, "SELDAVIKReference"));
                Assert.Equal("Offline", cloud.Metadata(reportId, "UploadState"));
            }
        }

        [Fact]
        public void RetryWithoutSavedArgumentsUploadsNothingWhenTheContactDetailsAreCancelled()
        {
            using (var cloud = new CloudService())
            {
                cloud.Start();
                string drive = Directory.CreateDirectory(Path.Combine(cloud.Folder, "drive")).FullName;
                File.WriteAllBytes(Path.Combine(drive, "CloudDataset.zip"), new byte[] { 1, 2, 3 });
                using (var driver = new DialogDriver(
                    DialogDriver.MessageBox(cRetryCaption, DialogResult.Yes),
                    DialogDriver.Answer<CustomerDataForm>(DialogResult.Cancel)))
                {
                    RetryIn(drive);
                    Assert.Equal(0, driver.Remaining);
                }
                Assert.Empty(cloud.Reports());
                Assert.True(File.Exists(Path.Combine(drive, "CloudDataset.zip")));
            }
        }

        [Fact]
        public void RetryWhileTheCloudIsUnreachableKeepsTheSavedPackage()
        {
            using (var cloud = new CloudService())
            {
                // Start is not called, so nothing listens on the port and every attempt fails.
                string drive = Directory.CreateDirectory(Path.Combine(cloud.Folder, "drive")).FullName;
                File.WriteAllBytes(Path.Combine(drive, "CloudDataset.zip"), new byte[] { 1 });
                // Saved arguments exist here, so no contact form is queued.
                File.WriteAllText(Path.Combine(drive, "CloudDataset.xml"), new ToolArguments { ReportId = "kept" }.Serialize());
                // Answering Yes to "Retry Upload?" brings back the resend question, and the second
                // No ends the loop.
                using (var driver = new DialogDriver(
                    DialogDriver.MessageBox(cRetryCaption, DialogResult.Yes),
                    DialogDriver.MessageBox("Retry Upload?", DialogResult.Yes),
                    DialogDriver.MessageBox(cRetryCaption, DialogResult.Yes),
                    DialogDriver.MessageBox("Retry Upload?", DialogResult.No)))
                {
                    RetryIn(drive);
                    Assert.Equal(0, driver.Remaining);
                }
                Assert.True(File.Exists(Path.Combine(drive, "CloudDataset.xml")));
                Assert.True(File.Exists(Path.Combine(drive, "CloudDataset.zip")));
            }
        }

        // Waits in the test itself: under Mono an async test left the dialog tests run after it without their
        // modal loops' timer ticks.
        [Fact]
        public void AnUploadWithoutServiceFailsWithAnErrorState()
        {
            using (var cloud = new CloudService())
            {
                // No service was started, so the uploader stops at its first step, REQUESTING_SAS,
                // reports ERROR and returns NO_CONNECTION.
                var report = new SELDAVIKReport("https://uploadsas.example/api/request/uploadtool/", "no-service");
                report.AddFileEntry(cloud.WriteFile("data.txt", "x"));
                var states = new List<SELDAVIKReportUploader.ProgressState>();
                using (var uploader = new ReportUploader(report))
                {
                    // The handler is attached before PerformUpload, so every state change is
                    // captured in order.
                    uploader.ProgressChanged += (sender, e) => states.Add(e.State);
                    Assert.Equal(SELDAVIKReportUploader.UploadResult.NO_CONNECTION, uploader.PerformUpload().GetAwaiter().GetResult());
                }
                Assert.Equal(new[] { SELDAVIKReportUploader.ProgressState.REQUESTING_SAS, SELDAVIKReportUploader.ProgressState.ERROR }, states.ToArray());
            }
        }
    }
}
