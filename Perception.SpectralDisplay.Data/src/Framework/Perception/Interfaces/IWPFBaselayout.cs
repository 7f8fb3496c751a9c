/*
 * Interface of a display layout: its pages and active page, the active trace and sample rate
 * source, frame size and start times, live state and behaviour, display style, and flags that
 * pause updates, stop processing or show parts of the UI.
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
    public interface IWPFBaselayout : INotifyPropertyChanged, IDisposable
    {
        bool BlockFrameCursorUI { get; set; }
        double DisplayedStartTime { get; set; }
        bool IsLicensed { get; }
        /// <summary>
        /// LiveState is a flags enum, so test bits with HasFlag or a mask rather than comparing for
        /// equality.
        /// </summary>
        LiveState LiveState { get; }
        bool OngoingRecording { get; set; }
        bool PreventUpdates { get; set; }
        Font Font { get; set; }
        IWPFBasePage ActivePage { get; set; }
        IWPFBaseTrace SampleRateSource { get; }
        ReadOnlyObservableCollection<IWPFBasePage> Pages { get; }
        SpectralDisplayLiveBehaviour LiveBehaviour { get; set; }
        SpectrogramDisplayStyle DisplayStyle { get; set; }
        bool GridVisible { get; set; }
        bool ShowControlBar { get; set; }
        bool StopProcessing { get; set; }
        double LayoutProcessProgress { get; }
        double SampleRate { get; }
        /// <summary>
        /// Takes any int; SpectralConstants.AllowedFrameSizes lists the powers of two from 256 to
        /// 65536 offered as choices.
        /// </summary>
        int FrameSize { get; set; }
        string LayoutID { get; set; }
        IWPFBaseTrace ActiveTrace { get; }
        double StartTime { get; set; }
    }
}
