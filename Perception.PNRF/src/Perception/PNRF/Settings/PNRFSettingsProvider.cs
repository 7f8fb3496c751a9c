/*
 * Lazily collects settings and mainframe metadata from the PNRF file named at construction. Each
 * list is built on its first read by opening the file through RecordingInfo, then cached, so later
 * reads return the same list without reopening. Settings gathers at most one engine settings
 * stream from the Settings storage plus one blob for each mainframe whose admin storage holds
 * Settings.blob. StreamFromSettings turns any entry's bytes into a rewound memory stream.
 */
using Perception.NSS.Helper;
using Perception.NSS;
using static Perception.PNRF.Merge.PNRFMerge;
using System.Collections.Generic;
using System.IO;

namespace Perception.PNRF.Settings
{
    public class PNRFSettingsProvider
    {
        private string _filename = null;
        private List<ISettingsInfo> _settings = null;
        private List<IMainframeData> _mainframeData = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename"></param>
        public PNRFSettingsProvider(string filename)
        {
            _filename = filename;
        }

        /// <summary>
        /// Provides access to the currently-opened PNRF's mainframe metadata (recorder IP address, 
        /// network name, etc.) for network mainframes.  This will enable us to open mainframe setup 
        /// files and extract settings, etc.
        /// 
        /// In all cases for the current recording, there will only be *1* instance of MainframeData 
        /// </summary>
        public IReadOnlyList<IMainframeData> MainframeData
        {
            get
            {
                // A null field means the list is not built yet; an empty list is still cached, so
                // a file with no mainframes is not read again.
                if (_mainframeData==null)
                {
                    _mainframeData = new List<IMainframeData>();
                    RecordingInfo r = new RecordingInfo(_filename);

                    List<Perception.PNRF.Merge.PNRFMerge.MainframeData> info = r.GetMainframeData();

                    foreach(MainframeData m in info)
                    {
                        _mainframeData.Add(m);
                    }
                }
                return _mainframeData;
            }
        }



        /// <summary>
        /// Returns a list of settings in this file.
        /// </summary>
        public IReadOnlyList<ISettingsInfo> Settings
        {
            get
            {
                if (_settings==null)
                {
                    _settings = new List<ISettingsInfo>();
                    RecordingInfo r = new RecordingInfo(_filename);
                    // The null-conditional skips engine settings when the file has no system
                    // storage, and a missing Settings storage also leaves resultStorage null.
                    NSSStorageHelper resultStorage = r.SystemStorage?.OpenStorage(PNRFNames.Settings);
                    if (resultStorage!=null)
                    {
                        INSSStream stream = resultStorage.OpenStream(PNRFNames.EngineSettings);
                        // Plain Settings.xml wins; the compressed form is opened only when it is
                        // absent, so at most one engine entry is added.
                        if (stream==null)
                            stream = resultStorage.OpenStream(PNRFNames.CompressedEngineSettings);

                        if (stream!=null)
                            _settings.Add(new EngineSettings(stream));
                       
                    }

                    List<MainframeData> mainframeInfo = r.GetMainframeData();

                    foreach(MainframeData m in mainframeInfo)
                    {
                        NSSStorageHelper mainframeStorage = m.AdminStorage;

                        INSSStream stream = mainframeStorage.OpenStream(PNRFNames.SettingsBlob);
                        // Mainframes without a Settings.blob stream are skipped, so there may be
                        // fewer blobs than mainframes.
                        if (stream!=null)
                        {
                            _settings.Add(new MainframeBlob(m.NetworkName, stream));

                        }
                    }
                }
                return _settings;

            }
        }


        public static Stream StreamFromSettings(ISettingsInfo settings)
        {
            Stream result = new MemoryStream();
            byte[] data = settings.Settings;
            result.Write(data, 0, data.Length);
            // Write leaves Position at the end, so without this rewind a caller reading the stream
            // would get no bytes.
            result.Position = 0;
            return result;
        }
    }
}
