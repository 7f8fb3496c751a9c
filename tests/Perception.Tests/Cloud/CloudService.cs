/*
 * Sets up each cloud test's surroundings: a temporary work folder and the tool's static service
 * address pointed at a free loopback port. Start then runs an UploadService on that port, which
 * files each received report into its own folder under Received. The helpers list, decrypt and
 * read those reports, and Dispose stops the service and deletes the folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using CloudUploadService;
using Perception.Cloud;

namespace Perception.Tests.Cloud
{
    /// <summary>
    /// A work folder, and the tool's cloud address pointed at a free loopback port where the upload service
    /// stand-in runs once started.
    /// </summary>
    internal sealed class CloudService : IDisposable
    {
        private readonly int port;
        private UploadService service;

        public CloudService()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped again so
            // that UploadService can bind the port later.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Folder = Path.Combine(Path.GetTempPath(), "Cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The address is static, so it stays on this port for all later code until another
            // instance sets it. Tests that never call Start find no service there.
            SELDAVIKCloudManager.ServiceAddress = "http://127.0.0.1:" + port + "/";
        }

        public string Folder { get; }

        public string Received => Path.Combine(Folder, "received");

        public void Start()
        {
            service = new UploadService(port, Received);
        }

        public string WriteFile(string relativePath, string content)
        {
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// The report containers that arrived.
        /// </summary>
        public string[] Reports()
        {
            // Each report arrives as a subfolder named by its id. Before anything arrives the
            // folder may not exist, and the list is then empty.
            return Directory.Exists(Received) ? Directory.GetDirectories(Received).Select(Path.GetFileName).ToArray() : new string[0];
        }

        /// <summary>
        /// The package of a report as received, opened with the service's key: zip entry name -> content.
        /// </summary>
        public ZipArchive Package(string reportId)
        {
            // Start must have been called first, because the blob is decrypted with the running
            // service's key.
            byte[] received = File.ReadAllBytes(Path.Combine(Received, reportId, ReportUploader.cPackageBlob));
            return new ZipArchive(new MemoryStream(service.Decrypt(received)));
        }

        public string Metadata(string reportId, string key)
        {
            XElement metadata = XElement.Load(Path.Combine(Received, reportId, ReportUploader.cMetadataBlob));
            // Returns null when no Entry has this Key, and throws when more than one does.
            return metadata.Elements("Entry").Where(entry => (string)entry.Attribute("Key") == key).Select(entry => entry.Value).SingleOrDefault();
        }

        public static string Read(ZipArchive archive, string entryName)
        {
            using (var reader = new StreamReader(archive.GetEntry(entryName).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            // service is null when Start was never called.
            service?.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
