/*
 * Backs the spectrogram toolbar. It exposes captions, editable values and combo-box indexes that
 * read from the spectrogram setup, the RPM and time filtering properties and the trace provider,
 * and write straight back to them. Apart from a cached image and command, nothing is stored here,
 * and every getter recomputes from those sources. The constructor subscribes to change
 * notifications from five sources, and each handler turns a source property name into the names of
 * the toolbar properties that depend on it, so bound controls refresh. Disposing removes the same
 * subscriptions.
 */
#region Using directives

using PRIROLOR.Platform.Presentation.Contour;
using DevExpress.Mvvm.Native;
using Perception.Controls.Generic;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

#endregion using directives

namespace Perception.Spectrogram.Data.ViewModel
{
   public class SpectrogramToolbarPropertiesViewModel : PropertyChanged, ISpectrogramToolbarPropertiesViewModel
   {
      private readonly ISpectrogramSetup               _spectrogramSetup;
      private readonly IRPMFilteringProperties         _rpmProperties;
      private readonly ITimeFilteringProperties        _timeProperties;
      private readonly ITraceProvider                  _traceProvider;
      private SpectrogramPlotViewModel                 _spectrogramPlotViewModel;
      private BitmapSource                             _spectrogramPropertiesImage;
      private ICommand                                 _moreCommand;
      /// <summary>
      /// Display names for the scaling choice; their order matters because ScalingModeIdx treats
      /// index 0 as automatic and index 1 as fixed.
      /// </summary>
      private readonly List<string>                    _scalingModes = new List<string>
                                                                       {
                                                          Resources.IDS_SCALING_AUTOMATIC,
                                                          Resources.IDS_SCALING_FIXED
                                                       };

      /// <summary>
      /// The five subscriptions made here remain in place until DisposeInternal removes them with
      /// the same handlers.
      /// </summary>
      public SpectrogramToolbarPropertiesViewModel(SpectrogramPlotViewModel spectrogramPlotViewModel, ISpectrogramSetup spectrogramSetup, IRPMFilteringProperties rpmProperties, ITimeFilteringProperties timeProperties, ITraceProvider traceProvider)
      {
         _spectrogramPlotViewModel     = spectrogramPlotViewModel;
         _spectrogramSetup             = spectrogramSetup;
         _rpmProperties                = rpmProperties;
         _timeProperties               = timeProperties;
         _traceProvider                = traceProvider;
         _spectrogramPlotViewModel.     HookPropertyChanged(OnSpectrogramPlotChanged);
         _spectrogramSetup.             HookPropertyChanged(OnSpectrogramSetupChanged);
         _rpmProperties.                HookPropertyChanged(OnRPMPropertiesChanged);
         _timeProperties.               HookPropertyChanged(OnTimePropertiesChanged);
         _traceProvider.                HookPropertyChanged(OnTraceProviderChanged);
      }

      /// <summary>
      /// Only an explicit dispose unhooks the five handlers, mirroring the constructor, before the
      /// base class finishes its own disposal.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            _spectrogramPlotViewModel.  UnhookPropertyChanged(OnSpectrogramPlotChanged);
            _spectrogramSetup.          UnhookPropertyChanged(OnSpectrogramSetupChanged);
            _rpmProperties.             UnhookPropertyChanged(OnRPMPropertiesChanged);
            _timeProperties.            UnhookPropertyChanged(OnTimePropertiesChanged);
            _traceProvider.             UnhookPropertyChanged(OnTraceProviderChanged);
         }

         base.DisposeInternal(disposing);
      }

      /// <summary>
      /// A page switch in the trace provider can change which traces exist, so both the trace list
      /// and the selected reference index are re-read.
      /// </summary>
      private void OnTraceProviderChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.ActivePage:
               NotifyPropertyChanged(PropertyName.AvailableTraces);
               NotifyPropertyChanged(PropertyName.ReferenceSignalIdx);
               break;
         }
      }

      /// <summary>
      /// Zoom state only affects the mode caption, which switches between the zoomed and the normal
      /// wording.
      /// </summary>
      private void OnSpectrogramPlotChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.IsZoomed:
               NotifyPropertyChanged(PropertyName.ModeString);
               break;
         }
      }

      /// <summary>
      /// A mode change affects which property group is visible as well as the mode caption and
      /// index.
      /// </summary>
      private void OnSpectrogramSetupChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.SpectrogramSetupMode:
               NotifyPropertyChanged(PropertyName.ModeString);
               NotifyPropertyChanged(PropertyName.SpectrogramModeIdx);
               NotifyPropertyChanged(PropertyName.TimePropertiesVisible);
               NotifyPropertyChanged(PropertyName.RPMPropertiesVisible);
               break;
         }
      }

      /// <summary>
      /// Limit changes refresh both the caption and the editable value, while Direction refreshes
      /// only the captions. MinTime and MaxTime raise the start and end time properties, whose
      /// getters read the time filtering object.
      /// </summary>
      private void OnRPMPropertiesChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.ReferencePoolEntry:
               NotifyPropertyChanged(PropertyName.ReferenceSignalString);
               NotifyPropertyChanged(PropertyName.ReferenceSignalIdx);
               break;
            case PropertyName.Direction:
               NotifyPropertyChanged(PropertyName.StartAtString);
               NotifyPropertyChanged(PropertyName.StopAtString);
               break;
            case PropertyName.XMin:
            case PropertyName.XMax:
               NotifyPropertyChanged(PropertyName.StartAtString);
               NotifyPropertyChanged(PropertyName.StartAt);
               NotifyPropertyChanged(PropertyName.StopAtString);
               NotifyPropertyChanged(PropertyName.StopAt);
               break;
            case PropertyName.MinTime:
            case PropertyName.MaxTime:
               NotifyPropertyChanged(PropertyName.StartTime);
               NotifyPropertyChanged(PropertyName.Endtime);
               NotifyPropertyChanged(PropertyName.StartTimeString);
               NotifyPropertyChanged(PropertyName.EndtimeString);
               break;
            case PropertyName.Step:
               NotifyPropertyChanged(PropertyName.RPMStepString);
               NotifyPropertyChanged(PropertyName.RPMStep);
               break;
         }
      }

      /// <summary>
      /// XMinFixed and XMaxFixed are raised separately so only the matching start or end value
      /// refreshes; AutoScale drives all three scaling properties at once.
      /// </summary>
      private void OnTimePropertiesChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.XMinFixed:
               NotifyPropertyChanged(PropertyName.StartTimeString);
               NotifyPropertyChanged(PropertyName.StartTime);
               break;
            case PropertyName.XMaxFixed:
               NotifyPropertyChanged(PropertyName.EndtimeString);
               NotifyPropertyChanged(PropertyName.Endtime);
               break;
            case PropertyName.OneOfNFactor:
               NotifyPropertyChanged(PropertyName.TimeOneOfNString);
               NotifyPropertyChanged(PropertyName.TimeOneOfN);
               break;
            case PropertyName.AutoScale:
               NotifyPropertyChanged(PropertyName.IsFixedScalingVisibility);
               NotifyPropertyChanged(PropertyName.ScalingMode);
               NotifyPropertyChanged(PropertyName.ScalingModeIdx);
               break;
         }
      }

      /// <summary>
      /// Converted from the embedded bitmap resource on first read and cached. If the conversion
      /// yields no BitmapSource, the field stays null and the next read tries again.
      /// </summary>
      public BitmapSource PropertiesImage
      {
         get
         {
            if (_spectrogramPropertiesImage == null)
            {
               var converter = new BitmapToBitmapSourceConverter();

               _spectrogramPropertiesImage = converter.Convert(Resources.Spectrogram_properties_32x32, null, null, null) as BitmapSource;
            }
            return _spectrogramPropertiesImage;
         }
      }

      /// <summary>
      /// Created on first access and reused afterwards; executing it only raises a notification.
      /// </summary>
      public ICommand SpectrogramSetupMoreCommand => _moreCommand ?? (_moreCommand = new BasicCommand(SpectrogramSetupMore, true));

      /// <summary>
      /// The notification is the whole effect: listeners react to the property name being raised,
      /// since the property itself always returns null.
      /// </summary>
      private void SpectrogramSetupMore()
      {
         NotifyPropertyChanged(PropertyName.SpectrogramSetupMoreNotification);
      }
      object ISpectrogramToolbarPropertiesViewModel.SpectrogramSetupMoreNotification => null;
      #region Spectrogram Mode

      /// <summary>
      /// A missing plot view model counts as not zoomed.
      /// </summary>
      private bool IsZoomed => _spectrogramPlotViewModel?.IsZoomed ?? false;

      /// <summary>
      /// Index 0 selects the time wording and any other index the RPM wording, each inserted into
      /// the mode format resource; for example, index 0 while zoomed formats IDS_MODE_TIME_ZOOMED.
      /// </summary>
      public string ModeString
      {
         get
         {
            if(SpectrogramModeIdx == 0)
            {
               return IsZoomed ? string.Format(Resources.IDS_TOOLBAR_PROPS_MODE, Resources.IDS_MODE_TIME_ZOOMED)
                               : string.Format(Resources.IDS_TOOLBAR_PROPS_MODE, Resources.IDS_MODE_TIME);
            }
            return IsZoomed ? string.Format(Resources.IDS_TOOLBAR_PROPS_MODE, Resources.IDS_MODE_RPM_ZOOMED)
                            : string.Format(Resources.IDS_TOOLBAR_PROPS_MODE, Resources.IDS_MODE_RPM);
         }
      }

      /// <summary>
      /// The index is the numeric value of the setup mode enum. Negative values such as -1 are
      /// ignored, so the mode keeps its last value.
      /// </summary>
      public int SpectrogramModeIdx
      {
         get => (int)_spectrogramSetup.SpectrogramSetupMode;
         set
         {
            if(value < 0)
            {
               return; 
            }
            _spectrogramSetup.SpectrogramSetupMode = (SpectrogramSetupMode)value;
         }
      }
      #endregion Spectrogram Mode


      #region Time Filtering Properties

      /// <summary>
      /// Hidden rather than Collapsed keeps the group's layout space while another mode is active.
      /// </summary>
      public Visibility TimePropertiesVisible => _spectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.Time ? Visibility.Visible : Visibility.Hidden;

      /// <summary>
      /// Appends a seconds suffix to the StartTime text before formatting, so a NaN minimum shows
      /// as 0s.
      /// </summary>
      public string StartTimeString => string.Format(Resources.IDS_TOOLBAR_PROPS_START, StartTime + "s");
      /// <summary>
      /// The getter reports NaN as "0"; otherwise it narrows the value to float and formats it with
      /// argument 3. The setter rejects a start later than the current fixed end. When XMaxFixed is
      /// NaN that comparison is false, so the value is accepted.
      /// </summary>
      public string StartTime
      {
         get => double.IsNaN(_timeProperties.XMinFixed) ? "0" : FloatingPointString.Format((float)_timeProperties.XMinFixed, 3);
         set
         {
            var startTime = FloatingPoint.ConvertStringToDouble(value);

            if(startTime > _timeProperties.XMaxFixed)
            {
               return;
            }
            _timeProperties.XMinFixed = startTime;
         }
      }

      /// <summary>
      /// Expose the full decimal range as fixed bounds that depend on no state.
      /// </summary>
      public decimal MaxValue => decimal.MaxValue;
      public decimal MinValue => decimal.MinValue;

      public string EndtimeString => string.Format(Resources.IDS_TOOLBAR_PROPS_END, Endtime + "s");
      /// <summary>
      /// Uses the same NaN and formatting handling as StartTime; the setter applies the parsed
      /// value directly.
      /// </summary>
      public string Endtime
      {
         get => double.IsNaN(_timeProperties.XMaxFixed) ? "0" : FloatingPointString.Format((float)_timeProperties.XMaxFixed, 3);
         set => _timeProperties.XMaxFixed = FloatingPoint.ConvertStringToDouble(value);
      }
      
      public string TimeOneOfNString => string.Format(Resources.IDS_TOOLBAR_PROPS_TIME_STEP, _timeProperties.OneOfNFactor);
      /// <summary>
      /// Factors below 1 are ignored, and larger values are truncated by the int cast, so 2.7
      /// becomes 2.
      /// </summary>
      public decimal TimeOneOfN
      {
         get => _timeProperties.OneOfNFactor;
         set
         {
            if(value < decimal.One)
            {
               return;
            }
            _timeProperties.OneOfNFactor = (int)value;
         }
      }
      #endregion


      #region RPM Filtering Properties

      /// <summary>
      /// Visible only in RPM mode; the space stays reserved when hidden.
      /// </summary>
      public Visibility RPMPropertiesVisible => _spectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.RPM ? Visibility.Visible : Visibility.Hidden;
      
      /// <summary>
      /// Falls back to the none text when there is no reference entry or the entry has no data
      /// source.
      /// </summary>
      public string ReferenceSignalString
      {
         get
         {
            string referenceSignal = _rpmProperties.ReferencePoolEntry?.DataSource != null ? _rpmProperties.ReferencePoolEntry.DataSource.Name : Resources.IDS_REFERENCE_NONE;
            return string.Format(Resources.IDS_TOOLBAR_PROPS_REFSIGNAL, referenceSignal);
         }
      }

      /// <summary>
      /// Each read builds a new collection. It is empty when the provider has no trace list;
      /// otherwise it is a TraceCollection that mirrors the provider's traces as names.
      /// </summary>
      public ObservableCollection<string> AvailableTraces
      {
         get
         {
            var traceCollection = new ObservableCollection<string>();
            return _traceProvider.AvailableTraces == null ? traceCollection : new TraceCollection(_traceProvider.AvailableTraces);
         }
      }

      /// <summary>
      /// The index is a position in the provider's trace list. The getter returns -1 when that list
      /// or the reference entry is missing; otherwise it searches for the trace whose PoolEntry
      /// equals the reference entry's Name. The setter ignores negative values and resolves the
      /// chosen trace's pool entry to an IPoolEntryEx before assigning it.
      /// </summary>
      public int ReferenceSignalIdx
      {
         get
         {
            if(_traceProvider?.AvailableTraces == null || _rpmProperties?.ReferencePoolEntry == null)
            {
               return -1;
            }
            return _traceProvider.AvailableTraces.IndexOf(trace => trace.PoolEntry == _rpmProperties.ReferencePoolEntry.Name);
         }
         set
         {
            if(_traceProvider?.AvailableTraces == null)
            {
               return;
            }
            if(value < 0)
            {
               return;
            }
            _rpmProperties.ReferencePoolEntry = (IPoolEntryEx)_traceProvider.AvailableTraces[value].PoolEntry.GetPoolEntry();
         }
      }
      
      /// <summary>
      /// Formats the raw RPM minimum; StartAt exposes the same value converted between double and
      /// decimal.
      /// </summary>
      public string StartAtString => string.Format(Resources.IDS_TOOLBAR_PROPS_START_AT, _rpmProperties.XMin);
      public decimal StartAt
      {
         get => (decimal)_rpmProperties.XMin;
         set => _rpmProperties.XMin = (double)value;
      }

      public string StopAtString => string.Format(Resources.IDS_TOOLBAR_PROPS_STOP_AT, _rpmProperties.XMax);
      public decimal StopAt
      {
         get => (decimal)_rpmProperties.XMax;
         set => _rpmProperties.XMax = (double)value;
      }
      
      public string RPMStepString => string.Format(Resources.IDS_TOOLBAR_PROPS_RPM_STEP, _rpmProperties.Step);
      public decimal RPMStep
      {
         get => (decimal)_rpmProperties.Step;
         set => _rpmProperties.Step = (double)value;
      }
      /// <summary>
      /// Writes truncate through the int cast, so 3.9 becomes 3.
      /// </summary>
      public decimal RPMOneOfN
      {
         get => (decimal)_rpmProperties.OneOfNFactor;
         set => _rpmProperties.OneOfNFactor = (int)value;
      }
      #endregion


      #region Scaling

      /// <summary>
      /// The caption is derived from AutoScale, the same flag that ScalingModeIdx reads.
      /// </summary>
      public string ScalingMode
      {
         get
         {
            var currentScalingMode = _timeProperties.AutoScale ? Resources.IDS_SCALING_AUTOMATIC : Resources.IDS_SCALING_FIXED;
            return string.Format(Resources.IDS_TOOLBAR_PROPS_SCALING, currentScalingMode);
         }
      }
      /// <summary>
      /// A fresh copy on each read, so changes to the returned collection do not reach
      /// _scalingModes.
      /// </summary>
      public ObservableCollection<string> ScalingModes => new ObservableCollection<string>(_scalingModes);
      /// <summary>
      /// Index 0 means automatic and any positive index means fixed, following the order of
      /// _scalingModes; negative values are ignored. For example, setting 1 stores AutoScale as
      /// false.
      /// </summary>
      public int ScalingModeIdx
      {
         get => _timeProperties.AutoScale ? 0 : 1;
         set
         {
            if(value < 0)
            {
               return;
            }
            _timeProperties.AutoScale = value <= 0;
         }
      }
      public bool IsFixedScaling => !_timeProperties.AutoScale;

      /// <summary>
      /// Collapsed removes the fixed-scaling controls from layout entirely while automatic scaling
      /// is on.
      /// </summary>
      public Visibility IsFixedScalingVisibility => _timeProperties.AutoScale ? Visibility.Collapsed : Visibility.Visible;
      #endregion


      /// <summary>
      /// A live projection of a trace collection onto trace names, where CreateLinkedItem turns
      /// each source item into its Name.
      /// </summary>
      private class TraceCollection : ConcurrentLinkedObservableCollection<IWPFBaseTrace, string>
      {
         public TraceCollection(ReadOnlyObservableCollection<IWPFBaseTrace> sourceCollection)
         {
            Attach(sourceCollection);
            
            // Registers SyncRoot with WPF so bound views take that lock when reading, which lets
            // the collection change on threads other than the UI thread.
            BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
         }

         protected override string CreateLinkedItem(IWPFBaseTrace item)
         {
            return item.Name;
         }
      }
   }
}
