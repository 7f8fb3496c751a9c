/*
 * Base for the hardware settings of a measurement method, built on a ConfigSetupInfo that holds
 * the chosen channels. When the info's channel list changes, the derived class hooks the channels
 * and rewrites their settings, then notifications are raised and Valid is recomputed. It also
 * follows the method's optional analysis collection and reports its changes as a change of
 * OptionalFormulas. Only the info is serialized: a read-back setup takes its provider from the
 * info and gets its method and validity from a later SetMeasurementMethod call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// The hardware settings of one measurement method, made from the channels of a
    /// <see cref="ConfigSetups.ConfigSetupInfo"/>. The derived classes keep the spans and filters
    /// of the electrical or mechanical channels in step.
    /// </summary>
    [Serializable]
    internal abstract class ConfigSetup : PropertyChanged, IPWConfigSetup, IPWConfigViaKeyValuePairs, ISerializable
    {
        /// <summary>
        /// Indent of the lines of the setup description.
        /// </summary>
        internal const string INDENT = "    ";

        const string serConfigSetupInfo = "ConfigSetup.ConfigSetupInfo";

        ConfigSetupInfo _configSetupInfo;
        IPWHardwareProvider _hardwareProvider;
        IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// Cached result of GetValid, so Valid notifies only on a real change; it stays false for a
        /// read-back setup until UpdateValid runs.
        /// </summary>
        bool _valid;

        /// <summary>
        /// The optional analysis chosen on the measurement method.
        /// </summary>
        protected RangeObservableCollection<PWOptionalFormulas> _optionalFormulas;

        protected ConfigSetup(ConfigSetupInfo configSetupInfo, IPWHardwareProvider hardwareProvider, IPWMeasurementMethod measurementMethod)
        {
            _configSetupInfo = configSetupInfo;
            _hardwareProvider = hardwareProvider;
            // The info is hooked before the first validity check, and SetMeasurementMethod runs
            // last; as it is virtual, an override runs here before the derived constructor body
            // has set its own fields.
            HookConfigSetupInfo(_configSetupInfo);
            _valid = GetValid();
            SetMeasurementMethod(measurementMethod);
        }

        protected ConfigSetup(SerializationInfo info, StreamingContext context)
        {
            // Provider, method and validity are not restored here; HardwareProvider falls back to
            // the info, and the method and Valid are set only by a later SetMeasurementMethod
            // call.
            _configSetupInfo = SerializationHelper.GetValue<ConfigSetupInfo>(info, serConfigSetupInfo, null);
            HookConfigSetupInfo(_configSetupInfo);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Routes to the virtual overload so derived classes can add their own values; an
            // override that skips the base call loses the info.
            GetObjectData(info, context);
        }

        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serConfigSetupInfo, _configSetupInfo, typeof(ConfigSetupInfo));
        }

        /// <summary>
        /// Lets go of the channels before another setup takes them: no more events from them,
        /// and they are free again.
        /// </summary>
        public void Cleanup()
        {
            // Channel events are dropped first; then only channels whose Setup is this one are
            // released, so a channel already claimed by another setup keeps its owner.
            UnhookChannels();
            if (_configSetupInfo != null)
            {
                foreach (IPWChannel channel in _configSetupInfo.Channels)
                {
                    if (channel.Setup == this)
                    {
                        channel.Setup = null;
                    }
                }
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Both subscriptions are removed before Cleanup, so later changes to the info or
                // the formulas no longer reach this disposed setup.
                UnhookOptionalFormulas();
                UnhookConfigSetupInfo(_configSetupInfo);
                Cleanup();
                _measurementMethod = null;
            }
            base.DisposeInternal(disposing);
        }

        #region Properties

        /// <summary>
        /// The channels this setup is made of.
        /// </summary>
        public ConfigSetupInfo ConfigSetupInfo { get { return _configSetupInfo; } }

        IPWConfigSetupInfo IPWConfigSetup.ConfigSetupInfo { get { return _configSetupInfo; } }

        /// <summary>
        /// A read-back setup has no provider field, so the info's provider, or that of its first
        /// channel, is used.
        /// </summary>
        public IPWHardwareProvider HardwareProvider { get { return _hardwareProvider ?? _configSetupInfo?.Provider; } }

        public IPWMeasurementMethod MeasurementMethod { get { return _measurementMethod; } }

        /// <summary>
        /// Every channel the requirements ask for is chosen.
        /// </summary>
        public bool Valid { get { return _valid; } }

        public IReadOnlyList<PWOptionalFormulas> OptionalFormulas { get { return _optionalFormulas; } }

        #endregion

        #region Channels

        public IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool useHardwareChannels = false)
        {
            // A setup without info yields an empty list, not null. With useHardwareChannels empty
            // slots come back as null, e.g. three current slots with phase 2 empty give c1, null,
            // c3, against c1, c3 otherwise.
            return _configSetupInfo?.GetChannels(channelType, useHardwareChannels) ?? new List<IPWChannel>();
        }

        public IReadOnlyList<IPWFormulaInput> GetChannelFormulaInputs(PWChannelType channelType)
        {
            return _configSetupInfo?.GetChannelFormulaInputs(channelType) ?? new List<IPWFormulaInput>();
        }

        /// <summary>
        /// The real-time or the post-processing formula database of the hardware provider.
        /// </summary>
        public IPWFormulaDatabase GetDatabase(bool rtfdb)
        {
            IPWHardwareProvider provider = HardwareProvider;
            if (provider == null)
            {
                return null;
            }
            return rtfdb ? provider.RealTimeFormulaDatabase : provider.PostProcessingFormulaDatabase;
        }

        protected abstract void HookChannels();

        protected abstract void UnhookChannels();

        /// <summary>
        /// Writes the requested settings to the channels again, e.g. after the channels changed.
        /// </summary>
        protected abstract void ReApplyHardwareChannels();

        void HookConfigSetupInfo(ConfigSetupInfo configSetupInfo)
        {
            if (configSetupInfo is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnConfigSetupInfoPropertyChanged;
            }
        }

        void UnhookConfigSetupInfo(ConfigSetupInfo configSetupInfo)
        {
            if (configSetupInfo is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= OnConfigSetupInfoPropertyChanged;
            }
        }

        void OnConfigSetupInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the channel list matters; other property changes of the info are
            // ignored.
            if (e.PropertyName != nameof(ConfigSetups.ConfigSetupInfo.Channels))
            {
                return;
            }
            // The new channels are hooked before settings are written to them, and Valid is
            // recomputed last so its listeners see the updated list.
            HookChannels();
            ReApplyHardwareChannels();
            NotifyPropertyChanged(nameof(ConfigSetupInfo));
            UpdateValid();
        }

        bool GetValid()
        {
            return _configSetupInfo != null && _configSetupInfo.IsValid();
        }

        void UpdateValid()
        {
            // Notifies only on a flip, e.g. false to true once the last empty slot of the info is
            // filled.
            bool valid = GetValid();
            if (valid != _valid)
            {
                _valid = valid;
                NotifyPropertyChanged(nameof(Valid));
            }
        }

        #endregion

        #region Measurement method

        /// <summary>
        /// Points this setup at its measurement method and follows that method's optional analysis.
        /// </summary>
        internal virtual void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            // The old collection is unhooked first, so after a switch only the new method's
            // optional analysis raises OptionalFormulas.
            UnhookOptionalFormulas();
            _measurementMethod = measurementMethod;
            _optionalFormulas = measurementMethod?.OptionalFormulas;
            if (_optionalFormulas != null)
            {
                _optionalFormulas.CollectionChanged += OptionalFormulasCollectionChanged;
            }
            if (_configSetupInfo != null)
            {
                // Resolves channel identifiers read from a stream into live channels, which can
                // fill slots before Valid is recomputed below.
                _configSetupInfo.AttachChannels();
            }
            UpdateValid();
        }

        void UnhookOptionalFormulas()
        {
            if (_optionalFormulas != null)
            {
                _optionalFormulas.CollectionChanged -= OptionalFormulasCollectionChanged;
            }
        }

        protected virtual void OptionalFormulasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(OptionalFormulas));
        }

        #endregion

        #region IPWConfigViaKeyValuePairs

        public virtual void GetConfig(ref Dictionary<string, string> config)
        {
            // The base only makes sure a dictionary exists, so an override can call it first and
            // then add its entries.
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }
        }

        public virtual void SetConfig(ref Dictionary<string, string> config)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The lowest and highest values the channels' sensors measure, for the sensors whose
        /// units are one of <paramref name="units"/>.
        /// </summary>
        protected void GetRangesForSpan(IReadOnlyList<IPWChannel> channels, List<string> units, out List<double> maximums, out List<double> minimums)
        {
            // Each counted channel adds to both lists at once, so index i of maximums and minimums
            // belongs to the same channel.
            maximums = new List<double>();
            minimums = new List<double>();
            foreach (IPWChannel channel in channels)
            {
                if (channel == null || units == null || !units.Contains(channel.Units))
                {
                    continue;
                }
                double highest = channel.HighestSpan;
                double lowest = channel.LowestSpan;
                // A NaN on either end adds nothing: units V, A, V with spans 10/-10, 5/-5 and
                // NaN/0 and a unit list of V give maximums [10] and minimums [-10].
                if (!double.IsNaN(highest) && !double.IsNaN(lowest))
                {
                    maximums.Add(highest);
                    minimums.Add(lowest);
                }
            }
        }

        /// <summary>
        /// "value units", or null for NaN.
        /// </summary>
        internal static string Format(double value, string units)
        {
            if (double.IsNaN(value))
            {
                return null;
            }
            // G6 keeps six significant digits in the current culture, e.g. 1234.5678 with V gives
            // 1234.57 V; without units the number stands alone.
            return string.IsNullOrEmpty(units)
                ? value.ToString("G6", CultureInfo.CurrentCulture)
                : value.ToString("G6", CultureInfo.CurrentCulture) + " " + units;
        }

        /// <summary>
        /// The span, or the auto-range text while auto-range is on.
        /// </summary>
        internal static string Format(double value, bool autoRange, string units)
        {
            // Auto-range wins over any value; a NaN value without auto-range gives the
            // not-available abbreviation.
            if (autoRange)
            {
                return Resources.IDS_AUTORANGE;
            }
            return Format(value, units) ?? Resources.IDS_NOT_AVAILABLE_ABBREVIATION;
        }

        internal static string FormatSpan(double value, bool autoRange, string units)
        {
            return Format(value, autoRange, units);
        }

        /// <summary>
        /// Adds one line per channel: its user name and its sensor.
        /// </summary>
        internal static string AddSensors(string text, string separator, IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return text;
            }
            foreach (IPWChannel channel in channels)
            {
                if (channel == null)
                {
                    continue;
                }
                // A channel without a sensor shows the none text; e.g. text Sensors, a space as
                // separator and channel U1 without sensor give Sensors, a line break, four spaces,
                // U1:, a space and the none text.
                string sensor = string.IsNullOrEmpty(channel.Sensor) ? Resources.IDS_NONE : channel.Sensor;
                text += Environment.NewLine;
                text += INDENT + channel.UserName + ":" + separator + sensor;
            }
            return text;
        }

        /// <summary>
        /// The channels of the setup, one line per channel.
        /// </summary>
        public override string ToString()
        {
            string results = Resources.IDS_CHANNEL_SELECTION + ":";
            IReadOnlyList<IPWChannel> channels = _configSetupInfo?.Channels ?? new List<IPWChannel>();
            // With no channels the none text follows the heading on the same line after a tab.
            if (channels.Count == 0)
            {
                results += "\t" + Resources.IDS_NONE;
            }
            foreach (IPWChannel channel in channels)
            {
                // The info's channel list holds only assigned channels, so no null check is needed
                // here.
                results += Environment.NewLine + INDENT + channel.UserName;
            }
            return results;
        }

        #endregion
    }
}
