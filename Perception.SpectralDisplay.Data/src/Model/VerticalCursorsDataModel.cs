/*
 * Models a vertical cursor for a spectral display. It holds a position clamped to a minimum and
 * maximum, a colour, a marker image and a link to another cursor, and raises change notifications
 * through its property setters. Saving goes through ISerializable: GetObjectData writes each field
 * under a string key and stores the marker as PNG bytes. The protected constructor reads those
 * keys back, passing each field's current value to SerializationHelper.GetValue, and then rebuilds
 * the marker bitmap from the stored bytes.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;

namespace Perception.SpectralDisplay.Data.Model
{
  public class VerticalCursorsDataModel : PropertyChanged, ISpectralDisplayCursor, ISerializable
  {
    /// <summary>
    /// The range starts at 1 to 10000, and the Value setter clamps into whatever range is set at
    /// the time of the call.
    /// </summary>
    private double _minimum = 1;
    private double _maximum = 10000;
    private Color _color;
    private double _value;
    private bool _linked;
    private ISpectralDisplayCursor _linkedCursor;
    // A blank 16x16 image until a marker is assigned, so the cursor can be saved.
    private BitmapSource _marker = Converters.ConvertBitmap(new System.Drawing.Bitmap(16, 16));
    private byte[] _markerData;
    private bool _isActive;
    private bool _visible = true;
    private int _scaleType = 2;

    private const string c_Visible = "Visible";
    /// <summary>
    /// The saved key is "ScaleStyle", while the ScaleType setter raises its notification with the
    /// literal "ScaleType", so this constant is used only for saving and loading.
    /// </summary>
    private const string c_ScaleType = "ScaleStyle";
    private const string c_Minimum = "Minimum";
    private const string c_Maximum = "Maximum";
    private const string c_Color = "Color";
    private const string c_Value = "Value";
    private const string c_Linked = "Linked";
    private const string c_LinkedCursor = "LinkedCursor";
    private const string c_Marker = "Marker";
    private const string c_IsActive = "IsActive";

    public VerticalCursorsDataModel()
    {
    }

    public VerticalCursorsDataModel(double startValue, Color color)
    {
      _value = startValue;
      _color = color;
    }

    protected VerticalCursorsDataModel(SerializationInfo info, StreamingContext context)
    {
      // The colour is saved as its string form and parsed back here, so it reads what
      // GetObjectData wrote with _color.ToString().
      _color = Converters.ColorFromString(SerializationHelper.GetValue(info, c_Color, _color.ToString()));
      _isActive = SerializationHelper.GetValue(info, c_IsActive, _isActive);
      _scaleType = SerializationHelper.GetValue(info, c_ScaleType, _scaleType);
      _minimum = SerializationHelper.GetValue(info, c_Minimum, _minimum);
      _maximum = SerializationHelper.GetValue(info, c_Maximum, _maximum);
      _visible = SerializationHelper.GetValue(info, c_Visible, _visible);
      _value = SerializationHelper.GetValue(info, c_Value, _value);
      _linked = SerializationHelper.GetValue(info, c_Linked, _linked);
      _linkedCursor = SerializationHelper.GetValue(info, c_LinkedCursor, _linkedCursor);
      _markerData = SerializationHelper.GetValue(info, c_Marker, _markerData);
      // The bytes are the PNG that GetObjectData encoded. They are decoded with System.Drawing,
      // one fixed RGB colour is made transparent, and the result is converted to a WPF
      // BitmapSource. It is assigned through the Marker setter, which raises the Marker
      // notification.
      using (var ms = new MemoryStream(_markerData))
      {
        var bitmap = new System.Drawing.Bitmap(ms);
        bitmap.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
        Marker = Converters.ConvertBitmap(bitmap);
      }
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(c_Color, _color.ToString());
      info.AddValue(c_IsActive, _isActive);
      info.AddValue(c_Value, _value);
      info.AddValue(c_ScaleType, _scaleType);
      info.AddValue(c_Minimum, _minimum);
      info.AddValue(c_Maximum, _maximum);
      info.AddValue(c_Visible, _visible);
      info.AddValue(c_Linked, _linked);
      info.AddValue(c_LinkedCursor, _linkedCursor);
      // The marker is re-encoded as PNG on every save, and _markerData is overwritten as a side
      // effect before it is stored.
      var encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(Marker));
      using (var ms = new MemoryStream())
      {
        encoder.Save(ms);
        _markerData = ms.ToArray();
      }
      info.AddValue(c_Marker, _markerData);
    }

    double IWPFBaseCursor.Minimum
    {
      get { return _minimum; }
      set
      {
        // The equality check skips both the assignment and the notification when the value is
        // unchanged. The other setters follow the same pattern, except Value.
        if (value == _minimum)
          return;
        _minimum = value;
        NotifyPropertyChanged(c_Minimum);
      }
    }
    double IWPFBaseCursor.Maximum
    {
      get { return _maximum; }
      set
      {
        if (value == _maximum)
          return;
        _maximum = value;
        NotifyPropertyChanged(c_Maximum);
      }
    }
    bool IWPFBaseCursor.Visible
    {
      get { return _visible; }
      set
      {
        if (value == _visible)
          return;
        _visible = value;
        NotifyPropertyChanged(c_Visible);
      }
    }
    public Color Color
    {
      get { return _color; }
      set
      {
        if (_color == value)
          return;
        _color = value;
        NotifyPropertyChanged(c_Color);
      }
    }
    public double Value
    {
      get { return _value; }
      set
      {
        // Clamps to the current range. For example, with minimum 1 and maximum 10000, setting 0
        // stores 1 and setting 20000 stores 10000. Changing Minimum or Maximum later does not
        // re-clamp a value that is already stored.
        _value = Math.Max(value, _minimum);
        _value = Math.Min(_value, _maximum);
        // Unlike the other setters, this one notifies on every assignment, even when the clamped
        // result equals the old value.
        NotifyPropertyChanged(c_Value);
      }
    }
    public bool Linked
    {
      get { return _linked; }
      set
      {
        if (_linked == value)
          return;
        _linked = value;
        NotifyPropertyChanged(c_Linked);
      }
    }

    public ISpectralDisplayCursor LinkedCursor
    {
      get { return _linkedCursor; }
      set
      {
        // LinkedCursor is an interface type, so this compares references and does not call Equals.
        if (_linkedCursor == value)
          return;
        _linkedCursor = value;
        NotifyPropertyChanged(c_LinkedCursor);
      }
    }
    public BitmapSource Marker
    {
      get { return _marker; }
      set
      {
        if (_marker == value)
          return;
        _marker = value;
        NotifyPropertyChanged(c_Marker);
      }
    }
    public int ScaleType
    {
      get { return _scaleType; }
      set
      {
        if (_scaleType == value)
          return;
        _scaleType = value;
        NotifyPropertyChanged("ScaleType");
      }
    }
    /// <summary>
    /// Minimum, Maximum, Visible and IsActive are explicit IWPFBaseCursor implementations, so
    /// callers reach them only through that interface.
    /// </summary>
    bool IWPFBaseCursor.IsActive
    {
      get { return _isActive; }
      set
      {
        if (value == _isActive)
          return;
        _isActive = value;
        NotifyPropertyChanged(c_IsActive);
      }
    }
  }
}
