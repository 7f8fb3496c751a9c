/*
 * Keeps one colorbar, a 256-row table of red, green and blue values from 0 to 1, in step across
 * gradient stops, a z-axis setup model and a spectrogram wrapper. Setting GradientStops rebuilds
 * Colorbar by interpolating between the stops, and setting Colorbar pushes the table to both the
 * wrapper and the setup. SetModel has to run before either setter is used, because both write to
 * the setup without a null check. Change events from the setup are raised again here as this view
 * model's own notifications.
 */
namespace Perception.Spectrogram.Data.ViewModel;

using Perception.Core.Property;
using Perception.Interfaces.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

/// <summary>
/// View Model class for display controls the height of 3D spectrogram and ColorBar((z axis setup)
/// </summary>
public class ZAxisScaleViewModel : PropertyChanged, IZAxisScaleViewModel
{
    #region Private Properties

    private double[,] _colorbar;
    private List<Tuple<int, Color>> _gradientStops;
    private ISpectrogramZAxisSetup _zAxisSetup;
    private ISpectralDisplaySetup _displaySetup;
    private ISpectrogramWrapper _spectrogramData;
    #endregion

    #region Constructor and Dispose

    /// <summary>
    /// Initializes a new instance of the <see cref="ZAxisScaleViewModel" /> class.
    /// </summary>
    public ZAxisScaleViewModel()
    {
    }

    /// <inheritdoc/>
    protected override void DisposeInternal(bool disposing)
    {
        base.DisposeInternal(disposing);
        UnhookPropertyChanged(_zAxisSetup, OnZAxisSetupChanged);
    }

    #endregion

    /// <summary>
    /// Gets or sets the Spectrogram Colorbar Display Data
    /// </summary>
    public ISpectrogramWrapper SpectrogramData
    {
        get => _spectrogramData;
        set
        {
            _spectrogramData = value;
            UpdateSpectrogram();
        }
    }

    /// <summary>
    /// Gets or sets the data for Colorbar
    /// </summary>
    public double[,] Colorbar
    {
        get
        {
            // With no stored table, the getter falls back to the wrapper's default colorbar. It
            // returns null when neither a table nor a wrapper exists.
            return _colorbar ?? SpectrogramData?.GetDefaultColorbar();
        }

        set
        {
            // This is a reference comparison, so editing the same array in place and assigning it
            // again does nothing. Only a new array instance triggers an update.
            if (_colorbar == value)
            {
                return;
            }

            _colorbar = value;
            SpectrogramData?.SetColorbar(value);
            _zAxisSetup.Colorbar = value;

            NotifyPropertyChanged(nameof(Colorbar));
        }
    }

    /// <summary>
    /// GradientStops list that represents color bar gradient stops
    /// </summary>
    public List<Tuple<int, Color>> GradientStops
    {
        get => _gradientStops;
        set
        {
            if (_gradientStops == value)
            {
                return;
            }

            _gradientStops = value;

            // The rebuilt table is null when the stops are null or empty, which clears the
            // colorbar in the wrapper and the setup.
            Colorbar = OnGradientStopsListChanged();

            _zAxisSetup.GradientStops = value?.ToList();
            NotifyPropertyChanged(nameof(GradientStops));
        }
    }

    /// <summary>
    /// Set current Spectrogram data
    /// </summary>
    /// <param name="zAxisSetup">Z axis setup required to initialize spectrogram</param>
    /// <param name="displaySetup">Display setup is required to set color bar for spectrogram</param>
    public void SetModel(ISpectrogramZAxisSetup zAxisSetup, ISpectralDisplaySetup displaySetup)
    {
        // The old setup is unhooked before it is replaced, and the new one is hooked only after
        // SetData. Change events caused by SetData's own writes are therefore not handled here.
        UnhookPropertyChanged(_zAxisSetup, OnZAxisSetupChanged);
        _zAxisSetup = zAxisSetup;
        _displaySetup = displaySetup;
        SetData();
        UpdateSpectrogram();
        HookPropertyChanged(zAxisSetup, OnZAxisSetupChanged);
    }

    private void SetData()
    {
        // The stored colorbar is read first because assigning GradientStops rebuilds Colorbar and
        // overwrites the setup's value. The next line restores the stored table.
        var storedColorbar = _zAxisSetup.Colorbar;
        GradientStops = _zAxisSetup.GradientStops?.ToList();
        Colorbar = storedColorbar;
    }

    private void UpdateSpectrogram()
    {
        if (SpectrogramData == null)
        {
            return;
        }

        SpectrogramData.SetColorbar(Colorbar);
    }

    /// <summary>
    /// Only the Colorbar and GradientStops names are forwarded; any other property name is ignored.
    /// Listeners re-read this view model's getters, which return its own fields rather than the
    /// setup's values.
    /// </summary>
    private void OnZAxisSetupChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ISpectrogramZAxisSetup.Colorbar):
                {
                    NotifyPropertyChanged(nameof(Colorbar));
                    break;
                }

            case nameof(ISpectrogramZAxisSetup.GradientStops):
                {
                    NotifyPropertyChanged(nameof(GradientStops));
                    break;
                }
        }
    }

    private double[,] OnGradientStopsListChanged()
    {
        if (GradientStops == null || GradientStops.Count == 0)
        {
            return null;
        }

        var array = GradientStops.ToArray();
        var gradientStopsArray = array.ToArray();
        for (var i = 0; i < array.Length; i++)
        {
            // Each stop position is multiplied by 2.56 to map it onto the 0 to 256 row range. For
            // example, a position of 50 maps to row 128.
            var point = 2.56 * array[i].Item1;
            gradientStopsArray[i] = new Tuple<int, Color>((int)point, array[i].Item2);
        }

        var colorArray = new List<Color>();
        for (var x = 0; x < 256; x++)
        {
            colorArray.Add(GetColorByOffset(gradientStopsArray, x));
        }

        var bar = new double[colorArray.Count, 3];

        for (var i = 0; i < colorArray.Count; i++)
        {
            // Each channel is divided by 255, so a value of 255 becomes 1.0, and alpha is not
            // stored.
            bar[i, 0] = (double)colorArray[i].R / 255;
            bar[i, 1] = (double)colorArray[i].G / 255;
            bar[i, 2] = (double)colorArray[i].B / 255;
        }

        return bar;
    }

    private Color GetColorByOffset(Tuple<int, Color>[] stops, double offset)
    {
        if (stops.Length == 0)
        {
            return Color.White;
        }

        if (offset <= 0)
        {
            return stops[0].Item2;
        }

        if (offset >= 256)
        {
            return stops[stops.Length - 1].Item2;
        }

        // After the loop, firstStop is the last stop below the offset and secondStop is the first
        // stop at or above it. When the first stop is already at or above the offset, or no stop
        // reaches it, both refer to the same stop and that stop's color is returned.
        var firstStop = stops[0];
        var secondStop = stops[stops.Length - 1];
        foreach (var stop in stops)
        {
            if (stop.Item1 >= offset)
            {
                secondStop = stop;
                break;
            }

            firstStop = stop;
        }

        if (firstStop == secondStop)
        {
            return firstStop.Item2;
        }

        // The position between the two stops is rounded to two decimals. For example, stops at 0
        // (black) and 128 (red 255) with an offset of 64 give 0.5, so red is 127.5, which the byte
        // cast truncates to 127.
        offset = Math.Round((offset - firstStop.Item1) / (secondStop.Item1 - firstStop.Item1), 2);

        var alpha = (byte)(((secondStop.Item2.A - firstStop.Item2.A) * offset) + firstStop.Item2.A);
        var red = (byte)(((secondStop.Item2.R - firstStop.Item2.R) * offset) + firstStop.Item2.R);
        var green = (byte)(((secondStop.Item2.G - firstStop.Item2.G) * offset) + firstStop.Item2.G);
        var blue = (byte)(((secondStop.Item2.B - firstStop.Item2.B) * offset) + firstStop.Item2.B);

        return Color.FromArgb(alpha, red, green, blue);
    }
}
