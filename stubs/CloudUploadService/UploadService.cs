// Stand-in for the SELDAVIK Cloud upload service (an Azure blob store behind a SAS-granting endpoint). It listens on
// 127.0.0.1 only, grants an upload for any report (a signed container address and its RSA public key), and keeps
// every blob put into a granted container, byte for byte, in its store folder as <report id>/<blob name>; an
// encrypted package (*.enc) is also kept opened with the service's key, beside it without the .enc.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Linq;

namespace CloudUploadService
{
    public class UploadService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048);
        private readonly Dictionary<string, string> signatures = new Dictionary<string, string>();
        private readonly Thread thread;

        public UploadService(int port, string storeFolder)
        {
            Address = "http://127.0.0.1:" + port + "/";
            StoreFolder = storeFolder;
            listener.Prefixes.Add(Address);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string Address { get; }

        public string StoreFolder { get; }

        /// <summary>
        /// Called after each blob is stored, with its file.
        /// </summary>
        public event Action<string> BlobReceived;

        /// <summary>
        /// Opens a package the tool encrypted for this service: [key length][RSA-OAEP wrapped AES key][IV][AES-CBC data].
        /// </summary>
        public byte[] Decrypt(byte[] package)
        {
            int keyLength = BitConverter.ToInt32(package, 0);
            var wrappedKey = new byte[keyLength];
            Array.Copy(package, 4, wrappedKey, 0, keyLength);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key.Decrypt(wrappedKey, true);
                var iv = new byte[16];
                Array.Copy(package, 4 + keyLength, iv, 0, 16);
                aes.IV = iv;
                int offset = 4 + keyLength + 16;
                return aes.CreateDecryptor().TransformFinalBlock(package, offset, package.Length - offset);
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            switch (request.HttpMethod)
            {
                case "GET":
                    Write(response, "SELDAVIK Cloud stand-in");
                    break;
                case "POST":
                    // <upload address><report id>: grant an upload into the container of that report.
                    string reportId = Uri.UnescapeDataString(path.TrimEnd('/').Substring(path.TrimEnd('/').LastIndexOf('/') + 1));
                    string signature = Guid.NewGuid().ToString("N");
                    lock (signatures)
                    {
                        signatures[reportId] = signature;
                    }
                    Write(response, new XElement("UploadGrant",
                        new XElement("ContainerUrl", Address + "blobs/" + Uri.EscapeDataString(reportId) + "?sig=" + signature),
                        new XElement("PublicKey", key.ToXmlString(false))).ToString());
                    break;
                case "PUT":
                    // blobs/<report id>/<blob name>?sig=<signature granted for that report>
                    string[] parts = path.Split('/');
                    string container = parts.Length == 4 && parts[1] == "blobs" ? Uri.UnescapeDataString(parts[2]) : null;
                    string granted;
                    lock (signatures)
                    {
                        signatures.TryGetValue(container ?? string.Empty, out granted);
                    }
                    if (container == null || granted == null || granted != request.QueryString["sig"])
                    {
                        response.StatusCode = 403;
                        return;
                    }
                    string folder = Path.Combine(StoreFolder, container);
                    Directory.CreateDirectory(folder);
                    string file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(parts[3])));
                    using (var target = File.Create(file))
                    {
                        request.InputStream.CopyTo(target);
                    }
                    response.StatusCode = 201;
                    Console.WriteLine("Received {0} ({1} bytes)", file, new FileInfo(file).Length);
                    if (file.EndsWith(".enc"))
                    {
                        File.WriteAllBytes(file.Substring(0, file.Length - 4), Decrypt(File.ReadAllBytes(file)));
                    }
                    BlobReceived?.Invoke(file);
                    break;
                default:
                    response.StatusCode = 405;
                    break;
            }
        }

        private static void Write(HttpListenerResponse response, string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
            key.Dispose();
        }
    }
}
