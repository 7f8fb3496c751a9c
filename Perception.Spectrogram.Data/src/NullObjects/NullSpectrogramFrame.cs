/*
 * Stands in for a spectrogram frame: it holds the bounds, bin count and data array it is given,
 * and reports float.MaxValue as its minimum value.
 */
using Perception.FFT;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.NullObjects
{
  internal class NullSpectrogramFrame : ISpectrogramFrame
  {
    private double _xStart = double.NaN;
    private double _xEnd = double.NaN;
    private int _binCount;
    private float[] _data;

    /// <summary>
    /// The frame keeps a reference to the caller's array, not a copy, so later writes to that array
    /// show through Data.
    /// </summary>
    internal NullSpectrogramFrame(double xStart, double xEnd, int binCount, ref float[] data)
    {
      _xStart = xStart;
      _xEnd = xEnd;
      _binCount = binCount;
      _data = data;
    }

    float[] ISpectrogramFrame.Data => _data;

    double ISpectrogramFrame.XStart
    {
      get => _xStart;
      set => _xStart = value;
    }

    double ISpectrogramFrame.XEnd
    {
      get => _xEnd;
      set => _xEnd = value;
    }

    /// <summary>
    /// Has no setter or initializer, so this is always null.
    /// </summary>
    IFFTFrame ISpectrogramFrame.FFTFrame { get; }

    int ISpectrogramFrame.BinCount => _binCount;

    float ISpectrogramFrame.MinimumValue => float.MaxValue;
  }
}
