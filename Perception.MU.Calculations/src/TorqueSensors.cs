/*
 * Builds the torque sensor catalogue once, when the class is first used. The private constructor
 * lists the data sheet files of the folder, reads each into a TorqueSensor and keeps those that
 * read without error, in file order. Callers reach the shared object through Instance, then use
 * Items or look a sensor up by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Shared catalogue of torque sensors, read once from the MUSetup\TorqueSensors folder beside
    /// the executing assembly, like the other catalogues.
    /// </summary>
    public class TorqueSensors
    {
        private static TorqueSensors _instance = new TorqueSensors();

        public static TorqueSensors Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TorqueSensors();
                }
                return _instance;
            }
        }

        private List<TorqueSensor> _torqueSensors = new List<TorqueSensor>();

        private TorqueSensors()
        {
            // The folder is found from the assembly's location, not the working directory. If it
            // is missing, the catalogue stays empty and nothing fails.
            string dir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MUSetup", "TorqueSensors");
            if (!Directory.Exists(dir))
                return;

            var fileNames = MUHelper.GetFileNames(dir, out string _);
            if (fileNames == null)
                return;

            for (var i = 0; i < fileNames.Length; i++)
            {
                // Each sensor starts with a name from its file's position (T0, T1 and so on). A
                // file that fails to read is skipped, so positions in Items can differ from those
                // in fileNames.
                TorqueSensor sensor = new TorqueSensor(string.Format("T{0}", i));
                if (sensor.ReadFromFile("TorqueSensor", fileNames[i], out var _))
                {
                    _torqueSensors.Add(sensor);
                }
            }
        }

        public IReadOnlyList<TorqueSensor> Items => _torqueSensors;

        /// <summary>
        /// Exact, case-sensitive match; the first in file order wins; null when none matches.
        /// </summary>
        public TorqueSensor GetTorqueSensorByName(string sensorName)
        {
            for (var i = 0; i < _torqueSensors.Count; i++)
            {
                if (_torqueSensors[i].Name == sensorName)
                {
                    return _torqueSensors[i];
                }
            }
            return null;
        }
    }
}
