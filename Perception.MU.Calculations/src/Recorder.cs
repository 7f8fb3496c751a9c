/*
 * Describes a recorder: its model, the current and voltage range lists, per-range current shunt
 * factors, current integration methods and datasheet details, all loaded from one file. It stands
 * apart from the sensor hierarchy but follows the same pattern: private setters raise change
 * notifications, and the datasheet fields are exposed only through the explicit IDataSheet
 * implementation. The constructor creates empty current and voltage Range objects, and
 * ReadFromFile fills their Values in place rather than replacing them.
 * GetAmplifierShuntForCurrentRange then pairs the current range list with the shunt factor list by
 * index.
 */
using Perception.MU.Interfaces;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// The class represents a recorder
    /// </summary>
    public class Recorder : Core.Property.PropertyChanged, IDataSheet
    {
        #region Members
        string _name;
        /// <summary>
        /// Created in the constructor and never replaced afterwards; ReadFromFile only changes its
        /// Unit and Values.
        /// </summary>
        Range _currentRange;
        /// <summary>
        /// Index-aligned with the current range Values, so factor i belongs to range i. It stays
        /// null until ReadFromFile assigns it, and GetAmplifierShuntForCurrentRange checks for
        /// that.
        /// </summary>
        List<double> _currentShuntFactors;
        Range _voltageRange;
        /// <summary>
        /// Null until ReadFromFile assigns it, so CurrentMethodes returns null for a recorder whose
        /// file was never read.
        /// </summary>
        List<string> _currentMethodes;
        RecorderType _recorderType;
        string _dataSheet;
        string _dataSheetShortName;
        string _dataSheetInfo;
        string _dataSheetDate;
        #endregion


        #region Construction
        public Recorder(string name)
        {
            _name = name;
            // Both Range objects are non-null right after construction, before any file is read.
            InitRanges();
        }
        #endregion


        #region Properties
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
        /// Range for currents (A)
        /// </summary>
        public Range CurrentRange
        {
            get { return _currentRange; }
            private set
            {
                // Reference comparison: only the exact same Range instance is ignored.
                if (value == _currentRange)
                {
                    return;
                }
                _currentRange = value;
                NotifyPropertyChanged("CurrentRange");
            }
        }

        /// <summary>
        /// Range for voltage (V)
        /// </summary>
        public Range VoltageRange
        {
            get { return _voltageRange; }
            private set
            {
                if (value == _voltageRange)
                {
                    return;
                }
                _voltageRange = value;
                NotifyPropertyChanged("VoltageRange");
            }
        }

        /// <summary>
        /// List of current integration methodes
        /// </summary>
        public IReadOnlyList<string> CurrentMethodes
        {
            get { return _currentMethodes; }
            private set
            {
                if (value == _currentMethodes)
                {
                    return;
                }
                // The list is copied, so the caller's list and this one are independent
                // afterwards.
                _currentMethodes = new List<string>(value);
                NotifyPropertyChanged("CurrentMethodes");
            }
        }

        /// <summary>
        /// List of current shunt factors for GN610/RemoteProbe
        /// </summary>
        public IReadOnlyList<double> CurrentShuntFactors
        {
            get { return _currentShuntFactors; }
            private set
            {
                if (value == _currentShuntFactors)
                {
                    return;
                }
                _currentShuntFactors = new List<double>(value);
                NotifyPropertyChanged("CurrentShuntFactors");
            }
        }

        /// <summary>
        /// The recorder type (e.g.GN310 or GN610)
        /// </summary>
        public RecorderType RecorderType
        {
            get { return _recorderType; }
            private set
            {
                if (value == _recorderType)
                {
                    return;
                }
                _recorderType = value;
                NotifyPropertyChanged("RecorderType");
            }
        }


        /// <summary>
        /// The datasheet for this Recorder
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
        /// The datasheet short name for this Recorder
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
        /// The datasheet info for this Recorder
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
        /// The datasheet date for this Recorder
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
        #endregion


        #region Operations

        /// <summary>
        /// Initialize the ranges to a default empty list
        /// </summary>
        private void InitRanges()
        {
            CurrentRange = new Range("Current ranges", "A");
            VoltageRange = new Range("Voltage ranges", "V");
        }

        /// <summary>
        /// Read recorder data from a file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ReadFromFile(string fileName, out string msg)
        {
            // The category passed to MUHelper is fixed to "Recorder"; on failure msg carries the
            // helper's reason.
            var lines = MUHelper.GetAllText("Recorder", fileName, out msg);
            if (string.IsNullOrEmpty(lines))
            {
                return false;
            }

            var name = MUHelper.GetStringValue("Name", lines);
            // Name is the only mandatory field; without it the read stops before the model is
            // examined.
            if (string.IsNullOrEmpty(name))
            {
                msg = $"File: '{fileName}' does not have a name field";
                return false;
            }

            Name = name;

            // Model names are matched ignoring case; an unrecognised model string falls back to
            // the same type as the first branch.
            var model = MUHelper.GetStringValue("Model", lines);
            if (model.Equals("GN310", StringComparison.CurrentCultureIgnoreCase))
            {
                RecorderType = RecorderType.GN310;
            }
            else if (model.Equals("GN610", StringComparison.CurrentCultureIgnoreCase))
            {
                RecorderType = RecorderType.GN610;
                // Only this branch relabels the current range unit, from the "A" set in InitRanges
                // to "V"; the other branches leave the unit untouched.
                CurrentRange.Unit = "V";
            }
            else if (model.Equals("RemoteProbe", StringComparison.CurrentCultureIgnoreCase))
            {
                RecorderType = RecorderType.RemoteProbe;
            }
            else
            {
                RecorderType = RecorderType.GN310;
            }

            // Values are written onto the Range objects from InitRanges. The shunt factors must
            // line up by index with these current ranges for the lookup in
            // GetAmplifierShuntForCurrentRange.
            CurrentRange.Values = MUHelper.GetDoubleValues("CurrentRanges", lines, 1.0);
            CurrentShuntFactors = MUHelper.GetDoubleValues("CurrentShuntFactors", lines, 1.0);
            VoltageRange.Values = MUHelper.GetDoubleValues("VoltageRanges", lines, 1.0);
            CurrentMethodes = MUHelper.GetStringValues("CurrentMethodes", lines);

            // Datasheet fields are assigned from the file unconditionally, replacing any earlier
            // values.
            DataSheet = MUHelper.GetStringValue("DataSheet", lines);
            DataSheetShortName = MUHelper.GetStringValue("DataSheetShortName", lines);
            DataSheetInfo = MUHelper.GetStringValue("DataSheetInfo", lines);
            DataSheetDate = MUHelper.GetStringValue("DataSheetDate", lines);

            // A successful read clears msg.
            msg = "";
            return true;
        }

        /// <summary>
        /// Gets the shunt for the current range matching the amplifier span
        /// </summary>
        /// <param name="amplifierSpan">The output span of the amplifier</param>    
        /// <returns></returns>
        public double GetAmplifierShuntForCurrentRange(double amplifierSpan)
        {
            // A missing current range gives the neutral factor 1.0, as does any span that has no
            // matching shunt factor.
            if (_currentRange == null)
            {
                return 1.0;
            }
            // Values is copied into a List so IndexOf can be used. IndexOf matches by exact double
            // equality, so the span must equal a configured range value exactly.
            var ranges = new List<double>(_currentRange.Values);
            int index = ranges.IndexOf(amplifierSpan);
            // Example: ranges [0.1, 1, 10] with shunt factors [100, 10, 1]. Span 1 is found at
            // index 1 and returns 10; span 2 is not found and returns 1.0, as would span 10 if
            // only two factors had been read.
            if (index >= 0 && _currentShuntFactors != null && index < _currentShuntFactors.Count)
            {
                return _currentShuntFactors[index];
            }
            return 1.0;
        }
        #endregion


        #region IDatasheetProvider

        /// <summary>
        /// The datasheet for this Recorder
        /// </summary>
        string IDataSheet.DataSheet
        {
            get
            {
                return DataSheet;
            }
        }

        /// <summary>
        /// The datasheet short name for this Recorder
        /// </summary>
        string IDataSheet.DataSheetShortName
        {
            get { return DataSheetShortName; }
        }

        /// <summary>
        /// The datasheet info for this Recorder
        /// </summary>
        string IDataSheet.DataSheetInfo
        {
            get { return DataSheetInfo; }
        }

        /// <summary>
        /// The datasheet date for this Recorder
        /// </summary>
        string IDataSheet.DataSheetDate
        {
            get { return DataSheetDate; }
        }

        /// <summary>
        /// Data sheet filename of the recorder for the info dialog
        /// </summary>
        string IDataSheet.DataSheetFileName
        {
            get
            {
                // Without a datasheet name there is no file path, rather than a path ending in the
                // documentation folder.
                if (string.IsNullOrEmpty(DataSheet))
                {
                    return string.Empty;
                }
                // The path is the executing assembly's folder, then MUSetup, then the fixed
                // Recorders\Documentation subfolder, ending in the DataSheet file name.
                var workingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var dir = Path.Combine(workingDirectory, "MUSetup");
                return Path.Combine(dir, @"Recorders\Documentation", DataSheet);
            }
        }
        #endregion


    }
}
