/*
 * Carries out the network and encryption steps of an upload for one report. RequestUploadGrant
 * must succeed first, because it stores the container address and public key that Encrypt and
 * UploadBlob read. Send runs each HTTP request synchronously with its own HttpClient and maps the
 * response to an UploadResult, running the success action only for a success status. Encrypt and
 * ProgressContent share CopyWithProgress, which reports percentages of the source stream's length.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Perception.Cloud
{
    /// <summary>
    /// Talks to the SELDAVIK Cloud for one report. The upload address grants an upload (a signed container address
    /// and the service's public RSA key); the package is encrypted with a new AES key that only the service can
    /// unwrap, then put into the container.
    /// </summary>
    public class SELDAVIKReportUploader
    {
        public enum UploadResult
        {
            SUCCESS,
            NO_CONNECTION,
            BAD_SAS_TOKEN,
            SERVER_ERROR,
            ERROR
        }

        public enum ProgressState
        {
            IDLE,
            REQUESTING_SAS,
            ZIPPING,
            ENCRYPTING,
            UPLOADING,
            SUCCESS,
            ERROR
        }

        private readonly SELDAVIKReport report;
        private Uri containerAddress;
        private string publicKey;

        public SELDAVIKReportUploader(SELDAVIKReport report)
        {
            this.report = report;
        }

        /// <summary>
        /// POST to the upload address followed by the report id; the answer is
        /// &lt;UploadGrant&gt;&lt;ContainerUrl/&gt;&lt;PublicKey/&gt;&lt;/UploadGrant&gt;.
        /// </summary>
        public UploadResult RequestUploadGrant()
        {
            // Upload address and report id are joined with no separator, so "/reports/" and "R1"
            // give /reports/R1. The result is then resolved against the service address.
            return Send(client => client.PostAsync(SELDAVIKCloudManager.ResolveAddress(report.UploadUrl + report.ReportIdentifier), new StringContent(string.Empty)), response =>
            {
                // The body is parsed only after a success status. A malformed body throws an
                // XmlException, which leaves Send uncaught because Send handles only
                // HttpRequestException.
                XElement grant = XElement.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                // The container URL also goes through ResolveAddress, so only its path and query
                // are kept and the host comes from ServiceAddress.
                containerAddress = SELDAVIKCloudManager.ResolveAddress((string)grant.Element("ContainerUrl"));
                publicKey = (string)grant.Element("PublicKey");
            });
        }

        /// <summary>
        /// Writes [key length (4 bytes)][AES key wrapped with the service's RSA key (OAEP)][IV (16 bytes)][AES-CBC data].
        /// </summary>
        public void Encrypt(string sourceFile, string targetFile, Action<int> progress)
        {
            using (Aes aes = Aes.Create())
            using (var rsa = new RSACryptoServiceProvider())
            using (var source = File.OpenRead(sourceFile))
            using (var target = File.Create(targetFile))
            {
                // With KeySize set before GenerateKey, the key is 32 bytes. The AES IV is always
                // 16 bytes, which matches the header layout.
                aes.KeySize = 256;
                aes.GenerateKey();
                aes.GenerateIV();
                rsa.FromXmlString(publicKey);
                // Passing true selects OAEP padding, so only the holder of the matching private
                // key can recover the AES key.
                byte[] wrappedKey = rsa.Encrypt(aes.Key, true);
                // BitConverter writes in machine byte order, which is little-endian on x86 and
                // x64.
                target.Write(BitConverter.GetBytes(wrappedKey.Length), 0, 4);
                target.Write(wrappedKey, 0, wrappedKey.Length);
                target.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the final padded block. It also closes the
                // target stream, so the file is complete once this block ends.
                using (var crypto = new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    CopyWithProgress(source, crypto, progress);
                }
            }
        }

        /// <summary>
        /// PUT of one blob into the granted container.
        /// </summary>
        public UploadResult UploadBlob(string name, Stream content, Action<int> progress)
        {
            var blobAddress = new UriBuilder(containerAddress);
            // Example: a container path /c1/ and the name Report.zip.enc give /c1/Report.zip.enc.
            // The container URL's query string is kept by UriBuilder.
            blobAddress.Path = blobAddress.Path.TrimEnd('/') + "/" + Uri.EscapeDataString(name);
            return Send(client => client.PutAsync(blobAddress.Uri, new ProgressContent(content, progress)), response => { });
        }

        private static UploadResult Send(Func<HttpClient, Task<HttpResponseMessage>> request, Action<HttpResponseMessage> onSuccess)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(30) })
                using (HttpResponseMessage response = request(client).GetAwaiter().GetResult())
                {
                    // 401 and 403 are checked before the general status test, so both report
                    // BAD_SAS_TOKEN instead of SERVER_ERROR.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Forbidden:
                        case HttpStatusCode.Unauthorized:
                            return UploadResult.BAD_SAS_TOKEN;
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        return UploadResult.SERVER_ERROR;
                    }
                    onSuccess(response);
                    return UploadResult.SUCCESS;
                }
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException maps to NO_CONNECTION. A request that exceeds the
                // 30-minute timeout ends in a TaskCanceledException, which propagates to the
                // caller.
                return UploadResult.NO_CONNECTION;
            }
        }

        private static void CopyWithProgress(Stream source, Stream target, Action<int> progress)
        {
            var buffer = new byte[81920];
            long done = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                done += read;
                // Uses source.Length, so the stream must be seekable. For example, 163840 of
                // 409600 bytes gives 40. An empty source never enters the loop, so only the final
                // 100 is reported and no division by zero happens.
                progress((int)(done * 100 / source.Length));
            }
            progress(100);
        }

        /// <summary>
        /// Request content that reports how much of it has been sent.
        /// </summary>
        private class ProgressContent : HttpContent
        {
            private readonly Stream content;
            private readonly Action<int> progress;

            public ProgressContent(Stream content, Action<int> progress)
            {
                this.content = content;
                this.progress = progress;
            }

            protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                // The copy runs on a worker thread, so progress callbacks come from that thread.
                return Task.Run(() => CopyWithProgress(content, stream, progress));
            }

            protected override bool TryComputeLength(out long length)
            {
                // Declaring the length lets HttpClient send a Content-Length header. The value is
                // the whole stream's length, not the bytes left after its current position.
                length = content.Length;
                return true;
            }
        }
    }
}
