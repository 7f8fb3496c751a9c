/*
 * Describes a configuration store with two separate key spaces: numbers under eDriveConfigKey and
 * strings under eDriveConfigStringKey. Each key space has its own add, get, presence check and key
 * listing.
 */
using System.Collections.Generic;

namespace Perception.eDrive.RPC
{
    internal interface IConfiguration
    {
        void Add(Sheets.eDrive.eDriveConfigKey key, double value);

        double Get(Sheets.eDrive.eDriveConfigKey key);

        bool HasValue(Sheets.eDrive.eDriveConfigKey key);

        void Add(Sheets.eDrive.eDriveConfigStringKey key, string value);

        string GetString(Sheets.eDrive.eDriveConfigStringKey key);

        bool HasStringValue(Sheets.eDrive.eDriveConfigStringKey key);

        IReadOnlyList<Sheets.eDrive.eDriveConfigKey> GetAllConfigKeys();

        IReadOnlyList<Sheets.eDrive.eDriveConfigStringKey> GetAllConfigStringKeys();
    }
}
