/*
 * Exposes the spectral setup settings to WPF binding by wrapping a spectral-setup object and a
 * layout object. Getters read through to those two objects and setters write through to them, so
 * the view model keeps no copy of the values, only two cached images. The constructor subscribes
 * to change events from both sources and relays them under this class's property names. For
 * example, one "FrequencyAttributtes" change fans out to seven properties. Disposal removes both
 * subscriptions. Most frequency-related display strings become FloatingPoint.InvalidValue while
 * the layout's sample rate is NaN.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Perception.Common;
using Perception.Controls.Generic;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Properties;
using System.Linq;
using Bitmap = System.Drawing.Bitmap;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Size = System.Drawing.Size;
using Perception.Win32;

using LiveFlags = Perception.Interfaces.LiveState;
namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class SpectralSetupViewModel : PropertyChanged
    {
        /// <summary>
        /// Virtual auto-property that starts as true; this class raises no change notification for
        /// it, so a bound view only sees the value it reads first.
        /// </summary>
        public virtual bool AveragingAreaVisibility { get; set; } = true;
        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        private readonly IWPFBaselayout _layout;

        /// <summary>
        /// Both sources stay hooked until DisposeInternal runs with disposing true, and every
        /// getter below dereferences the stored objects.
        /// </summary>
        public SpectralSetupViewModel(ISpectralDisplaySpectralSetup spectralSetup, IWPFBaselayout layout)
        {
            _spectralSetup = spectralSetup;
            _layout = layout;
            HookPropertyChanged<ISpectralDisplaySpectralSetup>(_spectralSetup, OnSpectralSetupChanged);
            HookPropertyChanged<IWPFBaselayout>(_layout, OnLayoutChanged);
        }

        #region Property Change Handling

        /// <summary>
        /// Unhooking happens only on the disposing path; on the finalizer path the handlers are
        /// left as they are before the base cleanup runs.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged<ISpectralDisplaySpectralSetup>(_spectralSetup, OnSpectralSetupChanged);
                UnhookPropertyChanged<IWPFBaselayout>(_layout, OnLayoutChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// TimeWindowImage is raised as well, so a bound image re-reads it; its getter builds a
        /// fresh image on every read.
        /// </summary>
        private void UpdateSpectrumType()
        {
            NotifyPropertyChanged("SpectrumType");
            NotifyPropertyChanged("TimeWindowImage");
        }

        private void UpdateWindowType()
        {
            NotifyPropertyChanged("WindowType");
            NotifyPropertyChanged("TimeWindowImage");
        }

        private void UpdateAveragingMethod()
        {
            NotifyPropertyChanged("AveragingMethod");
        }

        /// <summary>
        /// Translates source property names into this view model's names; any name not listed is
        /// ignored. The case strings must match the source's names exactly, including the
        /// "FrequencyAttributtes" spelling.
        /// </summary>
        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SpectrumType":
                    UpdateSpectrumType();
                    break;
                case "WindowType":
                    UpdateWindowType();
                    break;
                // Every value derived from sample rate, frame size or resolution is refreshed from
                // this single source change, because the source reports no finer-grained names.
                case "FrequencyAttributtes":
                    NotifyPropertyChanged("FrameSize");
                    NotifyPropertyChanged("Resolution");
                    NotifyPropertyChanged("NumberOfLines");
                    NotifyPropertyChanged("SampleRate");
                    NotifyPropertyChanged("SampleRateEnabled");
                    NotifyPropertyChanged("FrequencySpan");
                    NotifyPropertyChanged("FrameTime");
                    break;
                case "AveragingEnabled":
                    NotifyPropertyChanged("IsAveragingEnabled");
                    break;
                case "Averaging":
                    UpdateAveragingMethod();
                    break;
                case "Averaging_Overlap":
                    NotifyPropertyChanged("Overlap");
                    break;
                case "AverageFrameCount":
                    NotifyPropertyChanged("AverageFrameCount");
                    break;
            }
        }

        /// <summary>
        /// A LiveBehaviour change re-raises AveragingMethods, because that list is filtered by the
        /// layout's LiveState.
        /// </summary>
        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LiveBehaviour":
                    NotifyPropertyChanged("AveragingMethods");
                    break;
            }
        }

        #endregion

        #region Spectral Setup Properties

        /// <summary>
        /// Maps the current window type to a bitmap resource. Both Agilent flattop variants share
        /// one image, and any value not listed falls back to FFTWindow_None.
        /// </summary>
        private System.Drawing.Bitmap GetTimeWindowImage()
        {
            switch (_spectralSetup.WindowType)
            {
                case FFTWindow.WINDOW_RECTANGULAR:
                    return Resources.FFTWindow_Rectangular;
                case FFTWindow.WINDOW_HANNING:
                    return Resources.FFTWindow_Hanning;
                case FFTWindow.WINDOW_AGILENT_936_FLATTOP:
                case FFTWindow.WINDOW_AGILENT_MAXFLAT:
                    return Resources.FFTWindow_Flattop936;
                case FFTWindow.WINDOW_BLACKMAN_COMMON:
                    return Resources.FFTWindow_Blackman_Common;
                case FFTWindow.WINDOW_BLACKMAN_LINEARDECAY:
                    return Resources.FFTWindow_Blackman_LinearDecay;
                case FFTWindow.WINDOW_BLACKMAN_PEAKHOLDSIDELOBE:
                    return Resources.FFTWindow_Blackman_PeakHoldSidelobe;
                case FFTWindow.WINDOW_KAISER_BESSEL:
                    return Resources.FFTWindow_KaiserBessel;
                default:
                    return Resources.FFTWindow_None;
            }
        }

        public Dictionary<SpectrumType, string> Spectra => SpectralConstants.SpectrumTypes;

        public SpectrumType SpectrumType
        {
            get { return _spectralSetup.SpectrumType; }
            set { _spectralSetup.SpectrumType = value; }
        }

        public Dictionary<FFTWindow, string> Windows => SpectralConstants.WindowTypes;

        public FFTWindow WindowType
        {
            get { return _spectralSetup.WindowType; }
            set { _spectralSetup.WindowType = value; }
        }

        public string Units => "Hz";

        /// <summary>
        /// Returns null when either the layout or its sample-rate source is missing; otherwise it
        /// returns text such as "Trace: Ch1", built from the source's Name.
        /// </summary>
        public string SampleRateSource
        {
            get
            {
                if (_layout == null || _layout.SampleRateSource == null)
                {
                    return null;
                }
                return string.Format("Trace: {0}", _layout.SampleRateSource.Name);
            }
        }

        /// <summary>
        /// A NaN sample rate shows FloatingPoint.InvalidValue. Otherwise the rate goes through
        /// ConvertDoubleToString with 4 and "Hz", and "Hz" is appended to the result.
        /// </summary>
        public string SampleRate
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                    return FloatingPoint.InvalidValue;
                else
                    return FloatingPoint.ConvertDoubleToString(_layout.SampleRate, 4, Units) + Units;
            }
        }

        /// <summary>
        /// True only while the layout's sample rate is a real number; it is raised together with
        /// SampleRate whenever the frequency attributes change.
        /// </summary>
        public bool SampleRateEnabled
        {
            get
            {
                return !double.IsNaN(_layout.SampleRate);
            }
        }

        /// <summary>
        /// Gated on the layout's sample rate, but the value shown comes from the spectral setup's
        /// FrequencySpan.
        /// </summary>
        public string FrequencySpan
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                    return FloatingPoint.InvalidValue;
                else
                {
                    return FloatingPoint.ConvertDoubleToString(_spectralSetup.FrequencySpan, 4, Units) + Units;
                }
            }
        }

        /// <summary>
        /// Each read copies the setup's list into a new collection, so edits to the returned
        /// collection never reach the setup, and no change is raised for this property here.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<double> AllowedResolutions
        {
            get
            {
                return new System.Collections.ObjectModel.ObservableCollection<double>(_spectralSetup.AllowedResolutions);
            }
        }

        /// <summary>
        /// Typed as object because the getter returns either the InvalidValue string or a boxed
        /// double. The setter unboxes to double, so assigning a string or a boxed int throws
        /// InvalidCastException.
        /// </summary>
        public object Resolution
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                    return FloatingPoint.InvalidValue;
                else
                {
                    return _spectralSetup.Resolution;
                }
            }
            set 
            {
                _spectralSetup.Resolution = (double)value;
            }
        }

        /// <summary>
        /// Returns a new copy on every read, just like AllowedResolutions.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<int> AllowedNumberOfLines
        {
            get
            {
                return new System.Collections.ObjectModel.ObservableCollection<int>(_spectralSetup.AllowedNumberOfLines);
            }
        }

        public int NumberOfLines
        {
            get { return _spectralSetup.NumberOfLines; }
            set { _spectralSetup.NumberOfLines = value; }
        }

        /// <summary>
        /// Frame sizes come from the fixed SpectralConstants list rather than from the setup.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<int> AllowedFrameSizes
        {
            get
            {
                return new System.Collections.ObjectModel.ObservableCollection<int>(SpectralConstants.AllowedFrameSizes);
            }
        }

        /// <summary>
        /// Stored on the layout rather than the spectral setup; bound views learn of a change only
        /// when the setup reports FrequencyAttributtes.
        /// </summary>
        public int FrameSize
        {
            get { return _layout.FrameSize; }
            set { _layout.FrameSize = value; }
        }

        /// <summary>
        /// Same NaN gate as SampleRate, but the value is formatted in seconds through TimeUnits.
        /// </summary>
        public string FrameTime
        {
            get 
            {
                if (double.IsNaN(_layout.SampleRate))
                    return FloatingPoint.InvalidValue;
                else
                    return FloatingPoint.ConvertDoubleToString(_spectralSetup.FrameTime, 4, TimeUnits) + TimeUnits;
            }
        }

        public string TimeUnits => "s";
	
        public bool IsAveragingEnabled
        {
            get { return _spectralSetup.AveragingEnabled; }
            set { _spectralSetup.AveragingEnabled = value; }
        }

        /// <summary>
        /// Averaging is a flags value, and the getter reports the first flag set, checked in the
        /// order MEAN, PEAK, MIN. For example, MEAN|PEAK reads as MEAN, and a value with none of
        /// the three also reads as MEAN. Each lookup returns the key itself if AverageMthods
        /// contains it, otherwise default(AverageMethod). The setter replaces every flag with the
        /// chosen value.
        /// </summary>
        public AverageMethod AveragingMethod
        {
            get
            {
                if (_spectralSetup.Averaging.HasFlag(AverageMethod.MEAN))
                    return SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.MEAN).Key;

                if (_spectralSetup.Averaging.HasFlag(AverageMethod.PEAK))
                    return SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.PEAK).Key;

                if (_spectralSetup.Averaging.HasFlag(AverageMethod.MIN))
                    return SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.MIN).Key;

                return SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.MEAN).Key;

            }
            set { _spectralSetup.Averaging = value; }
        }

        /// <summary>
        /// HasFlag with the combined mask is true only when both SMT_LIVE and SMT_RTA are set. In
        /// that state the list is cut down to MEAN, PEAK and MIN; with only SMT_LIVE set, the full
        /// shared dictionary is returned.
        /// </summary>
        public Dictionary<AverageMethod, string> AveragingMethods
        {
            get
            {
                if (!_layout.LiveState.HasFlag( (LiveFlags.SMT_LIVE | LiveFlags.SMT_RTA)))
                {
                    return SpectralConstants.AverageMthods;
                }
                return SpectralConstants.AverageMthods.Where(v => v.Key == AverageMethod.MEAN || v.Key == AverageMethod.PEAK || v.Key == AverageMethod.MIN).Select(item => item).ToDictionary(h => h.Key, h => h.Value);
            }
        }

        /// <summary>
        /// The setup stores overlap as a fraction, and this property presents it as a percentage:
        /// 0.5 reads as 50, and setting 75 stores 0.75.
        /// </summary>
        public double Overlap
        {
            get { return _spectralSetup.Averaging_Overlap * 100.0; }
            set { _spectralSetup.Averaging_Overlap = value / 100.0; }
        }

        public int AverageFrameCount
        {
            get { return _spectralSetup.AverageFrameCount; }
            set { _spectralSetup.AverageFrameCount = value; }
        }

        #endregion

        #region Properties (Read-Only)

        /// <summary>
        /// Created on first read from the system information icon and reused afterwards.
        /// </summary>
        private BitmapSource m_VistaInformation;
        public BitmapSource VistaInformation
        {
            get
            {
                if (m_VistaInformation == null)
                {
                    m_VistaInformation = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(StandardIcons.VistaInformation.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                return m_VistaInformation;
            }
        }

        /// <summary>
        /// Converted once from the Link3Controls resource; if the conversion yields no
        /// BitmapSource, the field stays null and the next read tries again.
        /// </summary>
        private BitmapSource m_ImgLink;
        public BitmapSource LinkImg
        {
            get
            {
                if (m_ImgLink == null)
                {

                    var converter = new BitmapToBitmapSourceConverter();
                    m_ImgLink = converter.Convert(Resources.Link3Controls, null, null, null) as BitmapSource;
                }

                return m_ImgLink;
            }
        }

        /// <summary>
        /// Not cached: every read converts the current window's bitmap again, which is why raising
        /// TimeWindowImage is enough to refresh it.
        /// </summary>
        public BitmapSource TimeWindowImage
        {
            get
            {
                var converter = new BitmapToBitmapSourceConverter();
                return converter.Convert(GetTimeWindowImage(), null, null, null) as BitmapSource;
            }
        }

        #endregion
    }
}
