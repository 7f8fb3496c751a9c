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
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.Components
{
    /// <summary>
    /// A zoomed part of a plot: the frequency and amplitude limits as percentages (0..100) of
    /// the whole plot, and the amplitude range the plot had when the zoom was made (none before it is stored).
    /// </summary>
    [Serializable]
    public class ZoomRectangle
    {
        public double MinFrequencyPercentage { get; set; }

        public double MaxFrequencyPercentage { get; set; } = 100;

        public double MinAmplitudePercentage { get; set; }

        public double MaxAmplitudePercentage { get; set; } = 100;

        public double? StoredBaseMinAmplitude { get; set; }

        public double? StoredBaseMaxAmplitude { get; set; }
    }
}
