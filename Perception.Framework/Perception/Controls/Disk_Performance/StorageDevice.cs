using System;
using System.Diagnostics;
using System.IO;

namespace Perception.Controls.Disk_Performance
{
    /// <summary>A storage device by its root, with its measured write speed (MB/s; NaN until measured).</summary>
    public class StorageDevice
    {
        internal StorageDevice(string root)
        {
            Root = root;
        }

        public string Root { get; private set; }
        public double Performance { get; private set; } = double.NaN;

        internal event Action PerformanceChanged;

        /// <summary>Measures the write speed by writing a test file of 4 MB into the location.</summary>
        public void DoPerformanceTest(string location)
        {
            // The file is 4 MB: 4 × 1024 × 1024 = 4,194,304 bytes.
            const int size = 4 * 1024 * 1024;
            string file = Path.Combine(location, "perception_disk_test.tmp");
            try
            {
                Directory.CreateDirectory(location);
                var data = new byte[size];
                Stopwatch watch = Stopwatch.StartNew();
                // WriteThrough asks the system to pass the data on to the device instead of only
                // caching it, so the time measured is the device's own write time.
                using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None, 65536, FileOptions.WriteThrough))
                    stream.Write(data, 0, data.Length);
                watch.Stop();
                // 4 MB in 0.5 s gives 8 MB/s. The 1e-6 s floor keeps a zero elapsed time from
                // dividing by zero, which caps the result at 4,000,000 MB/s.
                Performance = size / (1024.0 * 1024.0) / Math.Max(watch.Elapsed.TotalSeconds, 1e-6);
            }
            catch (IOException)
            {
                // A location that cannot be written reports 0 instead of staying NaN.
                Performance = 0;
            }
            catch (UnauthorizedAccessException)
            {
                Performance = 0;
            }
            finally
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            // Raised after every measurement, including one handled as 0 above. Any other
            // exception leaves the method before this line, so no change is raised.
            PerformanceChanged?.Invoke();
        }
    }
}
