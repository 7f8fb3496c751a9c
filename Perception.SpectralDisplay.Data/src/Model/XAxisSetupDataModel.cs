/*
 * Holds a spectral display's x-axis settings (axis style, auto-scale flag and a fixed frequency
 * range) and exposes them through ISpectralDisplayXAxisSetup, raising a change notification only
 * when a setter actually changes a value. The same four values round-trip through ISerializable
 * under fixed string keys, with the style enum stored as an int. The range setters keep the
 * maximum strictly above the minimum by silently dropping any value that would break that order.
 */
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.Model {

  internal class XAxisSetupDataModel: PropertyChanged, ISpectralDisplayXAxisSetup, ISerializable {
    private const string c_AxisStyle = "AxisStyle";
    private const string c_AutoScale = "AutoScale";
    private const string c_MaximumFrequencyFixed = "MaximumFrequencyFixed";
    private const string c_MinimumFrequencyFixed = "MinimumFrequencyFixed";

    private SpectralDisplayXAxisStyle _style = SpectralDisplayXAxisStyle.Logarithmic;
    private bool _autoScale = true;
    private double _maxFreqFixed = 10000;
    private double _minFreqFixed = 1;

    public XAxisSetupDataModel()
    {
    }

    protected override void DisposeInternal(bool disposing) {
      base.DisposeInternal(disposing);
    }

    /// <summary>
    /// Field initializers run before this body, so each field still holds its default here, and
    /// that default is what gets passed as GetValue's third argument.
    /// </summary>
    protected XAxisSetupDataModel(SerializationInfo info, StreamingContext context)
    {
      _style = (SpectralDisplayXAxisStyle)SerializationHelper.GetValue(info, c_AxisStyle, (int)_style);
      _autoScale = SerializationHelper.GetValue(info, c_AutoScale, _autoScale);
      _maxFreqFixed = SerializationHelper.GetValue(info, c_MaximumFrequencyFixed, _maxFreqFixed);
      _minFreqFixed = SerializationHelper.GetValue(info, c_MinimumFrequencyFixed, _minFreqFixed);
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(c_AxisStyle, (int)_style);
      info.AddValue(c_AutoScale, _autoScale);
      info.AddValue(c_MaximumFrequencyFixed, _maxFreqFixed);
      info.AddValue(c_MinimumFrequencyFixed, _minFreqFixed);
    }

    #region ISpectralDisplayXAxisSetup

    SpectralDisplayXAxisStyle ISpectralDisplayXAxisSetup.Style
    {
      get { return _style; }
      set
      {
        if (_style == value) return;
        _style = value;
        // The notified name is "Style", while the serialization key for the same value is
        // "AxisStyle".
        NotifyPropertyChanged("Style");
      }
    }

    bool ISpectralDisplayXAxisSetup.AutoScale
    {
      get { return _autoScale; }
      set
      {
        if (_autoScale == value) return;
        _autoScale = value;
        NotifyPropertyChanged(c_AutoScale);
      }
    }

    double ISpectralDisplayXAxisSetup.MaximumFrequencyFixed{
      get { return _maxFreqFixed; }
      set
      {
        // A value at or below the current minimum is dropped without notice: with min 1, setting
        // max to 1 leaves 10000. To move the range to 20000–50000, set max first, because setting
        // min to 20000 while max is still 10000 is rejected.
        if (_maxFreqFixed == value || value <= _minFreqFixed) return;
        _maxFreqFixed = value;
        NotifyPropertyChanged(c_MaximumFrequencyFixed);
      }
    }

    double ISpectralDisplayXAxisSetup.MinimumFrequencyFixed
    {
      get { return _minFreqFixed; }
      set
      {
        if (value == _minFreqFixed || value >= _maxFreqFixed) return;
        _minFreqFixed = value;
        NotifyPropertyChanged(c_MinimumFrequencyFixed);
      }
    }
    #endregion
  }
}
