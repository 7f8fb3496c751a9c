/*
 * Gives the frequency scale tab four properties that read and write straight through to
 * DisplaySetup.XScale, plus the setup, the layout and a spectrogram flag fixed at construction. It
 * stores no axis values of its own and raises no change notices, so any check on the values is
 * done by the XScale object.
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

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// The frequency scale tab of the properties window: style, autoscaling and fixed limits of the X axis.
    /// </summary>
    public class FrequencyScalePropertiesViewModel : PropertyChanged
    {
        public FrequencyScalePropertiesViewModel(ISpectralDisplaySetup displaySetup, ISpectralDisplayLayout displayLayout, bool isSpectrogram)
        {
            DisplaySetup = displaySetup;
            DisplayLayout = displayLayout;
            IsSpectrogram = isSpectrogram;
        }

        public ISpectralDisplaySetup DisplaySetup { get; }

        public ISpectralDisplayLayout DisplayLayout { get; }

        public bool IsSpectrogram { get; }

        public SpectralDisplayXAxisStyle Style
        {
            // Each get and set dereferences DisplaySetup.XScale on every call, so a null setup or
            // XScale throws here rather than in the constructor.
            get => DisplaySetup.XScale.Style;
            set => DisplaySetup.XScale.Style = value;
        }

        public bool AutoScale
        {
            get => DisplaySetup.XScale.AutoScale;
            set => DisplaySetup.XScale.AutoScale = value;
        }

        public double MinimumFrequency
        {
            get => DisplaySetup.XScale.MinimumFrequencyFixed;
            // This class raises no notice after a set, so a bound control is not told about any
            // value XScale stores other than the one it sent.
            set => DisplaySetup.XScale.MinimumFrequencyFixed = value;
        }

        public double MaximumFrequency
        {
            get => DisplaySetup.XScale.MaximumFrequencyFixed;
            set => DisplaySetup.XScale.MaximumFrequencyFixed = value;
        }
    }
}
