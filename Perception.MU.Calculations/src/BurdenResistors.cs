/*
 * Builds the shared list of burden resistors from the setup files under MUSetup\BurdenResistors
 * beside the executing assembly. It creates one object per listed file and keeps only those that
 * read successfully. After loading, the list is sorted by ascending resistance, so both Items and
 * name lookups see the lowest resistance first. Loading runs once, from the static initializer
 * through the private constructor. A missing directory or no readable file gives an empty list.
 */
using Perception.MU.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    public class BurdenResistors
    {
        #region singleton instance

        // static singleton instance
        private static BurdenResistors _instance = new BurdenResistors();
        public static BurdenResistors Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BurdenResistors();
                }
                return _instance;
            }
        }
        #endregion

        private List<BurdenResistor> _burdenResistors = new List<BurdenResistor>();

        private BurdenResistors()
        {
            InitBurdenResistorsFromSetupFiles();
        }

        /// <summary>
        /// Returns true when anything loaded. The constructor discards this, so callers detect an
        /// empty catalogue through Items.Count.
        /// </summary>
        private bool InitBurdenResistorsFromSetupFiles()
        {
            const string burderResistorsActiveDirName = "MUSetup";
            const string burderResistorsActiveSubDirName = "BurdenResistors";
            string parentDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), burderResistorsActiveDirName);
            if (!string.IsNullOrEmpty(parentDir))
            {
                var burderResistorsActiveDirFullPath = Path.Combine(parentDir, burderResistorsActiveSubDirName);
                if (Directory.Exists(burderResistorsActiveDirFullPath))
                {
                    var burderResistorsFileNames = MUHelper.GetFileNames(burderResistorsActiveDirFullPath, out string _);
                    if (burderResistorsFileNames != null)
                    {
                        if (burderResistorsFileNames.Length > 0)
                        {
                            for (var i = 0; i < burderResistorsFileNames.Length; i++)
                            {
                                // The constructor name follows the file index, for example
                                // SELDAVIK0, SELDAVIK1. A file that fails to read leaves a gap in
                                // the numbering of kept items.
                                BurdenResistor burderResistorActive = new BurdenResistor(string.Format("SELDAVIK{0}", i));

                                if (burderResistorActive.ReadFromFile("BurdenResistor", burderResistorsFileNames[i], out var _))
                                {
                                    _burdenResistors.Add(burderResistorActive);
                                }
                            }
                        }
                    }
                }
            }
            // Sorting is skipped for zero or one item. Resistances 100, 10 and 50 come out as 10,
            // 50, 100. List.Sort is not stable, so resistors with equal Resistance may end up in
            // any order relative to each other.
            if (_burdenResistors.Count > 1)
            {
                _burdenResistors.Sort((x, y) =>
                {
                    return x.Resistance.CompareTo(y.Resistance);
                });
            }

            return _burdenResistors.Count > 0;
        }

        public IReadOnlyList<BurdenResistor> Items => _burdenResistors;

        /// <summary>
        /// Returns the first match in sorted order, so among duplicate names the lowest resistance
        /// wins. Returns null when nothing matches.
        /// </summary>
        public BurdenResistor GetBurdenResistorsByName(string burdenResistorName)
        {
            for (var i = 0; i < _burdenResistors.Count; i++)
            {
                if (_burdenResistors[i].Name == burdenResistorName)
                {
                    return _burdenResistors[i];
                }
            }
            return null;
        }
    }
}
