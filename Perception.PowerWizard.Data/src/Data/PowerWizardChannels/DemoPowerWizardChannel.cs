/*
 * Base class for the demo channels: it fills every IPWChannel member with fixed or stored values,
 * so higher layers can be exercised without hardware. Each new channel is named ChA plus the next
 * value of a static counter, and a static count of live channels lets that counter start over.
 * Settable members store the value and raise a change notification through the PropertyChanged
 * base, and derived classes add speed, torque, voltage and current members on top. Two channels
 * may be combined only when they share one owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// Provider channel
    /// </summary>
    /// <remarks>
    /// Use DemoPowerWizardChannelOwner.Setup for creating new channels
    /// </remarks>
    [ExcludeFromCodeCoverage]
    public class DemoPowerWizardChannel : PropertyChanged, IPWChannel
    {
        #region construction and destruction
        internal DemoPowerWizardChannel(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
        {
            // The counter is incremented before use, so the first channel after a reset is named
            // ChA1; SetName also copies the name into the user name.
            SetName($"ChA{++ChannelCounter}");
            LiveChannels++;
            SetDescription("");
            Owner = owner;
            _provider = provider;
        }
        #endregion

        #region IPWChannel Members

        string IPWChannel.Name
        {
            get { return _name; }
        }

        string IPWChannel.UserName
        {
            get { return _userName; }
        }

        string IPWChannel.Description
        {
            get { return _description; }
        }

        IPWChannelID IPWChannel.Identification
        {
            // A new ID object on every read; it holds the name at that moment, and DemoChannelID
            // equality and hashing use that name, so two reads match while the name is unchanged.
            get { return new DemoChannelID(this); }
        }

        void IPWChannel.SetDefaultSettings()
        {
            _userName = _name;
        }

        private IPWConfigSetup _configSetup;
        IPWConfigSetup IPWChannel.Setup
        {
            get { return _configSetup; }
            set
            {
                // Notifies only when the reference really changes; InUse is raised too because it
                // is derived from this field.
                if (!ReferenceEquals(_configSetup, value))
                {
                    _configSetup = value;
                    NotifyPropertyChanged(nameof(IPWChannel.Setup));
                    NotifyPropertyChanged(nameof(IPWChannel.InUse));
                }
            }
        }

        /// <summary>
        /// Every capability request is accepted, whatever the required value.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
        {
            return true;
        }
        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
        {
            return true;
        }
        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            return true;
        }

        bool IPWChannel.CanCombineWith(IPWChannel other)
        {
            if (ReferenceEquals(this, other))
                return false;
            var demoPowerWizardChannel = other as DemoPowerWizardChannel;
            if (ReferenceEquals(demoPowerWizardChannel, null))
                return false;

            // True only for a different demo channel with the same owner reference; two channels
            // whose owners are both null, as after disposal, also pass this test.
            return ReferenceEquals(Owner, (demoPowerWizardChannel).Owner);
        }

        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
        {
            // Uses exactly the same rule as CanCombineWith.
            return ((IPWChannel)this).CanCombineWith(other);
        }

        IPWHardwareProvider IPWChannel.Provider
        {
            get { return _provider; }
        }

        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWChannel.Sensor => _sensorName;

        string IPWChannel.Units { get { return "?"; } }

        /// <summary>
        /// Unlike Setup, these setters notify on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        PWFilterTypes IPWChannel.FilterType { get { return _filtertype; } set { _filtertype = value; NotifyPropertyChanged(nameof(IPWChannel.FilterType)); } }
        double IPWChannel.FilterFrequency { get { return _filterFreq; } set { _filterFreq = value; NotifyPropertyChanged(nameof(IPWChannel.FilterFrequency)); } }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes
        {
            // A new list on each read, so callers cannot alter the types offered to the next
            // caller.
            get { return new List<PWFilterTypes>() { PWFilterTypes.Butterworth, PWFilterTypes.CriticallyDamped }; }
        }

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies { get { return _filterFrequencies; } }

        /// <summary>
        /// Keeps the caller's list by reference, so later changes the caller makes to it show
        /// through AvailableFilterFrequencies.
        /// </summary>
        internal void SetAvailableFilterFrequencies(List<double> frequencies)
        {
            _filterFrequencies = frequencies;
        }

        bool IPWChannel.InUse { get { return _configSetup != null; } }

        string IPWChannel.MainframeName
        {
            get { return _mainframeName; }
        }

        ICtrlChannelGroup IPWChannel.ChannelGroup
        {
            get { return null; }
        }

        string IPWChannel.RecorderType
        {
            get { return null; }
        }

        int IPWChannel.Index
        {
            get { return -1; }
        }

        string IPWChannel.CompanionChannelName
        {
            get { return null; }
        }

        string IPWChannel.ChannelType
        {
            get { return null; }
        }

        #endregion


        /// <summary>
        /// Default offer; the initial filter frequency of 1.0 is its first entry.
        /// </summary>
        private List<double> _filterFrequencies = new List<double>() { 1.0, 2, 5, 10, 20, 50 };
        internal DemoPowerWizardChannelOwner Owner { get; set; }

        private string _name = string.Empty;
        private string _userName = string.Empty;
        private string _description = string.Empty;
        private string _mainframeName = string.Empty;
        private string _sensorName = string.Empty;
        PWFilterTypes _filtertype = PWFilterTypes.Butterworth;
        double _filterFreq = 1.0;

        /// <summary>
        /// Shared by all channels and never thread-synchronized; concurrent creation or disposal
        /// can skip or repeat names. It starts again from 0 only when no channel is left alive.
        /// </summary>
        private static int ChannelCounter = 0;

        /// <summary>
        /// Incremented in the constructor and decremented in DisposeInternal; when it falls to zero
        /// the name counter resets.
        /// </summary>
        private static int LiveChannels = 0;

        internal void SetName(string value)
        {
            _name = value;
            NotifyPropertyChanged(nameof(IPWChannel.Name));
            _userName = value;
            NotifyPropertyChanged(nameof(IPWChannel.UserName));
        }
        private void SetDescription(string value)
        {
            _description = value;
            NotifyPropertyChanged(nameof(IPWChannel.Description));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Clearing the setup makes InUse false, though no notification is raised here.
                _configSetup = null;
                Owner = null;
                // The names start again at "ChA1" once every channel is disposed, never while a
                // channel still holds one.
                if (--LiveChannels == 0)
                    ChannelCounter = 0;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Fixed span limits of 100 and -100 for every demo channel.
        /// </summary>
        double IPWChannel.HighestSpan => 100;

        double IPWChannel.LowestSpan => -100;

        private IPWHardwareProvider _provider;
    }
}
