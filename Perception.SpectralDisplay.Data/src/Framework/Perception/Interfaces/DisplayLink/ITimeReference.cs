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

namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// The time a display shows, shared with the display (or host) it is linked to: the time and
    /// duration of the frame, and the cursor that marks them there.
    /// </summary>
    public interface ITimeReference : INotifyPropertyChanged
    {
        double Time { get; set; }

        double Duration { get; set; }

        ReplayModeType CursorReplayMode { get; set; }

        /// <summary>
        /// Moves the linked cursor to the frame at time, showing the averaged span from averageStart to averageEnd.
        /// </summary>
        void RedrawCursor(double time, double averageStart, double averageEnd, CursorType cursorType);

        /// <summary>
        /// Sets the time without moving the linked cursor.
        /// </summary>
        void UpdateTimeWithoutRedraw(double time);
    }
}
