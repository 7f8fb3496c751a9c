/*
 * Interface of one trace on a display page: name, data source, pool entry, colour, enabled state,
 * sort order, signal span, sample rates and the linked DTrace; BaseTrace implements it.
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
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using TimeView;
using TimeDisplayLib;
using Perception.Core.Property;
using System.Windows.Media.Imaging;
using Font = System.Drawing.Font;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.Interfaces
{
    public interface IWPFBaseTrace : INotifyPropertyChanged, IDisposable
    {
        ICollection<double> GetSampleRates();
        double SampleRateReview { get; }
        double SignalStartTime { get; }
        double SignalEndTime { get; }
        string DataSourcePath { get; set; }
        string Name { get; set; }
        /// <summary>
        /// In BaseTrace, setting PoolEntry to a new value relinks the trace through
        /// SetPoolEntryInternal before raising PropertyChanged; the same value is ignored.
        /// </summary>
        string PoolEntry { get; set; }
        void OnDataInvalidated();
        DTrace LinkedTrace { get; set; }
        /// <summary>
        /// BaseTrace returns a set colour first, else the linked trace's colour, else blue.
        /// </summary>
        System.Windows.Media.Color PrimaryColor { get; set; }
        bool Enabled { get; set; }
        double GetSignalStartTime();
        int SortOrder { get; set; }
    }
}
