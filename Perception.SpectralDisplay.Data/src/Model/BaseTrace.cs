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

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Base of the traces of a display page: the page it belongs to, the layout, the data pool
    /// entry it shows, the linked trace of a time display, and the hooks the trace kinds fill in.
    /// </summary>
    [Serializable]
    public abstract class BaseTrace : PropertyChanged, IWPFBaseTrace, ILinkedTrace, ISerializable
    {
        private const string c_PoolEntry = "PoolEntry";
        private const string c_Enabled = "Enabled";
        private const string c_SortOrder = "SortOrder";

        protected ISpectralDisplayLayout m_baseLayout;
        private string _poolEntry = string.Empty;
        private bool _enabled = true;
        private bool _isActive;
        private double _processProgress = 1.0;
        private System.Windows.Media.Color? _primaryColor;

        protected BaseTrace(IWPFBasePage page)
        {
            Page = page;
        }

        protected BaseTrace(SerializationInfo info, StreamingContext context)
        {
            _poolEntry = Perception.Core.Serialization.SerializationHelper.GetValue(info, c_PoolEntry, string.Empty);
            _enabled = Perception.Core.Serialization.SerializationHelper.GetValue(info, c_Enabled, true);
            SortOrder = Perception.Core.Serialization.SerializationHelper.GetValue(info, c_SortOrder, 0);
        }

        public IWPFBasePage Page { get; set; }

        /// <summary>
        /// The page the trace is on.
        /// </summary>
        public object Parent => Page;

        public ISpectralDisplayLayout BaseLayout => m_baseLayout;

        /// <summary>
        /// The trace of the linked time display this trace follows, if any.
        /// </summary>
        public DTrace LinkedTrace { get; set; }

        public abstract string Name { get; set; }

        public abstract string DataSourcePath { get; set; }

        public abstract string Units { get; }

        public abstract double CurrentFrameStartTime { get; }

        public abstract double CurrentFrameEndTime { get; }

        public abstract double SignalStartTime { get; }

        public abstract double SignalEndTime { get; }

        public abstract double SampleRateReview { get; }

        public abstract double SampleRateLive { get; }

        public int SortOrder { get; set; }

        /// <summary>
        /// The trace's colour (from the linked trace when there is one).
        /// </summary>
        public System.Windows.Media.Color PrimaryColor
        {
            set
            {
                if (_primaryColor == value) return;
                _primaryColor = value;
                NotifyPropertyChanged(nameof(PrimaryColor));
            }
            get
            {
                if (_primaryColor.HasValue)
                    return _primaryColor.Value;
                var prop = LinkedTrace?.TraceProp;
                if (prop == null)
                    return System.Windows.Media.Colors.Blue;
                var color = System.Drawing.ColorTranslator.FromOle((int)prop.PrimaryColor);
                return System.Windows.Media.Color.FromArgb(255, color.R, color.G, color.B);
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                NotifyPropertyChanged(nameof(Enabled));
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                NotifyPropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// How far (0..100) the trace's current computation has come.
        /// </summary>
        public double ProcessProgress
        {
            get => _processProgress;
            set
            {
                if (_processProgress == value) return;
                _processProgress = value;
                NotifyPropertyChanged(nameof(ProcessProgress));
            }
        }

        /// <summary>
        /// The name of the data pool entry the trace shows; setting it links the trace anew.
        /// </summary>
        public string PoolEntry
        {
            get => _poolEntry;
            set
            {
                if (_poolEntry == value) return;
                _poolEntry = value;
                SetPoolEntryInternal(value);
                NotifyPropertyChanged(nameof(PoolEntry));
            }
        }

        protected int FrameSize => m_baseLayout?.FrameSize ?? 0;

        protected int SweepID => -1;

        protected bool OngoingRecording => m_baseLayout?.OngoingRecording ?? false;

        public double GetSignalStartTime() => SignalStartTime;

        public virtual ICollection<double> GetSampleRates()
        {
            return new List<double>();
        }

        public abstract void OnDataInvalidated();

        /// <summary>
        /// Follows the trace of a time display: takes its data source as the pool entry.
        /// </summary>
        public virtual void SyncWithTrace(DTrace trace)
        {
            LinkedTrace = trace;
            var source = trace?.TraceProp?.DataSourceName;
            if (!string.IsNullOrEmpty(source))
            {
                _poolEntry = source;
                DataSourcePath = source;
            }
        }

        /// <summary>
        /// Stops following the time display's trace.
        /// </summary>
        public void UnSync()
        {
            LinkedTrace = null;
        }

        internal abstract void StopProcessing();

        internal abstract void SetFrameSize(int value);

        protected abstract void InitializeInternal();

        protected abstract void SetPoolEntryInternal(string value);

        protected abstract void SetComponentVisible(bool visible);

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_PoolEntry, _poolEntry);
            info.AddValue(c_Enabled, _enabled);
            info.AddValue(c_SortOrder, SortOrder);
        }
    }
}
