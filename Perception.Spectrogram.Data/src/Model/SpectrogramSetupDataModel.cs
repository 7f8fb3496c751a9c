using System;
using System.Collections.Generic;
using Perception.Core.Property;
using Perception.DataSrc.Core.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// The spectrogram's own settings: mode (time or RPM) and transposition, the frame thinning by time
    /// (fixed span, one of N frames, auto scale) and by RPM (speed range and step, reference signal,
    /// one of N frames), and the Z axis colour bar.
    /// </summary>
    public class SpectrogramSetupDataModel : PropertyChanged, ISpectrogramSetup, ITimeFilteringProperties, IRPMFilteringProperties, ISpectrogramZAxisSetup
    {
        /// <summary>
        /// Defaults: Time mode, fixed time limits NaN, every frame kept (one of 1), autoscaling on,
        /// and RPM thinning by one of N frames.
        /// </summary>
        private SpectrogramSetupMode _mode = SpectrogramSetupMode.Time;
        private bool _isTransposed;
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
        /// <summary>
        /// MinTime and MaxTime start as NaN; test them with double.IsNaN.
        /// </summary>
        private double _minTime = double.NaN;
        private double _maxTime = double.NaN;
        private int _direction;
        private double[,] _colorbar;
        private List<Tuple<int, System.Drawing.Color>> _gradientStops;

        public SpectrogramSetupMode SpectrogramSetupMode { get => _mode; set => Set(ref _mode, value, nameof(SpectrogramSetupMode)); }

        public bool IsTransposed { get => _isTransposed; set => Set(ref _isTransposed, value, nameof(IsTransposed)); }

        public double XMinFixed { get => _xMinFixed; set => Set(ref _xMinFixed, value, nameof(XMinFixed)); }

        public double XMaxFixed { get => _xMaxFixed; set => Set(ref _xMaxFixed, value, nameof(XMaxFixed)); }

        /// <summary>
        /// Explicit members keep the time and RPM factors apart, since both interfaces name it
        /// OneOfNFactor. Both still raise the plain name "OneOfNFactor".
        /// </summary>
        int ITimeFilteringProperties.OneOfNFactor { get => _timeOneOfN; set => Set(ref _timeOneOfN, value, nameof(ITimeFilteringProperties.OneOfNFactor)); }

        public bool AutoScale { get => _autoScale; set => Set(ref _autoScale, value, nameof(AutoScale)); }

        public double XMin { get => _xMin; set => Set(ref _xMin, value, nameof(XMin)); }

        public double XMax { get => _xMax; set => Set(ref _xMax, value, nameof(XMax)); }

        public double Step { get => _step; set => Set(ref _step, value, nameof(Step)); }

        int IRPMFilteringProperties.OneOfNFactor { get => _rpmOneOfN; set => Set(ref _rpmOneOfN, value, nameof(IRPMFilteringProperties.OneOfNFactor)); }

        public FrameSkippingType SkippingType { get => _skippingType; set => Set(ref _skippingType, value, nameof(SkippingType)); }

        public IPoolEntryEx ReferencePoolEntry { get => _referencePoolEntry; set => Set(ref _referencePoolEntry, value, nameof(ReferencePoolEntry)); }

        public double MinTime { get => _minTime; set => Set(ref _minTime, value, nameof(MinTime)); }

        public double MaxTime { get => _maxTime; set => Set(ref _maxTime, value, nameof(MaxTime)); }

        public int Direction { get => _direction; set => Set(ref _direction, value, nameof(Direction)); }

        /// <summary>
        /// Set compares arrays and lists by reference. Changing entries in place raises nothing;
        /// assign a new instance to notify.
        /// </summary>
        public double[,] Colorbar { get => _colorbar; set => Set(ref _colorbar, value, nameof(Colorbar)); }

        public List<Tuple<int, System.Drawing.Color>> GradientStops { get => _gradientStops; set => Set(ref _gradientStops, value, nameof(GradientStops)); }

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs.
        /// </summary>
        private void Set<T>(ref T field, T value, string name)
        {
            // The default comparer treats NaN as equal to NaN, so setting NaN again over NaN
            // raises nothing.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            NotifyPropertyChanged(name);
        }
    }
}
