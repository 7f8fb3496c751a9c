/*
 * Reads the LEM setup files under MUSetup\LEMS beside the executing assembly into one shared list.
 * The list is created once by the static initializer through the private constructor. Each listed
 * file gets a LEM named after its index and is kept only if its read succeeds. The list keeps
 * listing order and is exposed read-only through Items or searched by name.
 */
using Perception.MU.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    public class LEMS
    {
        #region singleton instance

        // static singleton instance
        private static LEMS _instance = new LEMS();
        public static LEMS Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LEMS();
                }
                return _instance;
            }
        }
        #endregion

        private List<LEM> _lems = new List<LEM>();

        private LEMS()
        {
            InitLemsFromSetupFiles();
        }

        private bool InitLemsFromSetupFiles()
        {
            const string lemActiveDirName = "MUSetup";
            const string lemActiveSubDirName = "LEMS";
            string parentDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), lemActiveDirName);
            if (!string.IsNullOrEmpty(parentDir))
            {
                var lemActiveDirFullPath = Path.Combine(parentDir, lemActiveSubDirName);
                if (Directory.Exists(lemActiveDirFullPath))
                {
                    var lemFileNames = MUHelper.GetFileNames(lemActiveDirFullPath, out string _);
                    if (lemFileNames != null)
                    {
                        if (lemFileNames.Length > 0)
                        {
                            for (var i = 0; i < lemFileNames.Length; i++)
                            {
                                // The first file yields LEM0, the next LEM1. A skipped file leaves
                                // a gap in the numbering of kept items.
                                LEM lemActive = new LEM(string.Format("LEM{0}", i));

                                if (lemActive.ReadFromFile("LEM", lemFileNames[i], out var _))
                                {
                                    _lems.Add(lemActive);
                                }
                            }
                        }
                    }
                }
            }

            // True if anything loaded. The constructor discards this, so callers check Items.Count
            // instead.
            return _lems.Count > 0;
        }

        public IReadOnlyList<LEM> Items => _lems;

        /// <summary>
        /// Case-sensitive linear search that returns the first match in listing order, or null.
        /// </summary>
        public LEM GetLEMByName(string lemName)
        {
            for (var i = 0; i < _lems.Count; i++)
            {
                if (_lems[i].Name == lemName)
                {
                    return _lems[i];
                }
            }
            return null;
        }

    }
}
