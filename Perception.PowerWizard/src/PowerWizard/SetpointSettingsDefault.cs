/*
 * Holds a working copy of four setpoint defaults (output file type, time format, averager settings
 * and the RTFDB average warning flag), read from the Preferences singleton, and exposes them
 * through the protected overrides. Edits stay in the private fields until Apply writes them back.
 * LoadDefaults and LoadFactoryDefault refill the fields and then call SetupUI to refresh the
 * display. From construction until disposal, changes to three of the matching Preferences defaults
 * are relayed as PreferencesPropertyChanged notifications under the local property names.
 */
#region Using directives

using System;
using System.ComponentModel;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

#endregion

namespace Perception.PowerWizard;

#region SetpointSettingsDefault

public class SetpointSettingsDefault : SetpointSettingsBase
{
    #region CONSTRUCTOR

    /// <summary>
    /// The fields are filled before the Preferences hook is added. The subscription made here is
    /// paired with the unhook in OnDisposed through the Disposed event.
    /// </summary>
    public SetpointSettingsDefault()
    {
        LoadDefaults();

        Disposed += OnDisposed;

        // Hook property changed event
        Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
    }

    #endregion CONSTRUCTOR

    #region PRIVATE EVENT HANDLER - OnDisposed

    private void OnDisposed(object sender, EventArgs e)
    {
        // Unhook property change event
        Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
    }

    #endregion PRIVATE EVENT HANDLER - OnDisposed

    #region PROTECTED PROPERTIES

    protected override TimeFormat SelectedTimeFormat
    {
        get { return _selectedTimeFormat; }
        set { _selectedTimeFormat = value; }
    }

    protected override Interfaces.IPWAveragerSettings AveragerSettings
    {
        get { return _setpointManagerAveragerSettings; }
        // Only this setter raises a notification itself; the other setters just store the value.
        set
        {
            _setpointManagerAveragerSettings = value;
            PreferencesPropertyChanged(this, new(nameof(AveragerSettings)));
        }
    }

    protected override PWSetpointManagerOutputFileType SetpointManagerOutputFileType
    {
        get { return _setpointManagerOutputFileType; }
        set { _setpointManagerOutputFileType = value; }
    }

    protected override bool ShowRTFDBAverageWarning
    {
        get { return _showRTFDBAverageWarning; }
        set { _showRTFDBAverageWarning = value; }
    }

    #endregion PROTECTED PROPERTIES

    #region PRIVATE EVENT HANDLER

    /// <summary>
    /// Translates Preferences names into this class's property names, for example
    /// AveragerSettingsDefault becomes AveragerSettings. Names not listed here, including
    /// SelectedTimeFormatDefault, are ignored.
    /// </summary>
    private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Preferences.SetpointManagerOutputFileTypeDefault):
                PreferencesPropertyChanged(this, new(nameof(SetpointManagerOutputFileType)));
                break;

            case nameof( Preferences.AveragerSettingsDefault):
                PreferencesPropertyChanged(this, new(nameof(AveragerSettings)));
                break;

            case nameof(Preferences.ShowRTFDBAverageWarningDefault):
                PreferencesPropertyChanged(this, new(nameof(ShowRTFDBAverageWarning)));
                break;
        }
    }

    #endregion PRIVATE EVENT HANDLER

    #region PUBLIC METHODS

    /// <summary>
    /// Copies the four working values into the Preferences singleton; until this is called, edits
    /// stay local to this instance.
    /// </summary>
    public void Apply()
    {
        Preferences.Instance.SetpointManagerOutputFileTypeDefault = _setpointManagerOutputFileType;
        Preferences.Instance.SelectedTimeFormatDefault = _selectedTimeFormat;
        Preferences.Instance.AveragerSettingsDefault = _setpointManagerAveragerSettings;
        Preferences.Instance.ShowRTFDBAverageWarningDefault = _showRTFDBAverageWarning;
    }

    /// <summary>
    /// Discards local edits by re-reading the current Preferences defaults, then calls SetupUI so
    /// the display matches the fields.
    /// </summary>
    public void LoadDefaults()
    {
        _setpointManagerOutputFileType = Preferences.Instance.SetpointManagerOutputFileTypeDefault;
        _selectedTimeFormat = Preferences.Instance.SelectedTimeFormatDefault;
        _setpointManagerAveragerSettings = Preferences.Instance.AveragerSettingsDefault;
        _showRTFDBAverageWarning = Preferences.Instance.ShowRTFDBAverageWarningDefault;
        SetupUI();
    }

    /// <summary>
    /// Averager settings, output file type and time format come from the static factory defaults.
    /// The warning flag is re-read from the current instance default. SetupUI then refreshes the
    /// display, and nothing reaches Preferences until Apply.
    /// </summary>
    public void LoadFactoryDefault()
    {
        _setpointManagerAveragerSettings = Preferences.AveragerSettingsFactoryDefault;
        _setpointManagerOutputFileType = Preferences.SetpointManagerOutputFileTypeFactoryDefault;
        _selectedTimeFormat = Preferences.SelectedTimeFormatFactoryDefault;
        _showRTFDBAverageWarning = Preferences.Instance.ShowRTFDBAverageWarningDefault;
        SetupUI();
    }

    #endregion PUBLIC METHODS

    //Members

    #region PRIVATE MEMBERS

    private IPWAveragerSettings _setpointManagerAveragerSettings;

    private PWSetpointManagerOutputFileType _setpointManagerOutputFileType;

    private TimeFormat _selectedTimeFormat;

    private bool _showRTFDBAverageWarning;

    #endregion PRIVATE MEMBERS
}

#endregion SetpointSettingsDefault
