/*
 * Holds the spectrogram settings as a bindable model and writes them to and reads them from
 * serialized data under fixed string keys. Each property setter goes through Set, which stores the
 * value and raises a change notification only when it differs from the current one. GetObjectData
 * writes the fields, and the protected constructor reads them back by the same keys. The reference
 * pool entry has no key, so it is null after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.DataSrc.Core.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// The spectrogram's own settings: mode (time or RPM) and transposition, the frame thinning by time
    /// (fixed span, one of N frames, auto scale) and by RPM (speed range and step, reference signal,
    /// one of N frames), and the Z axis colour bar. All but the reference signal are saved with the
    /// page.
    /// </summary>
    public class SpectrogramSetupDataModel : PropertyChanged, ISpectrogramSetup, ITimeFilteringProperties, IRPMFilteringProperties, ISpectrogramZAxisSetup, ISerializable
    {
        private SpectrogramSetupMode _mode = SpectrogramSetupMode.Time;
        private bool _isTransposed;
        /// <summary>
        /// NaN marks a fixed bound that has not been set, rather than zero, which is a valid time.
        /// </summary>
        private double _xMinFixed = double.NaN;
        private double _xMaxFixed = double.NaN;
        private int _timeOneOfN = 1;
        private bool _autoScale = true;
        private double _xMin;
        private double _xMax;
        private double _step;
        private int _rpmOneOfN = 1;
        private FrameSkippingType _skippingType = FrameSkippingType.OneOfNFrames;
        private IPoolEntryEx _referencePoolEntry;
        private double _minTime = double.NaN;
        private double _maxTime = double.NaN;
        private int _direction;
        /// <summary>
        /// Set compares this array by reference. Changing its cells in place raises no
        /// notification, while assigning a new array with equal contents does raise one.
        /// </summary>
        private double[,] _colorbar;
        /// <summary>
        /// Like Colorbar, this list is compared by reference, so adding or removing stops in place
        /// raises no notification.
        /// </summary>
        private List<Tuple<int, System.Drawing.Color>> _gradientStops;

        /// <summary>
        /// These keys are the names stored in saved pages. Renaming one means a page saved under
        /// the old name no longer restores that value.
        /// </summary>
        private const string c_Mode = "Mode";
        private const string c_IsTransposed = "IsTransposed";
        private const string c_XMinFixed = "XMinFixed";
        private const string c_XMaxFixed = "XMaxFixed";
        private const string c_TimeOneOfN = "TimeOneOfN";
        private const string c_AutoScale = "AutoScale";
        private const string c_XMin = "XMin";
        private const string c_XMax = "XMax";
        private const string c_Step = "Step";
        private const string c_RpmOneOfN = "RpmOneOfN";
        private const string c_SkippingType = "SkippingType";
        private const string c_MinTime = "MinTime";
        private const string c_MaxTime = "MaxTime";
        private const string c_Direction = "Direction";
        private const string c_Colorbar = "Colorbar";
        private const string c_GradientStops = "GradientStops";

        public SpectrogramSetupDataModel()
        {
        }

        /// <summary>
        /// Missing entries keep the field defaults; enums are stored as int.
        /// </summary>
        protected SpectrogramSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            // The stored int is cast back without a range check, so a number that matches no
            // SpectrogramSetupMode member still becomes the mode.
            _mode = (SpectrogramSetupMode)SerializationHelper.GetValue(info, c_Mode, (int)_mode);
            _isTransposed = SerializationHelper.GetValue(info, c_IsTransposed, _isTransposed);
            _xMinFixed = SerializationHelper.GetValue(info, c_XMinFixed, _xMinFixed);
            _xMaxFixed = SerializationHelper.GetValue(info, c_XMaxFixed, _xMaxFixed);
            _timeOneOfN = SerializationHelper.GetValue(info, c_TimeOneOfN, _timeOneOfN);
            _autoScale = SerializationHelper.GetValue(info, c_AutoScale, _autoScale);
            _xMin = SerializationHelper.GetValue(info, c_XMin, _xMin);
            _xMax = SerializationHelper.GetValue(info, c_XMax, _xMax);
            _step = SerializationHelper.GetValue(info, c_Step, _step);
            _rpmOneOfN = SerializationHelper.GetValue(info, c_RpmOneOfN, _rpmOneOfN);
            // The same unchecked int-to-enum cast as for the mode applies to the skipping type.
            _skippingType = (FrameSkippingType)SerializationHelper.GetValue(info, c_SkippingType, (int)_skippingType);
            _minTime = SerializationHelper.GetValue(info, c_MinTime, _minTime);
            _maxTime = SerializationHelper.GetValue(info, c_MaxTime, _maxTime);
            _direction = SerializationHelper.GetValue(info, c_Direction, _direction);
            _colorbar = SerializationHelper.GetValue(info, c_Colorbar, _colorbar);
            _gradientStops = SerializationHelper.GetValue(info, c_GradientStops, _gradientStops);
        }

        /// <summary>
        /// Every key written here must be read with the same name in the serialization constructor,
        /// or that value is lost on load.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Mode, (int)_mode);
            info.AddValue(c_IsTransposed, _isTransposed);
            info.AddValue(c_XMinFixed, _xMinFixed);
            info.AddValue(c_XMaxFixed, _xMaxFixed);
            info.AddValue(c_TimeOneOfN, _timeOneOfN);
            info.AddValue(c_AutoScale, _autoScale);
            info.AddValue(c_XMin, _xMin);
            info.AddValue(c_XMax, _xMax);
            info.AddValue(c_Step, _step);
            info.AddValue(c_RpmOneOfN, _rpmOneOfN);
            info.AddValue(c_SkippingType, (int)_skippingType);
            info.AddValue(c_MinTime, _minTime);
            info.AddValue(c_MaxTime, _maxTime);
            info.AddValue(c_Direction, _direction);
            info.AddValue(c_Colorbar, _colorbar);
            info.AddValue(c_GradientStops, _gradientStops);
        }

        public SpectrogramSetupMode SpectrogramSetupMode { get => _mode; set => Set(ref _mode, value, nameof(SpectrogramSetupMode)); }

        public bool IsTransposed { get => _isTransposed; set => Set(ref _isTransposed, value, nameof(IsTransposed)); }

        public double XMinFixed { get => _xMinFixed; set => Set(ref _xMinFixed, value, nameof(XMinFixed)); }

        public double XMaxFixed { get => _xMaxFixed; set => Set(ref _xMaxFixed, value, nameof(XMaxFixed)); }

        /// <summary>
        /// OneOfNFactor exists on both the time and the RPM filtering interfaces. Explicit
        /// implementations give each its own field, so setting one does not change the other.
        /// </summary>
        int ITimeFilteringProperties.OneOfNFactor { get => _timeOneOfN; set => Set(ref _timeOneOfN, value, nameof(ITimeFilteringProperties.OneOfNFactor)); }

        public bool AutoScale { get => _autoScale; set => Set(ref _autoScale, value, nameof(AutoScale)); }

        public double XMin { get => _xMin; set => Set(ref _xMin, value, nameof(XMin)); }

        public double XMax { get => _xMax; set => Set(ref _xMax, value, nameof(XMax)); }

        public double Step { get => _step; set => Set(ref _step, value, nameof(Step)); }

        /// <summary>
        /// nameof gives the plain member name, so both OneOfNFactor properties raise
        /// "OneOfNFactor". A listener cannot tell from the name alone whether the time or the RPM
        /// factor changed.
        /// </summary>
        int IRPMFilteringProperties.OneOfNFactor { get => _rpmOneOfN; set => Set(ref _rpmOneOfN, value, nameof(IRPMFilteringProperties.OneOfNFactor)); }

        public FrameSkippingType SkippingType { get => _skippingType; set => Set(ref _skippingType, value, nameof(SkippingType)); }

        public IPoolEntryEx ReferencePoolEntry { get => _referencePoolEntry; set => Set(ref _referencePoolEntry, value, nameof(ReferencePoolEntry)); }

        public double MinTime { get => _minTime; set => Set(ref _minTime, value, nameof(MinTime)); }

        public double MaxTime { get => _maxTime; set => Set(ref _maxTime, value, nameof(MaxTime)); }

        public int Direction { get => _direction; set => Set(ref _direction, value, nameof(Direction)); }

        public double[,] Colorbar { get => _colorbar; set => Set(ref _colorbar, value, nameof(Colorbar)); }

        public List<Tuple<int, System.Drawing.Color>> GradientStops { get => _gradientStops; set => Set(ref _gradientStops, value, nameof(GradientStops)); }

        private void Set<T>(ref T field, T value, string name)
        {
            // The default comparer uses double.Equals, which counts NaN as equal to NaN. For
            // example, setting XMinFixed to NaN while it is already NaN returns here and raises
            // nothing.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            // The notification comes after the write, so handlers that read the property back see
            // the new value.
            NotifyPropertyChanged(name);
        }
    }
}
