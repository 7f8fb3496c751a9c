namespace Perception.SpectralDisplay.Data.Model;

using System;
using System.Linq;
using Perception.Controls.Generic;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;

/// <summary>
/// Represents a data container for spectral display horizontal cursor properties.
/// </summary>
public class HorizontalCursorsDataModel : PropertyChanged, Components.ISpectralDisplayCursor, IWPFBaseCursor, System.Runtime.Serialization.ISerializable
{
    #region Private Data

    /// <summary>
    /// The color.
    /// </summary>
    private System.Windows.Media.Color _color;

    /// <summary>
    /// The value.
    /// </summary>
    private double _value;

    /// <summary>
    /// The minimum.
    /// </summary>
    private double _minimum =-120d;

    /// <summary>
    /// The maximum.
    /// </summary>
    private double _maximum = 20d;

    /// <summary>
    /// The visible state.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// The linked state.
    /// </summary>
    private bool _linked;

    /// <summary>
    /// Indicates how the cursor value is to be calculated for display.
    /// </summary>
    private int _scaleType = 3;

    /// <summary>
    /// The linked cursor
    /// </summary>
    private Components.ISpectralDisplayCursor? _linkedCursor;

    /// <summary>
    /// The marker image; a blank 16x16 image until one is assigned, so the cursor can be saved.
    /// </summary>
    private System.Windows.Media.Imaging.BitmapSource? _marker = Converters.ConvertBitmap(new System.Drawing.Bitmap(16, 16));

    /// <summary>
    /// The cached data for marker image.
    /// </summary>
    private byte[]? _markerData;

    /// <summary>
    /// The active state.
    /// </summary>
    private bool _isActive;

    #endregion Private Data

    #region Serializable

    /// <summary>
    /// The ScaleType serialization key.
    /// </summary>
    private const string c_ScaleType = "ScaleStyle";

    /// <summary>
    /// The visible state serialization key.
    /// </summary>
    private const string c_Visible = "Visible";

    /// <summary>
    /// The minimum serialization key.
    /// </summary>
    private const string c_Minimum = "Minimum";

    /// <summary>
    /// The maximum serialization key.
    /// </summary>
    private const string c_Maximum = "Maximum";

    /// <summary>
    /// The color serialization key.
    /// </summary>
    private const string c_Color = nameof(Color);

    /// <summary>
    /// The value serialization key.
    /// </summary>
    private const string c_Value = nameof(Value);

    /// <summary>
    /// The linked serialization key.
    /// </summary>
    private const string c_Linked = nameof(Linked);

    /// <summary>
    /// The linkedCursor serialization key.
    /// </summary>
    private const string c_LinkedCursor = nameof(LinkedCursor);

    /// <summary>
    /// The marker serialization key.
    /// </summary>
    private const string c_Marker = nameof(Marker);

    /// <summary>
    /// The IsActive serialization key.
    /// </summary>
    private const string c_IsActive = "IsActive";

    #endregion Serializable

    #region Constructor, Dispose

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalCursorsDataModel"/> class.
    /// </summary>
    public HorizontalCursorsDataModel()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalCursorsDataModel"/> class.
    /// </summary>
    /// <param name="startValue">The starting value for this cursor.</param>
    /// <param name="color">The color to use when drawing the control.</param>
    public HorizontalCursorsDataModel(double startValue, System.Windows.Media.Color color)
    {
        _value = startValue;
        _color = color;
    }

    /// <inheritdoc />
    protected override void DisposeInternal(bool disposing)
    {
        base.DisposeInternal(disposing);
    }

    #endregion Constructor, Dispose

    #region ISerializable Implementation

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalCursorsDataModel"/> for deserialization.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The serialization context.</param>
    protected HorizontalCursorsDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Colour is stored as its string form and parsed back, keeping the saved data independent
        // of the WPF Color struct layout.
        _color = Converters.ColorFromString(info.GetValue(c_Color, _color.ToString()));
        _scaleType = info.GetValue(c_ScaleType, _scaleType);
        // Initializers do run for the fields in this constructor, so missing keys fall back to
        // -120 and 20 for the range and to 3 for the scale type.
        _isActive = info.GetValue(c_IsActive, _isActive);
        _minimum = info.GetValue(c_Minimum, _minimum);
        _maximum = info.GetValue(c_Maximum, _maximum);
        _visible = info.GetValue(c_Visible, _visible);
        _value = info.GetValue(c_Value, _value);
        _linked = info.GetValue(c_Linked, _linked);
        _linkedCursor = info.GetValue<Components.ISpectralDisplayCursor?>(c_LinkedCursor, _linkedCursor);
        _markerData = info.GetValue<byte[]?>(c_Marker, _markerData);

        // The marker bytes are required. MemoryStream throws on a null array, so data saved
        // without a marker cannot be deserialized.
        using var memoryStream = new System.IO.MemoryStream(_markerData);
        var oldBitmap = new System.Drawing.Bitmap(memoryStream);

        // The pixels of this colour are made transparent after decoding, so every marker
        // background in that colour disappears when loaded.
        oldBitmap.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
        Marker = Converters.ConvertBitmap(oldBitmap);
    }

    /// <inheritdoc/>
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Keys are written in a different order from the one they are read in. This is harmless,
        // because SerializationInfo lookups are by name.
        info.AddValue(c_Color, _color.ToString());
        info.AddValue(c_Minimum, _minimum);
        info.AddValue(c_ScaleType, _scaleType);
        info.AddValue(c_IsActive, _isActive);
        info.AddValue(c_Maximum, _maximum);
        info.AddValue(c_Visible, _visible);
        info.AddValue(c_Value, _value);
        info.AddValue(c_Linked, _linked);
        info.AddValue(c_LinkedCursor, _linkedCursor);

        var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
        // Marker holds the blank image until one is assigned, so there is always an image to
        // encode.
        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(Marker));

        using var memoryStream = new System.IO.MemoryStream();
        encoder.Save(memoryStream);
        // The freshly encoded PNG replaces the cached bytes on every save.
        _markerData = memoryStream.ToArray(); //cache result
        info.AddValue(c_Marker, _markerData);
    }

    #endregion ISerializable Implementation

    #region Properties

    /// <summary>
    /// Gets or sets the minimum value.
    /// </summary>
    /// <value>The minimum value in display units.</value>
    /// <remarks>No limit is applied against cursor value.</remarks>
    double IWPFBaseCursor.Minimum
    {
        get => _minimum;
        set
        {
            if (value == _minimum)
            {
                return;
            }

            _minimum = value;
            NotifyPropertyChanged(nameof(IWPFBaseCursor.Minimum));
        }
    }

    /// <summary>
    /// Gets or sets the maximum value.
    /// </summary>
    /// <value>The maximum value in display units.</value>
    /// <remarks>No limit is applied against cursor value.</remarks>
    double IWPFBaseCursor.Maximum
    {
        get => _maximum;
        set
        {
            if (value == _maximum)
            {
                return;
            }

            _maximum = value;
            NotifyPropertyChanged(nameof(IWPFBaseCursor.Maximum));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the cursor is visible.
    /// </summary>
    /// <value><c>true</c> if the cursor is visible; otherwise, <c>false</c>.</value>
    bool IWPFBaseCursor.Visible
    {
        get => _visible;
        set
        {
            if (value == _visible)
            {
                return;
            }

            _visible = value;
            NotifyPropertyChanged(nameof(IWPFBaseCursor.Visible));
        }
    }

    /// <summary>
    /// Gets or sets the color associated with this cursor.
    /// </summary>
    /// <value>The color of the cursor.</value>
    public System.Windows.Media.Color Color
    {
        get => _color;
        set
        {
            if (_color == value)
            {
                return;
            }

            _color = value;
            NotifyPropertyChanged(nameof(Color));
        }
    }

    /// <summary>
    /// Gets or sets the value of the cursor.
    /// </summary>
    /// <value>The value of the cursor.</value>
    /// <remarks>Values are restricted to minimum and maximum settings.</remarks>
    public double Value
    {
        get => _value;
        set
        {
            // Value is clamped to [min, max] and the notification is always raised, even when the
            // value is unchanged. For example, 50 becomes 20 and -200 becomes -120 with the
            // default range. If the minimum is greater than the maximum, the maximum wins.
            _value = value;
            _value = Math.Max(value, _minimum);
            _value = Math.Min(_value, _maximum);
            NotifyPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is linked.
    /// </summary>
    /// <value><c>true</c> if the cursor is currently linked; otherwise, <c>false</c>.</value>
    public bool Linked
    {
        get => _linked;
        set
        {
            if (_linked == value)
            {
                return;
            }

            _linked = value;
            NotifyPropertyChanged(nameof(Linked));
        }
    }

    /// <summary>
    /// Gets or sets the linked cursor instance for when cursors are linked.
    /// </summary>
    /// <value>The linked cursor when a link is available.</value>
    public Components.ISpectralDisplayCursor? LinkedCursor
    {
        get => _linkedCursor;
        set
        {
            if (_linkedCursor == value)
            {
                return;
            }

            _linkedCursor = value;
            NotifyPropertyChanged(nameof(LinkedCursor));
        }
    }

    /// <summary>
    /// Gets or sets the marker image to use when rendering the trace.
    /// </summary>
    /// <value>The marker image.</value>
    public System.Windows.Media.Imaging.BitmapSource? Marker
    {
        get => _marker;
        set
        {
            if (_marker == value)
            {
                return;
            }

            _marker = value;
            // The string literal must match the property name for bindings to update.
            NotifyPropertyChanged("Marker");
        }
    }

    /// <summary>
    /// Gets or sets a value indicating how the cursor value is to be calculated for display.
    /// </summary>
    /// <value>The how the cursor value is to be calculated for display.</value>
    public int ScaleType
    {
        get => _scaleType;
        set
        {
            if (_scaleType == value)
            {
                return;
            }

            _scaleType = value;
            NotifyPropertyChanged(nameof(ScaleType));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IWPFBaseCursor" /> is active.
    /// </summary>
    /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
    bool IWPFBaseCursor.IsActive
    {
        get => _isActive;
        set
        {
            if (value == _isActive)
            {
                return;
            }

            _isActive = value;
            NotifyPropertyChanged(nameof(IWPFBaseCursor.IsActive));
        }
    }

    #endregion Properties
}
