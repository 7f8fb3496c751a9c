/*
 * Holds a spectral line plot's frequency and amplitude ranges and its pixel size, and turns a
 * spectrum into screen points. The frequency range starts from the setup's fixed values when the x
 * axis is not autoscaled. Otherwise UpdateAutoScaleXAxis sets it from a frame, and
 * UpdateAutoScaleYAxis sets the amplitude range from the frame's finite values.
 * SpectralDataToDataPoints reads the current ranges, axis styles, Width and Height, so points made
 * after an autoscale update use the new ranges. Each range and size setter raises a change
 * notification only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// The line plot of spectra: the frequency and amplitude ranges shown (autoscaled to the
    /// frames when the axes say so), and the conversion of a spectrum to plot points.
    /// </summary>
    public abstract class BaseLinePlotViewModel : PropertyChanged, ILinePlotViewModel, ITESTONLY
    {
        /// <summary>
        /// The ranges start at 1..10000 Hz and 0..1 in amplitude, and keep these values until the
        /// fixed setup values or an autoscale update replace them.
        /// </summary>
        private double _minimumFrequency = 1;
        private double _maximumFrequency = 10000;
        private double _minimumAmplitude;
        private double _maximumAmplitude = 1;
        private double _width = 1000;
        private double _height = 1000;

        protected BaseLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, IViewCaptionViewModel caption)
        {
            DisplayLayout = displayLayout;
            DisplaySetup = displaySetup;
            SpectralSetup = spectralSetup;
            Caption = caption;
            // With a null setup or an autoscaled x axis, the default frequency range stays in
            // place until UpdateAutoScaleXAxis runs.
            if (displaySetup != null && !displaySetup.XScale.AutoScale)
            {
                _minimumFrequency = displaySetup.XScale.MinimumFrequencyFixed;
                _maximumFrequency = displaySetup.XScale.MaximumFrequencyFixed;
            }
        }

        public ISpectralDisplayLayout DisplayLayout { get; }

        public ISpectralDisplaySetup DisplaySetup { get; }

        public ISpectralDisplaySpectralSetup SpectralSetup { get; }

        public IViewCaptionViewModel Caption { get; }

        public CursorDialogViewModel CursorDialogViewModel { get; protected set; }

        public object WindowSelectionDialogViewModel { get; protected set; }

        public virtual IReplayDataLink ReplayLink => null;

        /// <summary>
        /// The size of the plot area in pixels.
        /// </summary>
        public double Width { get => _width; set => Set(ref _width, value, nameof(Width)); }

        public double Height { get => _height; set => Set(ref _height, value, nameof(Height)); }

        public double MinimumFrequency { get => _minimumFrequency; set => Set(ref _minimumFrequency, value, nameof(MinimumFrequency)); }

        public double MaximumFrequency { get => _maximumFrequency; set => Set(ref _maximumFrequency, value, nameof(MaximumFrequency)); }

        public double MinimumAmplitude { get => _minimumAmplitude; set => Set(ref _minimumAmplitude, value, nameof(MinimumAmplitude)); }

        public double MaximumAmplitude { get => _maximumAmplitude; set => Set(ref _maximumAmplitude, value, nameof(MaximumAmplitude)); }

        private SpectralDisplayXAxisStyle XStyle => DisplaySetup?.XScale.Style ?? SpectralDisplayXAxisStyle.Linear;

        private SpectralDisplayYAxisStyle YStyle => DisplaySetup?.YScale.Style ?? SpectralDisplayYAxisStyle.Linear;

        /// <summary>
        /// The plot points of a spectrum: each line within the frequency range shown, at its
        /// screen position (x from the left, y from the top).
        /// </summary>
        public IEnumerable<Point> SpectralDataToDataPoints(double[] spectralData, double minimumFrequency, double lineSpacing)
        {
            var points = new List<Point>();
            if (spectralData == null)
                return points;
            for (int i = 0; i < spectralData.Length; i++)
            {
                double frequency = minimumFrequency + i * lineSpacing;
                if (frequency < MinimumFrequency || frequency > MaximumFrequency)
                    continue;
                // A logarithmic axis cannot place 0 Hz or below, so such lines, the 0 Hz line
                // among them, are skipped.
                if (XStyle == SpectralDisplayXAxisStyle.Logarithmic && frequency <= 0)
                    continue;
                // Positions are measured against the plot's current range properties; the
                // minimumFrequency argument only places the lines.
                double x = Calculations.ConvertFrequencyToPosition(frequency, MinimumFrequency, MaximumFrequency, XStyle, Width);
                double y = Calculations.ConvertAmplitudeToPosition(spectralData[i], MinimumAmplitude, MaximumAmplitude, Height, YStyle);
                points.Add(new Point(x, y));
            }
            return points;
        }

        /// <summary>
        /// With the frequency axis autoscaled, the range shown is the frame's range (from its
        /// first line above 0 Hz on a logarithmic axis).
        /// </summary>
        public void UpdateAutoScaleXAxis(IFFTFrame frame)
        {
            // A frame with fewer than two bins has no frequency span, so the range is left
            // unchanged.
            if (frame == null || frame.BinCount < 2 || DisplaySetup == null || !DisplaySetup.XScale.AutoScale)
                return;
            double first = frame.MinimumFrequency;
            // Example: a frame starting at 0 Hz with 5 Hz spacing starts the logarithmic range at
            // 5 Hz.
            if (XStyle == SpectralDisplayXAxisStyle.Logarithmic && first <= 0)
                first = frame.LineSpacing;
            MinimumFrequency = first;
            // The maximum is the last line's frequency: 0 + (513 - 1) * 5 = 2560 Hz.
            MaximumFrequency = frame.MinimumFrequency + (frame.BinCount - 1) * frame.LineSpacing;
        }

        /// <summary>
        /// With the level axis autoscaled, the range shown takes the frame's smallest and largest
        /// values, rounded to a nice scale.
        /// </summary>
        public void UpdateAutoScaleYAxis(IFFTFrame frame)
        {
            if (frame == null || frame.BinCount == 0 || DisplaySetup == null || !DisplaySetup.YScale.AutoScale)
                return;
            // These start values mean that if every value is skipped (NaN, infinite, or not
            // positive on a logarithmic axis), min stays above max and the range is left as it is.
            double min = double.MaxValue, max = double.MinValue;
            foreach (var value in frame.Data)
            {
                if (double.IsNaN(value) || double.IsInfinity(value)) continue;
                if (YStyle == SpectralDisplayYAxisStyle.Logarithmic && value <= 0) continue;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
            if (min > max)
                return;
            // min and max are passed by reference to the rounding for the axis style, and their
            // rounded values are the ones stored.
            if (YStyle == SpectralDisplayYAxisStyle.Logarithmic)
                Calculations.RoundLogarthmicScale(ref min, ref max);
            else
                Calculations.RoundLinearScale(ref min, ref max, 10, false);
            MinimumAmplitude = min;
            MaximumAmplitude = max;
        }

        /// <summary>
        /// Tells the plot its traces' spectra changed.
        /// </summary>
        public void SpectralDataChanged()
        {
            // This raises the name "SpectralData" as a string. No property of that name exists in
            // this class, so listeners keyed on that name are the ones that refresh.
            NotifyPropertyChanged("SpectralData");
        }

        private void Set(ref double field, double value, string name)
        {
            // Equals is used rather than ==: NaN.Equals(NaN) is true, so setting NaN again raises
            // no notification, while == would count it as a change every time.
            if (field.Equals(value)) return;
            field = value;
            NotifyPropertyChanged(name);
        }
    }
}
