/*
 * Implements both the program and its workbench for the setpoint tests. Workbench returns the
 * object itself, and members the setpoint code does not use return null, false, fixed modes or
 * nothing. Streams are kept in a dictionary keyed by file name and data type, each key holding an
 * ordered list of name-and-bytes entries. SaveData replaces an entry of the same name, LoadData
 * returns every entry of a key as new streams, and Stored returns one entry's text. All three lock
 * the dictionary because writers may store from background tasks while a test reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Perception;
using Perception.Common;
using Perception.Interfaces;

namespace Perception.Tests.SetpointData
{
    /// <summary>
    /// The program as the setpoint code reaches it: a workbench that keeps the named streams each
    /// file gets (in memory, the file itself is created on disk) and gives them back.
    /// </summary>
    internal class SetpointTestProgram : IProgram, IWorkbench
    {
        /// <summary>
        /// Keys that differ only in letter case reach the same list because the comparer ignores
        /// case.
        /// </summary>
        private readonly Dictionary<string, List<KeyValuePair<string, byte[]>>> _files = new Dictionary<string, List<KeyValuePair<string, byte[]>>>(StringComparer.OrdinalIgnoreCase);

        public IWorkbench Workbench { get { return this; } }
        public IComponentManager ComponentManager { get { return Perception.ComponentManager.Instance; } }
        public ISheetManager SheetManager { get { return Perception.SheetManager.Instance; } }
        public void RegisterResetCallback(IResetCallback resetCallback) { }
        public bool DefinerMode { get { return false; } }
        public IRestrictionsManager RestrictionsManager { get { return null; } }
        public IRPC_CallbackManager RPC_CallbackManager { get { return null; } }
        public IPerceptionObjectManager ExternalObjectManager { get; set; }

        public ApplicationMode ApplicationMode { get { return ApplicationMode.Default; } }

        public UserMode UserMode { get { return UserMode.Normal; } }

        public RecordingInterface.IExperiment Experiment { get { return null; } }

        public IWorkbook PrimaryWorkbook { get { return null; } }

        public string CurrentVwb { get; set; }

        public string DefaultVwb { get { return null; } }

        public void SaveAsDefault()
        {
        }

        public void ToggleTabVisibility(ISheet sheet, bool visible)
        {
        }

        public ISheet NewSheet(ISheet besideSheet, Type sheetType)
        {
            return null;
        }

        public void DuplicateSheet(ISheet sheet, IWorkbook workbook)
        {
        }

        public void SaveInto(string fileName)
        {
        }

        public bool LoadData(string fileName, string dataType, out List<Stream> streams)
        {
            // The list is always assigned. When nothing is stored for the file and type it stays
            // empty and false is returned; otherwise it gets one new stream per entry, in stored
            // order.
            streams = new List<Stream>();
            lock (_files)
            {
                List<KeyValuePair<string, byte[]>> entries;
                if (!_files.TryGetValue(Key(fileName, dataType), out entries))
                    return false;
                foreach (var entry in entries)
                    streams.Add(new MemoryStream(entry.Value));
            }
            return true;
        }

        public bool SaveData(string fileName, string dataType, string name, Stream stream)
        {
            // The caller's stream is rewound and copied out, so the stored bytes cover the whole
            // stream whatever its position was.
            stream.Position = 0;
            var data = new MemoryStream();
            stream.CopyTo(data);
            // The file is there before its data can be seen stored.
            if (!File.Exists(fileName))
                File.WriteAllText(fileName, string.Empty);
            lock (_files)
            {
                List<KeyValuePair<string, byte[]>> entries;
                if (!_files.TryGetValue(Key(fileName, dataType), out entries))
                    _files[Key(fileName, dataType)] = entries = new List<KeyValuePair<string, byte[]>>();
                // Storing a name again removes the old entry and appends the new one at the end,
                // so that name moves to last place.
                entries.RemoveAll(entry => entry.Key == name);
                entries.Add(new KeyValuePair<string, byte[]>(name, data.ToArray()));
            }
            return true;
        }

        /// <summary>The text of the stream stored under the name, or null.</summary>
        public string Stored(string fileName, string dataType, string name)
        {
            lock (_files)
            {
                List<KeyValuePair<string, byte[]>> entries;
                if (_files.TryGetValue(Key(fileName, dataType), out entries))
                    foreach (var entry in entries)
                        if (entry.Key == name)
                            return System.Text.Encoding.UTF8.GetString(entry.Value);
            }
            return null;
        }

        private static string Key(string fileName, string dataType)
        {
            // For example, rec.pnrf with Setpoints gives the key "rec.pnrf|Setpoints".
            return fileName + "|" + dataType;
        }

        /// <summary>Waits up to five seconds for a background writer.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            // Up to 100 checks, 50 ms apart. It returns as soon as the condition holds, or after
            // the last try without signalling that it timed out.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
        }
    }
}
