/*
 * Opens a PNRF file as NSS storage and reads its System storage. It yields the recording's start
 * time and the mainframes whose administration storages PNRFMerge combines. It also holds the
 * stream helpers ReadAll and ReadXml, which read a stream from its start and parse it as UTF-8
 * XML. PNRFMerge uses ReadAll to copy streams.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF.Merge;

namespace Perception.PNRF
{
    /// <summary>
    /// Reads what a PNRF recording holds about itself. The file's "System" storage has the stream
    /// "RecordingInfo.xml" (&lt;RecordingInfo Year="" Day="" Time=""/&gt;, the UTC start), the
    /// storage "Settings" and one administration storage per mainframe, marked by its
    /// "MainframeInfo.xml" stream (&lt;MainframeInfo NetworkName="" IPAddress=""/&gt;).
    /// </summary>
    public class RecordingInfo
    {
        public RecordingInfo(string filename)
        {
            Filename = filename;
            // When Open gives null, the null-conditional leaves SystemStorage null as well.
            // PNRFMerge drops any source whose SystemStorage is null.
            RootStorage = NSSStorageHelper.Open(filename);
            SystemStorage = RootStorage?.OpenStorage(PNRFNames.System);
        }

        public string Filename { get; private set; }

        public NSSStorageHelper RootStorage { get; private set; }

        /// <summary>
        /// Null when the file is no PNRF recording.
        /// </summary>
        public NSSStorageHelper SystemStorage { get; private set; }

        /// <summary>
        /// The recording's start, RecordingTime.Empty when it is not stored.
        /// </summary>
        public RecordingTime StartTime
        {
            get
            {
                // The stream is opened and parsed again on every get; nothing is cached.
                XElement info = ReadXml(SystemStorage?.OpenStream(PNRFNames.RecordingInfo));
                if (info == null)
                    return RecordingTime.Empty;
                int year, day;
                double time;
                // Year and Day are parsed with the current culture, and Time with the invariant
                // culture, so "3600.5" reads as 3600.5 seconds on any machine. A missing or
                // unparsable attribute gives Empty.
                if (!int.TryParse((string)info.Attribute("Year"), out year)
                    || !int.TryParse((string)info.Attribute("Day"), out day)
                    || !double.TryParse((string)info.Attribute("Time"), NumberStyles.Float, CultureInfo.InvariantCulture, out time))
                    return RecordingTime.Empty;
                return new RecordingTime(year, day, time);
            }
        }

        public List<PNRFMerge.MainframeData> GetMainframeData()
        {
            List<PNRFMerge.MainframeData> result = new List<PNRFMerge.MainframeData>();
            if (SystemStorage == null)
                return result;
            // Every element of System is tried as a storage. Streams, and storages without a
            // MainframeInfo stream, give null here and are skipped.
            foreach (string name in SystemStorage.ElementNames)
            {
                NSSStorageHelper admin = SystemStorage.OpenStorage(name);
                XElement info = ReadXml(admin?.OpenStream(PNRFNames.MainframeInfo));
                if (info != null)
                    result.Add(new PNRFMerge.MainframeData((string)info.Attribute("NetworkName"), (string)info.Attribute("IPAddress"), name, admin));
            }
            return result;
        }

        internal static byte[] ReadAll(INSSStream stream)
        {
            string fileBase;
            nssFlags flags;
            long size, timeStamp;
            stream.GetInfo(out fileBase, out flags, out size, out timeStamp);
            // The stream is rewound first, so the whole stream is read whatever its earlier
            // position. The buffer length is the size GetInfo reports.
            stream.Seek(0, nssSeekFlags.NSS_SEEK_SET, out long position);
            byte[] data = new byte[size];
            int read;
            stream.Read(data, data.Length, out read);
            return data;
        }

        private static XElement ReadXml(INSSStream stream)
        {
            if (stream == null)
                return null;
            try
            {
                // Only malformed XML is caught and treated like a missing stream. Other exceptions
                // reach the caller.
                return XElement.Parse(Encoding.UTF8.GetString(ReadAll(stream)));
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }
    }
}
