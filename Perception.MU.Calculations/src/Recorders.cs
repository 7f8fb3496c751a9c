/*
 * Loads recorder definitions from the files in MUSetup\Recorders beside the executing assembly
 * into one shared list. The list is filled once by the private constructor, which the static
 * initializer runs. Each listed file gets a Recorder, and the result of its read decides whether
 * it is kept. Unlike the other catalogues, this read takes no tag string. Callers find recorders
 * by name or by RecorderType, and both lookups scan in listing order.
 */
using Perception.MU.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    public class Recorders
    {
        #region singleton instance

        // static singleton instance
        private static Recorders _instance = new Recorders();
        public static Recorders Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Recorders();
                }
                return _instance;
            }
        }
        #endregion

        private List<Recorder> _recorders = new List<Recorder>();

        private Recorders()
        {
            InitRecordersFromSetupFiles();
        }

        private bool InitRecordersFromSetupFiles()
        {
            const string recordersActiveDirName = "MUSetup";
            const string recordersActiveSubDirName = "Recorders";
            string parentDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), recordersActiveDirName);
            if (!string.IsNullOrEmpty(parentDir))
            {
                var recordersActiveDirFullPath = Path.Combine(parentDir, recordersActiveSubDirName);
                if (Directory.Exists(recordersActiveDirFullPath))
                {
                    // The second output of GetFileNames is ignored. A null or empty listing simply
                    // leaves no recorders.
                    var recordersFileNames = MUHelper.GetFileNames(recordersActiveDirFullPath, out string _);
                    if (recordersFileNames != null)
                    {
                        if (recordersFileNames.Length > 0)
                        {
                            for (var i = 0; i < recordersFileNames.Length; i++)
                            {
                                // Constructor names follow the file index, GN0, GN1 and so on. A
                                // failed read is dropped and leaves a gap in the kept names.
                                Recorder recorderActive = new Recorder(string.Format("GN{0}", i));

                                if (recorderActive.ReadFromFile(recordersFileNames[i], out var _))
                                {
                                    _recorders.Add(recorderActive);
                                }
                            }
                        }
                    }
                }
            }

            // The constructor discards this result, so callers see an empty catalogue only through
            // Items.Count.
            return _recorders.Count > 0;
        }

        public IReadOnlyList<Recorder> Items => _recorders;

        /// <summary>
        /// Case-sensitive linear search that returns the first recorder with that name, or null.
        /// </summary>
        public Recorder GetRecorderByName(string recorderName)
        {
            for (var i = 0; i < _recorders.Count; i++)
            {
                if (_recorders[i].Name == recorderName)
                {
                    return _recorders[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first recorder of the given type in listing order. When several files share
        /// a type, only the earliest listed one is reachable here. Returns null if none match.
        /// </summary>
        public Recorder GetRecorderByType(RecorderType recorderType)
        {
            for (var i = 0; i < _recorders.Count; i++)
            {
                if (_recorders[i].RecorderType == recorderType)
                {
                    return _recorders[i];
                }
            }
            return null;
        }
    }
}
