/*
 * Runs one online upload of a report on a worker thread and turns each step into ProgressChanged
 * updates. PerformUpload wraps Upload, which uses a SELDAVIKReportUploader to request an upload
 * grant. Upload then packs the report into one temporary file, encrypts it into a second, uploads
 * that as Report.zip.enc and finally uploads the metadata as Metadata.xml. Every progress callback
 * goes through Report, which drops repeats of the same state and percentage. Both temporary files
 * are created with the object and deleted only by Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Perception.Cloud
{
    /// <summary>
    /// Uploads a report: asks the cloud for an upload, packs the report (zip), encrypts the package, uploads it
    /// and then the report's metadata, telling its progress along the way. The package's temporary files go when
    /// the uploader is disposed.
    /// </summary>
    public class ReportUploader : IDisposable
    {
        public const string cPackageBlob = "Report.zip.enc";
        public const string cMetadataBlob = "Metadata.xml";

        public class ProgressUpdate : EventArgs
        {
            public ProgressUpdate(SELDAVIKReportUploader.ProgressState state, int progress)
            {
                State = state;
                Progress = progress;
            }

            public SELDAVIKReportUploader.ProgressState State { get; }

            public int Progress { get; }
        }

        private readonly SELDAVIKReport report;
        /// <summary>
        /// Path.GetTempFileName creates an empty file right away; Pack and Encrypt later open these
        /// paths with File.Create, which truncates them.
        /// </summary>
        private readonly string zipFile = Path.GetTempFileName();
        private readonly string encryptedFile = Path.GetTempFileName();
        /// <summary>
        /// lastState starts at the enum default IDLE and lastProgress at -1, so the first real
        /// update always passes the filter in Report.
        /// </summary>
        private SELDAVIKReportUploader.ProgressState lastState;
        private int lastProgress = -1;

        public ReportUploader(SELDAVIKReport report)
        {
            this.report = report;
        }

        public event EventHandler<ProgressUpdate> ProgressChanged;

        public Task<SELDAVIKReportUploader.UploadResult> PerformUpload()
        {
            return Task.Run(() =>
            {
                SELDAVIKReportUploader.UploadResult result;
                try
                {
                    result = Upload();
                }
                catch (Exception)
                {
                    result = SELDAVIKReportUploader.UploadResult.ERROR;
                }
                // Exactly one final update follows every run: SUCCESS at 100 only for a SUCCESS
                // result, otherwise ERROR at 100. For example, NO_CONNECTION from the grant
                // request ends as ERROR 100.
                Report(result == SELDAVIKReportUploader.UploadResult.SUCCESS ? SELDAVIKReportUploader.ProgressState.SUCCESS : SELDAVIKReportUploader.ProgressState.ERROR, 100);
                return result;
            });
        }

        private SELDAVIKReportUploader.UploadResult Upload()
        {
            var uploader = new SELDAVIKReportUploader(report);
            Report(SELDAVIKReportUploader.ProgressState.REQUESTING_SAS, 0);
            SELDAVIKReportUploader.UploadResult result = uploader.RequestUploadGrant();
            // Without a grant there is no container address or public key, so nothing is packed or
            // encrypted.
            if (result != SELDAVIKReportUploader.UploadResult.SUCCESS)
            {
                return result;
            }
            report.Pack(zipFile, value => Report(SELDAVIKReportUploader.ProgressState.ZIPPING, value));
            uploader.Encrypt(zipFile, encryptedFile, value => Report(SELDAVIKReportUploader.ProgressState.ENCRYPTING, value));
            using (var package = File.OpenRead(encryptedFile))
            {
                result = uploader.UploadBlob(cPackageBlob, package, value => Report(SELDAVIKReportUploader.ProgressState.UPLOADING, value));
            }
            // The metadata is sent only after the package upload succeeded, so a failed package
            // upload leaves no metadata blob.
            if (result != SELDAVIKReportUploader.UploadResult.SUCCESS)
            {
                return result;
            }
            // Builds <Metadata><Entry Key="...">value</Entry>…</Metadata>, with one Entry per
            // metadata key.
            var metadata = new XElement("Metadata", report.Metadata.MetadataList.Select(pair => new XElement("Entry", new XAttribute("Key", pair.Key), pair.Value)));
            using (var stream = new MemoryStream())
            {
                metadata.Save(stream);
                // Saving leaves the stream positioned at its end. Rewinding lets UploadBlob read
                // it from the start; otherwise nothing would be sent.
                stream.Position = 0;
                // Progress of the metadata upload is discarded, so the last update before the
                // final state is the package's UPLOADING at 100.
                return uploader.UploadBlob(cMetadataBlob, stream, value => { });
            }
        }

        /// <summary>
        /// Raises ProgressChanged when the state or the percentage changes.
        /// </summary>
        internal void Report(SELDAVIKReportUploader.ProgressState state, int progress)
        {
            // For example, ZIPPING 5 reported twice is raised once, but ZIPPING 100 followed by
            // ENCRYPTING 100 is raised twice because the state differs.
            if (state == lastState && progress == lastProgress)
            {
                return;
            }
            lastState = state;
            lastProgress = progress;
            ProgressChanged?.Invoke(this, new ProgressUpdate(state, progress));
        }

        public void Dispose()
        {
            File.Delete(zipFile);
            File.Delete(encryptedFile);
        }
    }
}
