namespace Perception.Spectrogram.Data.Interfaces;

using System;
using PRIROLOR.Platform.Presentation.Contour;
using Perception.Interfaces.Components;

/// <summary>
/// Base Interface Representing hovering band for different spectrogram control hosts
/// </summary>
public interface IHoveringBandHost : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Selects current frame
    /// </summary>
    /// <param name="frame">current frame</param>
    void SetFrame(ISpectrogramFrame frame);

    /// <summary>
    /// Gets the list of time points
    /// </summary>
    AxisLimits TimeAxisLimits { get; }

    /// <summary>
    /// Gets index of frame from time axis limit
    /// </summary>
    /// <param name="time">time value</param>
    /// <returns>index corresponding to time value</returns>
    int GetFrameIndexAtTime(float time);

    /// <summary>
    /// Gets actual with of the plot
    /// </summary>
    double ActualWidth { get; }

    /// <summary>
    /// Gets actual height of the plot
    /// </summary>
    double ActualHeight { get; }

    /// <summary>
    /// Event that is fired when the band is clicked
    /// </summary>
    event EventHandler BandPressed;

    /// <summary>
    /// Event that is fired when hovering
    /// </summary>
    event EventHandler HighlightFrame;

    /// <summary>
    /// Gets a value indicating whether the hover band is enabled
    /// </summary>
    bool BandEnabled { get; }

    /// <summary>
    /// Gets the plot elements for contour plot data
    /// </summary>
    CompositePlotData CompositePlotData { get; }

    /// <summary>
    /// Gets a value whether the plot is transposed or not
    /// </summary>
    bool IsTransposed { get; }

    /// <summary>
    /// Gets a value whether the plot is currently zoomed or not
    /// </summary>
    bool IsZoomed { get; }
}
