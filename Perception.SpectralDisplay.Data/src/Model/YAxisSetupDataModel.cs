/*
 * Keeps the level axis setup in four fields and raises a property change notice when any of them
 * really changes. It writes and reads the same four fields through ISerializable under four fixed
 * key names. The setters of the two fixed limits keep the minimum strictly below the maximum, so
 * the order in which they are set matters.
 */
using System;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// The level (Y) axis setup of a spectral display: scale style, autoscaling and the fixed limits.
    /// </summary>
    [Serializable]
    internal class YAxisSetupDataModel : PropertyChanged, ISpectralDisplayYAxisSetup, ISerializable
    {
        /// <summary>
        /// Keys shared by GetObjectData and the serialization constructor; both sides must use the
        /// same string for a value to be read back.
        /// </summary>
        private const string c_AxisStyle = "AxisStyle";
        private const string c_AutoScale = "AutoScale";
        private const string c_MaximumValueFixed = "MaximumValueFixed";
        private const string c_MinimumValueFixed = "MinimumValueFixed";

        private SpectralDisplayYAxisStyle _style = SpectralDisplayYAxisStyle.Linear;
        private bool _autoScale = true;
        /// <summary>
        /// The defaults give the range 0 to 1, which already satisfies the minimum-below-maximum
        /// rule the setters keep.
        /// </summary>
        private double _maxValueFixed = 1;
        private double _minValueFixed;

        public YAxisSetupDataModel()
        {
        }

        /// <summary>
        /// Field initializers run before this body, so each field's default is passed as the third
        /// argument to SerializationHelper.GetValue. The limits are assigned to the fields
        /// directly, not through the setters, so their ordering check is not applied to stored
        /// values.
        /// </summary>
        protected YAxisSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            // The enum is stored as an int, so it is cast on both the write and the read side.
            _style = (SpectralDisplayYAxisStyle)SerializationHelper.GetValue(info, c_AxisStyle, (int)_style);
            _autoScale = SerializationHelper.GetValue(info, c_AutoScale, _autoScale);
            _maxValueFixed = SerializationHelper.GetValue(info, c_MaximumValueFixed, _maxValueFixed);
            _minValueFixed = SerializationHelper.GetValue(info, c_MinimumValueFixed, _minValueFixed);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_AxisStyle, (int)_style);
            info.AddValue(c_AutoScale, _autoScale);
            info.AddValue(c_MaximumValueFixed, _maxValueFixed);
            info.AddValue(c_MinimumValueFixed, _minValueFixed);
        }

        public SpectralDisplayYAxisStyle Style
        {
            get { return _style; }
            set
            {
                if (_style == value) return;
                _style = value;
                NotifyPropertyChanged(nameof(Style));
            }
        }

        public bool AutoScale
        {
            get { return _autoScale; }
            set
            {
                if (_autoScale == value) return;
                _autoScale = value;
                NotifyPropertyChanged(nameof(AutoScale));
            }
        }

        /// <summary>
        /// The fixed upper limit; a value not above the lower limit is refused.
        /// </summary>
        public double MaximumValueFixed
        {
            get { return _maxValueFixed; }
            set
            {
                // With min 0 and max 1, setting 0 is refused (0 <= 0) and setting 5 is stored. The
                // check uses the current minimum, so to move both limits above the old maximum,
                // set the maximum first.
                if (_maxValueFixed == value || value <= _minValueFixed) return;
                _maxValueFixed = value;
                NotifyPropertyChanged(nameof(MaximumValueFixed));
            }
        }

        /// <summary>
        /// The fixed lower limit; a value not below the upper limit is refused.
        /// </summary>
        public double MinimumValueFixed
        {
            get { return _minValueFixed; }
            set
            {
                // This mirrors the maximum: with max 1, setting 1 or 2 is refused. To lower both
                // limits below the current minimum, set the minimum first.
                if (_minValueFixed == value || value >= _maxValueFixed) return;
                _minValueFixed = value;
                NotifyPropertyChanged(nameof(MinimumValueFixed));
            }
        }
    }
}
