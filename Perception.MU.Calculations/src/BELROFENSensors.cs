/*
 * The private constructor scans the sensor setup directory and builds one sensor per listed file.
 * Only sensors whose file reads successfully are kept. Callers then get the list through Items or
 * look up a single sensor by name. The scan runs only once, so later edits to the files are not
 * seen. A missing directory or unreadable files leave the list empty.
 */
using Perception.MU.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Shared catalogue of sensors, read once from MUSetup\BELROFENSensors beside the executing
    /// assembly. Unlike burden resistors, items stay in the order the file listing returns.
    /// </summary>
    public class BELROFENSensors
    {
        #region singleton instance

        // static singleton instance
        private static BELROFENSensors _instance = new BELROFENSensors();
        public static BELROFENSensors Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BELROFENSensors();
                }
                return _instance;
            }
        }
        #endregion

        private List<BELROFENSensor> _belrofenSensors = new List<BELROFENSensor>();

        private BELROFENSensors()
        {
            InitBELROFENSensorsFromSetupFiles();
        }

        /// <summary>
        /// Returns true when at least one sensor loaded. The constructor ignores this result, so
        /// callers can only spot an empty catalogue through Items.Count.
        /// </summary>
        private bool InitBELROFENSensorsFromSetupFiles()
        {

            const string belroFenSensorActiveDirName = "MUSetup";
            const string belroFenSensorActiveSubDirName = "BELROFENSensors";
            string parentDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), belroFenSensorActiveDirName);
            if (!string.IsNullOrEmpty(parentDir))
            {
                var belroFenSensorActiveDirFullPath = Path.Combine(parentDir, belroFenSensorActiveSubDirName);
                if (Directory.Exists(belroFenSensorActiveDirFullPath))
                {
                    // The second output of GetFileNames is discarded. A null or empty listing
                    // leaves the list empty.
                    var belroFenSensorFileNames = MUHelper.GetFileNames(belroFenSensorActiveDirFullPath, out string _);
                    if (belroFenSensorFileNames != null)
                    {
                        if (belroFenSensorFileNames.Length > 0)
                        {
                            for (var i = 0; i < belroFenSensorFileNames.Length; i++)
                            {
                                // The constructor name comes from the file's position in the
                                // listing, so the third file gets SELDAVIK2. Failed reads are
                                // skipped, so kept items can show gaps such as SELDAVIK0 followed
                                // by SELDAVIK2.
                                BELROFENSensor belroFenSensorActive = new BELROFENSensor(string.Format("SELDAVIK{0}", i));

                                if (belroFenSensorActive.ReadFromFile("BELROFENSensor", belroFenSensorFileNames[i], out var _))
                                {
                                    _belrofenSensors.Add(belroFenSensorActive);
                                }
                            }
                        }
                    }
                }
            }

            return _belrofenSensors.Count > 0;
        }

        public IReadOnlyList<BELROFENSensor> Items => _belrofenSensors;

        /// <summary>
        /// Case-sensitive linear search that returns the first match in listing order, or null when
        /// no sensor has that name.
        /// </summary>
        public BELROFENSensor GetBELROFENSensorByName(string sensorName)
        {
            for (var i = 0; i < _belrofenSensors.Count; i++)
            {
                if (_belrofenSensors[i].Name == sensorName)
                {
                    return _belrofenSensors[i];
                }
            }
            return null;
        }

    }
}
