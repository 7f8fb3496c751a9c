/*
 * Declares the layout contract of a spectral display. It covers time position and limits, frame
 * size and sample rate, pages and the active trace, zoom history, grid row and column sizes, and
 * the link to a time display. Setup objects and the licence provider arrive through
 * InjectDependencies, and the linked display arrives through SetLinkedDisplay.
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

namespace Perception.Interfaces.Components
{
    public interface ISpectralDisplayLayout : IWPFBaselayout
    {
        bool IsReadWrite { get; }
        CursorType CurrentCursorType { get; }
        ISpectralFactory Factory { get; set; }
        ITimeDisplay LinkedDisplayObject { get; }
        ITimeReference TimeReference { get; set; }
        IWPFBaseTrace ActiveTrace { get; }
        ReadOnlyObservableCollection<IWPFBasePage> Pages { get; }
        RestrictionsType Restrictions { get; set; }
        SpectralDisplayLiveBehaviour LiveBehaviour { get; set; }
        ViewType ActiveView { get; set; }
        bool ShowControlBar { get; set; }
        bool StopProcessing { get; set; }
        bool TrackNewestData { get; set; }
        bool UpdateOnAcqChanged { get; }
        double EndTimeLimit { get; }
        double FrameDuration { get; }
        double GetOverlap();
        double SampleRate { get; }
        double StartTime { get; set; }
        double StartTimeLimit { get; }
        int FrameSize { get; set; }
        int VerticalDivisions { get; set; }
        /// <summary>Links the layout to the time display whose time it follows (null unlinks it).</summary>
        void SetLinkedDisplay(ITimeDisplay newValue, bool bUpdateTimes, bool bSync);
        /// <summary>
        /// Takes the spectral setup, display setup and licence provider in one call.
        /// ISpectralDisplaySpectralSetup.InjectDependencies takes this layout in return, so the
        /// layout and spectral setup refer to each other.
        /// </summary>
        void InjectDependencies(ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ILicenseProvider licenseProvider);
        /// <summary>
        /// ZoomValues and AltZoomValues are two separate observable collections, so each raises its
        /// own change events that a view can bind to.
        /// </summary>
        ObservableCollection<ZoomRectangle> AltZoomValues { get; }
        ObservableCollection<ZoomRectangle> ZoomValues { get; }
        /// <summary>
        /// The four grid sizes use WPF GridLength, so each can be absolute, star-sized or
        /// automatic.
        /// </summary>
        GridLength BottomRowHeight { get; set; }
        GridLength LeftColumnWidth { get; set; }
        GridLength RightColumnWidth { get; set; }
        GridLength TopRowHeight { get; set; }
    }
}
