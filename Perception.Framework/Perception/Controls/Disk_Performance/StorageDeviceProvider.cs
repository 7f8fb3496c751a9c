using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.Controls.Disk_Performance
{
    /// <summary>The storage devices recordings go to, by their root, with their measured speed.</summary>
    public class StorageDeviceProvider
    {
        private static readonly StorageDeviceProvider s_instance = new StorageDeviceProvider();
        /// <summary>
        /// Roots compare without case, so "c:\" and "C:\" share one device.
        /// </summary>
        private readonly Dictionary<string, StorageDevice> _devices = new Dictionary<string, StorageDevice>(StringComparer.OrdinalIgnoreCase);

        public static StorageDeviceProvider Instance { get { return s_instance; } }

        public event Action StorageDevicePerformanceChanged;

        public StorageDevice GetStorageDevice(string location)
        {
            // A null or empty location maps to the empty root and shares one device. Other paths
            // are made absolute first, so a relative path resolves against the current directory.
            string root = string.IsNullOrEmpty(location) ? string.Empty : Path.GetPathRoot(Path.GetFullPath(location));
            // The lock keeps lookup and insert together, so one root only ever gets one device.
            lock (_devices)
            {
                StorageDevice device;
                if (!_devices.TryGetValue(root, out device))
                {
                    device = new StorageDevice(root);
                    // Devices are never removed, so each forwarding handler lives as long as the
                    // provider.
                    device.PerformanceChanged += () => StorageDevicePerformanceChanged?.Invoke();
                    _devices[root] = device;
                }
                return device;
            }
        }
    }
}
