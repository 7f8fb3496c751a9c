/*
 * Wraps one hardware event-bit channel (CtrlEventBit) so it can act as a PowerWizard event
 * channel, a formula input and a GHS item. Assigning a setup enables the hardware channel and
 * registers it with the shared capability restrictor, and clearing the setup unregisters and
 * disables it. The Invert flag is stored negated in the channel's Inverted property, and
 * SetSettings, SetChannel and AreSettingsDifferent all rely on that inverse mapping. A hardware
 * event for a name change clears the cached data-source list so that ContainsDatasource rebuilds
 * it. Disposal unhooks that event before clearing the setup.
 */
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class GHSEventBitChannel : PropertyChanged, IPWEventBitChannel, IGHSItem
    {
        /// <summary>
        /// Hardware channel being wrapped; most members read from it directly, although several
        /// tolerate it being null.
        /// </summary>
        private CtrlEventBit _channel;
        /// <summary>
        /// Current setup; null means the channel is not in use, which InUse reports.
        /// </summary>
        private IPWConfigSetup _setup;
        private readonly IPWHardwareProvider _provider;
        private readonly EventBitCapabilityRestrictor _capaRestrictor;
        private readonly GHSIdentification _identifier;

        /// <summary>
        /// Lazily built cache of the channel's data-source names; null means it must be rebuilt on
        /// the next lookup.
        /// </summary>
        private List<string> _strDataSources;

        internal GHSEventBitChannel(CtrlEventBit channel, IPWHardwareProvider provider, EventBitCapabilityRestrictor capaRestrictor)
        {
            _capaRestrictor = capaRestrictor;
            _provider = provider;
            _channel = channel;
            // Subscribing here lets hardware-side renames clear the data-source cache for the
            // whole life of the object.
            Hook(_channel);
            _identifier = new GHSIdentification(_channel);
        }

        private void Hook(CtrlEventBit channel)
        {
            if (channel == null)
            {
                return;
            }

            channel.SignalConditionerCommonSettingsChanged += this.OnSignalConditionerCommonSettingsChanged;
        }

        private void Unhook(CtrlEventBit channel)
        {
            if (channel == null)
            {
                return;
            }

            channel.SignalConditionerCommonSettingsChanged -= this.OnSignalConditionerCommonSettingsChanged;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unhooking comes first so no settings event reaches the object while it is torn
                // down.
                Unhook(_channel);
                // Passing disposing=true unregisters from the restrictor but leaves the hardware
                // Enabled state untouched; if no setup was assigned, nothing happens.
                UpdateSetup(null, true);
                _identifier?.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        string IPWChannel.Name => _channel.PhysicalName;
        string IPWChannel.UserName => _channel.Name;

        IPWChannelID IPWChannel.Identification => _identifier;

        string IPWChannel.Description => "Say more what";

        void IPWChannel.SetDefaultSettings() => _channel.SetDefaultSettings();

        IPWConfigSetup IPWChannel.Setup
        {
            get { return _setup; }
            set { UpdateSetup(value, false); }
        }

        private void UpdateSetup(IPWConfigSetup value, bool disposing)
        {
            // Reassigning the same setup is a no-op, so restrictor registration and notifications
            // happen once per actual change.
            if (!ReferenceEquals(_setup,value))
            {
                if (value != null)
                {
                    // During disposal the channel is not enabled, so only the restrictor
                    // bookkeeping runs.
                    if(!disposing)
                    {
                        _channel.Enabled = true;
                    }
                    _capaRestrictor.RegisterChannel(_channel);
                }
                else
                {
                    // Unregistering before disabling mirrors the enable-then-register order used
                    // when a setup is attached.
                    _capaRestrictor.UnregisterChannel(_channel);
                    if (!disposing)
                    {
                        _channel.Enabled = false;
                    }
                }

                _setup = value;
                NotifyPropertyChanged(nameof(IPWChannel.Setup));
                // InUse is derived from _setup, so it is announced together with Setup.
                NotifyPropertyChanged(nameof(IPWChannel.InUse));
            }
        }

        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue) => false;

        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue) => false;

        /// <summary>
        /// Only EventChannel is reported as supported; every other bool capability, including
        /// CalculatedChannel, yields false.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            switch (capability)
            {
                case PWCapsBool.CalculatedChannel:
                    return false;

                case PWCapsBool.EventChannel:
                    return true;

                default: return false;
            }
        }

        /// <summary>
        /// Serves both CanCombineWith and IsLogicalCombinationWith; any other channel type gives
        /// false.
        /// </summary>
        private bool CombineWith(IPWChannel other)
        {
            // event channels can only be combined on the same recorder
            return (other is GHSEventBitChannel otherChannel) &&
                   (otherChannel.Recorder == Recorder);
        }

        bool IPWChannel.CanCombineWith(IPWChannel other) => CombineWith(other);

        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other) => CombineWith(other);

        IPWHardwareProvider IPWChannel.Provider => _provider;

        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWChannel.Sensor => string.Empty;

        string IPWChannel.Units => string.Empty;

        PWFilterTypes IPWChannel.FilterType
        {
            get => PWFilterTypes.None;
            set { }
        }

        double IPWChannel.FilterFrequency
        {
            get => double.NaN;
            set {}
        }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes => new List<PWFilterTypes>();

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies => new List<double>();

        // for some reason the limits have to be the same
        double IPWChannel.HighestSpan => 2;

        // for some reason the limits have to be the same
        double IPWChannel.LowestSpan => 2;

        bool IPWChannel.InUse => (_setup != null);

        string IPWChannel.MainframeName => Recorder?.MainFrame?.Name;

        ICtrlChannelGroup IPWChannel.ChannelGroup => Recorder;

        string IPWChannel.RecorderType => Recorder?.RecorderPartNumber;

        /// <summary>
        /// Returns -1 when there is no wrapped channel.
        /// </summary>
        int IPWChannel.Index => (_channel == null) ? -1 : _channel.Index;

        string IPWChannel.CompanionChannelName => null;

        string IPWChannel.ChannelType => _channel.ChannelType;

        #region IPWEventBitChannel members

        void IPWEventBitChannel.SetSettings(bool enabled, string name, Color color)
        {
            // The current Invert value is passed through, so this call changes enabled state, name
            // and color but keeps the inversion as it is.
            SetChannel(_channel, enabled, name, color, ((IPWEventBitChannel)this).Invert);
        }
        bool IPWEventBitChannel.Invert
        {
            get
            {
                // Invert is the negation of the hardware flag: Inverted=false reads as
                // Invert=true. A missing channel reads as false.
                return (_channel != null) && (!_channel.Inverted);
            }
            set
            {
                if (_channel == null)
                {
                    return;
                }
                // For example, setting Invert=true writes Inverted=false; if Inverted is already
                // false, the method returns without raising a notification.
                bool val = !value;
                if (_channel.Inverted == val)
                {
                    return;
                }
                _channel.Inverted = val;
                NotifyPropertyChanged(nameof(IPWEventBitChannel.Invert));
            }
        }

        #endregion

        #region IPWFormulaInput

        /// <summary>
        /// Both expressions come from the channel only when it implements ISourceNamesProvider;
        /// otherwise they are null.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression => (_channel as ISourceNamesProvider)?.RealTimeFormulaSourceName;

        string IPWFormulaInput.PostProcessingExpression => (_channel as ISourceNamesProvider)?.DataSourceName;

        /// <summary>
        /// Plain stored value that is not forwarded to the hardware channel.
        /// </summary>
        PWSignalType IPWFormulaInput.SignalType { get; set;}

        #endregion
        #region IGHSItem members

        CtrlMainFrame IGHSItem.Mainframe => Recorder?.MainFrame;

        CtrlRecorder IGHSItem.Recorder => Recorder;

        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            // The list is built once and reused until a name change clears it; a channel without
            // IDataSourceProvider yields an empty list, so every lookup returns false.
            if (_strDataSources == null)
            {
                var dataSourceName = (_channel as RecordingInterface.IDataSourceProvider)?.DataSourceNames;
                _strDataSources = GetList(dataSourceName);
            }

            return _strDataSources.Contains(poolEntryPath);
        }

        #endregion

        private List<string> GetList(Array datasourceName)
        {
            List<string> sourceNames = new List<string>();
            if (datasourceName == null)
            {
                return sourceNames;
            }

            // Iterates from the array's lower bound rather than 0, so arrays that do not start at
            // index 0 are read fully.
            for (int i = datasourceName.GetLowerBound(0); i <= datasourceName.GetUpperBound(0); i++)
            {
                // Elements that are not strings are added as null entries.
                var parentSourceName = datasourceName.GetValue(i) as string;
                sourceNames.Add(parentSourceName);
            }
            return sourceNames;
        }

        private void OnSignalConditionerCommonSettingsChanged(object sender,
                                                             CtrlEventBitBESettingItem mask,
                                                             string name,
                                                             bool storageEnabled,
                                                             uint primaryColor,
                                                             uint secondaryColor,
                                                             int signalConditionerType,
                                                             string userNote1,
                                                             string userNote2,
                                                             string userNote3,
                                                             string userNote4,
                                                             bool samplingEnabled)
        {
            // Only the name bit of the mask matters here, because data-source names are the only
            // cached state that depends on the channel's settings.
            if ((mask & CtrlEventBitBESettingItem.beSettingName) == CtrlEventBitBESettingItem.beSettingName)
            {
                _strDataSources = null; // reset the datasource cache
                NotifyPropertyChanged(nameof(IPWEventBitChannel.Name));
            }
        }

        /// <summary>
        /// Null when the channel or its event channel is missing; Mainframe, MainframeName and
        /// RecorderType propagate that null.
        /// </summary>
        private CtrlRecorder Recorder => _channel?.EventChannel?.Recorder;

        private static void SetChannel(CtrlEventBit channel, bool enabled, string name, Color color, bool invert)
        {
            if (channel == null)
            {
                return;
            }
           
            // Skipping unchanged settings avoids disabling and resetting a channel that already
            // matches.
            if (!AreSettingsDifferent(channel, enabled, name, color, invert))
            {
                return;
            }

            // The channel is disabled and reset before the new values are written; the requested
            // enabled state is then applied through the storageEnabled argument below.
            channel.Enabled = false;
            channel.SetDefaultSettings();
            channel.EventBitTriggerMode = CtrlEventBitTriggerMode.beEventBitTriggerModeNone;
            // Storage enable is always written, while name and primary color are included only
            // when supplied, so an empty name or Color.Empty leaves those settings as the reset
            // produced them.
            CtrlEventBitBESettingItem mask = CtrlEventBitBESettingItem.beSettingEnableStorage;
            if (!string.IsNullOrEmpty(name))
            {
                mask |= CtrlEventBitBESettingItem.beSettingName;
            }
            uint primaryColor = 0;
            if (!color.IsEmpty)
            {
                mask |= CtrlEventBitBESettingItem.beSettingPrimaryColor;
                // Alpha is forced to 255 before converting to an OLE color, so the alpha of the
                // input color does not affect the stored value.
                primaryColor = (uint)ColorTranslator.ToOle(Color.FromArgb(255, color));
            }

            channel.SetSignalConditionerCommonSettings(mask,
                                                        name,
                                                        enabled,
                                                        primaryColor,
                                                        0,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty);

            // Written last, after the defaults are applied, and negated to match the Invert
            // mapping.
            channel.Inverted = !invert;
        }

        private static bool AreSettingsDifferent(CtrlEventBit channel, bool enabled, string name, Color color, bool invert)
        {
            if (channel == null)
            {
                return true;
            }
            if (channel.Enabled != enabled) { return true; }
            // Any trigger mode other than none counts as a difference, because SetChannel always
            // writes none.
            if (channel.EventBitTriggerMode != CtrlEventBitTriggerMode.beEventBitTriggerModeNone) { return true; }
            if (channel.Name != name) { return true; }
            // An empty color is not compared, just as SetChannel does not write it.
            if (!color.IsEmpty)
            {
                uint col = (uint) ColorTranslator.ToOle(Color.FromArgb(255, color));
                if(channel.PrimaryColor != col) { return true;}
            }
            // Because of the negated storage, a matching request has Inverted equal to !invert;
            // equality here therefore means a mismatch.
            if (channel.Inverted == invert) { return true; }
            return false;
        }
    }
}
