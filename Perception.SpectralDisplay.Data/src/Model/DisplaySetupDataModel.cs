namespace Perception.SpectralDisplay.Data.Model;

using System;
using System.Xml.Linq;

using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.SpectralDisplay.Data.Model;

/// <summary>
/// Represents a data container for spectral display controls properties.
/// </summary>
public class DisplaySetupDataModel : PropertyChanged, Perception.Interfaces.Components.ISpectralDisplaySetup, System.Runtime.Serialization.ISerializable
{
    #region Private Data

    /// <summary>
    /// The X scale for the display.
    /// </summary>
    private readonly XAxisSetupDataModel _XScaleDataModel;

    /// <summary>
    /// The Y scale for the display.
    /// </summary>
    private readonly YAxisSetupDataModel _YScaleDataModel;

    /// <summary>
    /// The display type to use for the scale.
    /// </summary>
    private RestrictionsType _restrictionsType;

    /// <summary>
    /// Indicates the color of frame cursors when in frames.
    /// </summary>
    private System.Drawing.Color _frameCursorColor = System.Drawing.Color.FromArgb(255, 0, 0);

    /// <summary>
    /// Indicates the color of frame cursors when in frames with no begin or end defined.
    /// </summary>
    private System.Drawing.Color _frameCursorFullRangeColor = System.Drawing.Color.FromArgb(96, 228, 48);

    #endregion Private Data

    #region Serialization Interface

    /// <summary>
    /// The XScale serialization key.
    /// </summary>
    private const string c_XScale = nameof(XScale);

    /// <summary>
    /// The YScale serialization key.
    /// </summary>
    private const string c_YScale = nameof(YScale);

    /// <summary>
    /// The restrictions setting serialization key.
    /// </summary>
    private const string c_Restictions = nameof(Restictions);

    /// <summary>
    /// The normal frame cursor color serialization key.
    /// </summary>
    private const string c_FrameCusrorColor = "FrameCusrorColor";

    /// <summary>
    /// The frame cursors in multi-frame of unknown frame range color serialization key.
    /// </summary>
    private const string c_FrameCusrorFullRangeColor = "FrameCusrorFullRangeColor";

    #endregion Serialization Interface

    #region Constructor, Dispose

    /// <summary>
    /// Initializes a new instance of the <see cref="DisplaySetupDataModel"/> class.
    /// </summary>
    public DisplaySetupDataModel()
    {
        // Both axis models are created eagerly so that XScale and YScale are never null for a
        // newly built instance.
        _XScaleDataModel = new();
        _YScaleDataModel = new();
    }

    /// <inheritdoc/>
    protected override void DisposeInternal(bool disposing)
    {
        // The axis models are owned by this instance and are disposed with it, so they must not be
        // shared with another setup.
        if (disposing)
        {
            DisposeExtensions.Dispose(_XScaleDataModel);
            DisposeExtensions.Dispose(_YScaleDataModel);
        }

        base.DisposeInternal(disposing);
    }

    #endregion Constructor, Dispose

    #region Serializable Implementation

    /// <summary>
    /// Initializes a new instance of the <see cref="DisplaySetupDataModel"/> class for deserialization.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The serialization context.</param>
    protected DisplaySetupDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // A missing key keeps the passed default. For the axis models that default is null,
        // because field initializers do not run in this constructor, so older data without scales
        // yields null XScale and YScale.
        _XScaleDataModel = info.GetValue(c_XScale, _XScaleDataModel);
        _YScaleDataModel = info.GetValue(c_YScale, _YScaleDataModel);
        _restrictionsType = info.GetValue(c_Restictions, _restrictionsType);
        // The colour fields do have initializers, so a missing key falls back to the red or green
        // defaults.
        _frameCursorColor = info.GetValue(c_FrameCusrorColor, _frameCursorColor);
        _frameCursorFullRangeColor = info.GetValue(c_FrameCusrorFullRangeColor, _frameCursorFullRangeColor);
    }

    /// <inheritdoc/>
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // The key strings double as the saved format. The misspelled "Cusror" keys and the
        // nameof-based keys must stay unchanged, or earlier saved setups will no longer load their
        // values. Renaming the Restictions, XScale or YScale properties changes their keys too.
        info.AddValue(c_XScale, _XScaleDataModel);
        info.AddValue(c_YScale, _YScaleDataModel);
        info.AddValue(c_Restictions, _restrictionsType);
        info.AddValue(c_FrameCusrorColor, _frameCursorColor);
        info.AddValue(c_FrameCusrorFullRangeColor, _frameCursorFullRangeColor);
    }

    #endregion Serializable Implementation

    #region Properties

    /// <summary>
    /// Gets the scale for the X axis.
    /// </summary>
    /// <value>The scale for the X axis.</value>
    public Perception.Interfaces.Components.ISpectralDisplayXAxisSetup XScale => _XScaleDataModel;

    /// <summary>
    /// Gets the scale for the Y axis.
    /// </summary>
    /// <value>The scale for the Y axis.</value>
    public Perception.Interfaces.Components.ISpectralDisplayYAxisSetup YScale => _YScaleDataModel;

    /// <summary>
    /// Gets or sets the display type to use for the scale.
    /// </summary>
    /// <value>The display type to use for the scale.</value>
    public RestrictionsType Restictions
    {
        get => _restrictionsType;
        set
        {
            // Setting an equal value raises no change notification.
            if (_restrictionsType == value)
            {
                return;
            }

            _restrictionsType = value;
            NotifyPropertyChanged(nameof(Restictions));
        }
    }

    /// <summary>
    /// Gets or sets the color of frame cursors when in frames.
    /// </summary>
    /// <value>The color of frame cursors when in frames.</value>
    public System.Drawing.Color FrameCursorColor
    {
        get => _frameCursorColor;
        set
        {
            if (_frameCursorColor == value)
            {
                return;
            }

            _frameCursorColor = value;
            NotifyPropertyChanged(nameof(FrameCursorColor));
        }
    }

    /// <summary>
    /// Gets or sets the color of frame cursors when in frames with no begin or end defined.
    /// </summary>
    /// <value>The color of frame cursors when in frames with no begin or end defined.</value>
    public System.Drawing.Color FrameCursorFullRangeColor
    {
        get => _frameCursorFullRangeColor;
        set
        {
            if (_frameCursorFullRangeColor == value)
            {
                return;
            }

            _frameCursorFullRangeColor = value;
            NotifyPropertyChanged(nameof(FrameCursorFullRangeColor));
        }
    }

    #endregion Properties
}
