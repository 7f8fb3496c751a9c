/*
 * Declares what a measurement method may ask of a hardware channel. This covers its names and
 * identity, the provider, mainframe and group it belongs to, its sensor and units, the filter
 * types and frequencies it offers, and its span limits. It also says whether it can be combined
 * with another channel. Property changes are raised through INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A hardware channel a measurement method can use: its identity, span, filter and sensor, and
    /// what it can do.
    /// </summary>
    public interface IPWChannel : System.ComponentModel.INotifyPropertyChanged
    {
        string Name { get; }
        string UserName { get; }
        string Description { get; }
        IPWChannelID Identification { get; }
        IPWHardwareProvider Provider { get; }
        IPWConfigSetup Setup { get; set; }
        string Sensor { get; }
        string Units { get; }
        IReadOnlyList<PWFilterTypes> AvailableFilterTypes { get; }
        IReadOnlyList<double> AvailableFilterFrequencies { get; }
        PWFilterTypes FilterType { get; set; }
        double FilterFrequency { get; set; }
        bool InUse { get; }
        string MainframeName { get; }
        ICtrlChannelGroup ChannelGroup { get; }
        string RecorderType { get; }
        int Index { get; }
        string CompanionChannelName { get; }
        string ChannelType { get; }
        double HighestSpan { get; }
        double LowestSpan { get; }

        void SetDefaultSettings();
        /// <summary>
        /// Three overloads, one per capability value type (bool, double, int), each paired with the
        /// value the capability must have.
        /// </summary>
        bool SupportsCapability(PWCapsBool capability, bool requiredValue);
        bool SupportsCapability(PWCapsDouble capability, double requiredValue);
        bool SupportsCapability(PWCapsInt capability, int requiredValue);
        bool CanCombineWith(IPWChannel other);
        bool IsLogicalCombinationWith(IPWChannel other);
        /// <summary>
        /// Each tuple holds two strings per sensor, filtered by channel type and sensor
        /// requirement.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement);
    }
}
