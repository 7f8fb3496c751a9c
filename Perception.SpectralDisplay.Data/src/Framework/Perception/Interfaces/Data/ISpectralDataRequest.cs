/*
 * Extends the data request with the asynchronous stages a spectral display needs: a background
 * start, spectrum and scale updates, and drawing, each returning a Task the caller can await.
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

namespace Perception.Interfaces.Data
{
    public interface ISpectralDataRequest : IDataRequest
    {
        /// <summary>
        /// Background variant of StartAsync from IDataRequest, returning a Task like the other
        /// steps.
        /// </summary>
        Task BackgroundStartAsync();
        Task DrawAsync();
        Task UpdateScaleAsync();
        Task UpdateSpectrumAsync();
    }
}
