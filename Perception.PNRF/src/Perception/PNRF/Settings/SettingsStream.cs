/*
 * Base for settings entries: subclasses supply the type tag and mainframe names, and this class
 * exposes them through explicit ISettingsInfo members and reads the stream's content as the
 * settings bytes.
 */
using System.Collections.Generic;
using Perception.NSS;

namespace Perception.PNRF.Settings
{
    /// <summary>
    /// Abstract base class to support Mainframe and Engine settings as objects.
    /// </summary>
    internal abstract class SettingsStream : ISettingsInfo
    {
        private INSSStream _stream = null;

        protected abstract SettingsInfoType SettingsType { get; }

        protected abstract IReadOnlyList<string> MainframeNames { get; }

        public SettingsStream(INSSStream stream)
        {
            _stream = stream;
        }

        SettingsInfoType ISettingsInfo.SettingsType
        {
            get
            {
                return SettingsType;
            }
        }

        IReadOnlyList<string> ISettingsInfo.MainframeNames
        {
            get
            {
                return this.MainframeNames;
            }
        }

        byte[] ISettingsInfo.Settings
        {
            get
            {
                long size;
                byte[] settingsMemory;
                int read;
                string filebase;
                nssFlags flags;
                long timestamp;
                // Each access queries the stream's total size, allocates an array of that length
                // and fills it with a single Read; the read length is the size cast to int, while
                // the array uses the full long size.
                _stream.GetInfo(out filebase, out flags, out size, out timestamp);
                settingsMemory = new byte[size];
                _stream.Read(settingsMemory, (int)size, out read);
                return settingsMemory;
            }
        }
    }
}
