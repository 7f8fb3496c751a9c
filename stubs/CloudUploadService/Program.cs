// Stand-in for the SELDAVIK Cloud upload service: start it with CloudUploadService.exe [port] [store folder].
using System;
using System.IO;
using System.Threading;

namespace CloudUploadService
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string storeFolder = Path.GetFullPath(args.Length > 1 ? args[1] : "received");
            using (var service = new UploadService(port, storeFolder))
            {
                Console.WriteLine("Upload service stand-in at {0}, keeping uploads in {1}. Ctrl+C ends it.", service.Address, storeFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
