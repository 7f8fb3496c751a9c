using Perception.MU.Interfaces;

using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// The most basic class a sensor in Perception MU should implement
    /// </summary>
    public abstract class BaseSensor : Core.Property.PropertyChanged, IDataSheet, IBaseSensor
    {
        #region Private
        string _name;
        string _dataSheet;
        string _extendedName;
        /// <summary>
        /// This is the default until a file is read; ReadFromFile falls back to this same value
        /// when NominalTemp is missing or unreadable.
        /// </summary>
        double _nominalTemperature = 23.0;          // NOSONAR
        string _dataSheetShortName;
        string _dataSheetInfo;
        string _dataSheetDate;
        #endregion

        #region Construction
        /// <summary>
        /// Do not create a base sensor direct. This is a base class
        /// </summary>
        /// <param name="name"></param>
        internal BaseSensor(string name)// NOSONAR
        {
            _name = name;
        }
        #endregion

        #region public properties
        /// <summary>
        /// The short name of the sensor
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set
            {
                if (value == _name)
                {
                    return;
                }
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The extended name of the sensor
        /// </summary>
        public string ExtendedName
        {
            get { return _extendedName; }
            private set
            {
                if (value == _extendedName)
                {
                    return;
                }
                _extendedName = value;
                NotifyPropertyChanged("ExtendedName");
            }
        }

        /// <summary>
        /// Nominal temperature (23degC).
        /// </summary>
        public double NominalTemperature
        {
            get { return _nominalTemperature; }
            private set
            {
                if (value == _nominalTemperature)
                {
                    return;
                }
                _nominalTemperature = value;
                NotifyPropertyChanged("NominalTemperature");
            }
        }

        /// <summary>
        /// The datasheet for this sensor
        /// </summary>
        string DataSheet
        {
            get { return _dataSheet; }
            set
            {
                if (value == _dataSheet)
                {
                    return;
                }
                _dataSheet = value;
                NotifyPropertyChanged("DataSheet");
            }
        }
        /// <summary>
        /// The datasheet short name for this sensor
        /// </summary>
        string DataSheetShortName
        {
            get { return _dataSheetShortName; }
            set
            {
                if (value == _dataSheetShortName)
                {
                    return;
                }
                _dataSheetShortName = value;
                NotifyPropertyChanged("DataSheetShortName");
            }
        }

        /// <summary>
        /// The datasheet info for this sensor
        /// </summary>
        string DataSheetInfo
        {
            get { return _dataSheetInfo; }
            set
            {
                if (value == _dataSheetInfo)
                {
                    return;
                }
                _dataSheetInfo = value;
                NotifyPropertyChanged("DataSheetInfo");
            }
        }

        /// <summary>
        /// The datasheet date for this sensor
        /// </summary>
        string DataSheetDate
        {
            get { return _dataSheetDate; }
            set
            {
                if (value == _dataSheetDate)
                {
                    return;
                }
                _dataSheetDate = value;
                NotifyPropertyChanged("DataSheetDate");
            }
        }

        /// <summary>
        /// The subfolder to search for documentation for this class of sensors
        /// </summary>
        internal virtual string SubFolder
        {
            // Derived sensors override this to pick their documentation folder. An empty value
            // makes the documentation path MUSetup\Documentation.
            get { return string.Empty; }
        }
        #endregion

        #region IDatasheetProvider

        /// <summary>
        /// The datasheet for this sensor
        /// </summary>
        string IDataSheet.DataSheet
        {
            get
            {
                return DataSheet;
            }
        }

        /// <summary>
        /// The datasheet short name for this sensor
        /// </summary>
        string IDataSheet.DataSheetShortName
        {
            get { return DataSheetShortName; }
        }

        /// <summary>
        /// The datasheet info for this sensor
        /// </summary>
        string IDataSheet.DataSheetInfo
        {
            get { return DataSheetInfo; }
        }

        /// <summary>
        /// The datasheet date for this sensor
        /// </summary>
        string IDataSheet.DataSheetDate
        {
            get { return DataSheetDate; }
        }

        /// <summary>
        /// Data sheet filename of sensor for sensor info dialog
        /// </summary>
        string IDataSheet.DataSheetFileName
        {
            get
            {
                if (string.IsNullOrEmpty(DataSheet))
                {
                    return string.Empty;
                }
                var workingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var dir = Path.Combine(workingDirectory, "MUSetup");
                // For example, a BurdenResistor with the datasheet "a.pdf" resolves to
                // MUSetup\BurdenResistors\Documentation\a.pdf next to the assembly.
                return Path.Combine(dir, SubFolder, "Documentation", DataSheet);
            }
        }
        #endregion


        #region operations

        /// <summary>
        /// Determines a custom string representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reads generic data of each sensor type from a file
        /// </summary>
        /// <param name="inputType"></param>
        /// <param name="fileName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            // The input type is passed through to GetAllText together with the file name; derived
            // classes read the same file again with the same type.
            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            var name = MUHelper.GetStringValue("Name", data);
            // A missing name fails the whole read, and the derived classes then stop before
            // parsing their own fields.
            if (string.IsNullOrEmpty(name))
            {
                msg = $"File '{fileName}' does not have a name field";
                return false;
            }

            Name = name;

            var exName = MUHelper.GetStringValue("ExtendedName", data);
            // A missing ExtendedName keeps the previous value instead of clearing it.
            if (!string.IsNullOrEmpty(exName)) ExtendedName = exName;

            var dataSheet = MUHelper.GetStringValue("DataSheet", data);
            if (!string.IsNullOrEmpty(dataSheet)) DataSheet = dataSheet;

            var temp = MUHelper.GetDoubleValue("NominalTemp", data, 1.0);
            // NaN is treated as "not given" and mapped back to the 23 degC default.
            if (double.IsNaN(temp))
            {
                NominalTemperature = 23.0;
            }
            else
            {
                NominalTemperature = temp;
            }

            // This assigns DataSheet again unconditionally, so a missing key ends as whatever
            // GetStringValue returns for it, overriding the guarded assignment above.
            DataSheet = MUHelper.GetStringValue("DataSheet", data);
            DataSheetShortName = MUHelper.GetStringValue("DataSheetShortName", data);
            DataSheetInfo = MUHelper.GetStringValue("DataSheetInfo", data);
            DataSheetDate = MUHelper.GetStringValue("DataSheetDate", data);

            // The message from GetAllText is left as it is on success; derived classes overwrite
            // it.
            return true;
        }
        #endregion
    }
}
