/*
 * Wraps a hardware timer/counter channel as a digital torque input and exposes it through explicit
 * interface members for channel listing, formula input, shunt calibration and zeroing. The
 * constructor subscribes to the channel's change events. The handlers refresh the cached spans,
 * measuring times and data source names, and raise property notifications. Assigning a setup
 * enables the channel, registers it with the shared capability restrictor and derives a measuring
 * time from the fast sample rate; clearing the setup reverses this, and disposal also clears it.
 * Selecting a sensor resolves a short or unique sensor name, then attaches a per-channel copy of
 * that sensor whose name carries an "_eDrive" suffix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PerceptionCommon;
using Perception.Common;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.TechnicalUnits;
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.StandardFunctions;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.ILO.Interops;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.GHS.Layers.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
	internal class GHSDigitalTorqueChannel : PropertyChanged, IPWChannel, IPWFormulaInput, IPWDigitalTorqueChannel, IGHSItem, IPWDigitalShuntChannel, IPWZeroChannel
	{
		/// <summary>
		/// Span bounds read from the span capability by GetAvailableSpans. SetSpan passes one
		/// thousandth of each as the third argument of its bound comparisons.
		/// </summary>
		private double _highestSpan = double.NaN;
		private double _lowestSpan = double.NaN;

		private CtrlTimerCounterChannel _channel;
		/// <summary>
		/// Measuring times offered to callers, rebuilt by GetAvailableMeasuringTimes and limited to
		/// values of at most 0.0002.
		/// </summary>
		private IReadOnlyList<double> _availableMeasuringTimes = new List<double>();

		private IPWEventBitChannel _clockEventBit;
		private IPWConfigSetup _setup;
		private IPWHardwareProvider _provider;

		/// <summary>
		/// Unique name of the selected sensor, or empty for none. ClearSensor, NominalTorque and
		/// UndoZero look the sensor up by this name.
		/// </summary>
		private string _sensorName = string.Empty;
		private List<double> _availableSpans;

		private TimerCounterChannelCapabilityRestrictor _capaRestrictor;
		private GHSIdentification _identifier;
		/// <summary>
		/// Lazy cache for ContainsDatasource. Null means it must be rebuilt, and a channel name
		/// change sets it back to null.
		/// </summary>
		private List<string> _strDataSources;

		/// <summary>
		/// Hooks the channel events, then fills the span and measuring-time caches, which both read
		/// from _channel. The initialize flag only resets torque inversion.
		/// </summary>
		internal GHSDigitalTorqueChannel(CtrlTimerCounterChannel channel, IPWEventBitChannel clockEventBit,
			IPWHardwareProvider provider, TimerCounterChannelCapabilityRestrictor capabilityRestrictor, bool initialize)
		{
			_capaRestrictor = capabilityRestrictor;
			_provider = provider;

			_channel = channel;
			_clockEventBit = clockEventBit;

			Hook(_channel);

			_identifier = new GHSIdentification(_channel);

			GetAvailableSpans();
			GetAvailableMeasuringTimes();

			if (initialize)
			{
				InitializeChannel();
			}
		}

		/// <summary>
		/// Goes through the interface setter, which writes to the hardware and raises InvertTorque
		/// only when the value differs.
		/// </summary>
		private void InitializeChannel()
		{
			((IPWDigitalTorqueChannel) this).InvertTorque = false;
		}

		/// <summary>
		/// Returns the period of the fast sample rate, but never less than one microsecond. At
		/// 100000 the result is 1e-5 s; at 2000000 the period of 5e-7 s is raised to 1e-6 s.
		/// </summary>
		private double GetMeasuringTime()
		{
			var fastSampleRate = _provider.AcquisitionSampleRateFast;
			double result;

			if (1.0/fastSampleRate > 1.0E-6)
			{
				result = 1.0/fastSampleRate;
			}
			else
			{
				result = 1.0E-6;
			}

			return result;
		}

		/// <summary>
		/// Unhook removes exactly these five handlers, so any event added here must also be removed
		/// there, or the channel keeps calling into a disposed wrapper.
		/// </summary>
		private void Hook(CtrlTimerCounterChannel channel)
		{
			channel.CommonSettingsChanged += OnCommonSettingsChanged;
			channel.CapabilitiesChanged += OnCapabilitiesChanged;
			channel.SensorSettingsChanged += OnSensorSettingsChanged;
			channel.InputRangeSettingsChanged += OnInputRangeSettingsChanged;
			channel.TimerCounterSettingsChanged += OnTimerCounterSettingsChanged;
		}

		private void Unhook(CtrlTimerCounterChannel channel)
		{
			channel.CommonSettingsChanged -= OnCommonSettingsChanged;
			channel.CapabilitiesChanged -= OnCapabilitiesChanged;
			channel.SensorSettingsChanged -= OnSensorSettingsChanged;
			channel.InputRangeSettingsChanged -= OnInputRangeSettingsChanged;
			channel.TimerCounterSettingsChanged -= OnTimerCounterSettingsChanged;
		}

		/// <summary>
		/// The sensor reference is released before anything else. UpdateSetup runs with disposing
		/// true, so it unregisters the channel from the restrictor without enabling, disabling or
		/// resetting the hardware.
		/// </summary>
		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				ClearSensor();

				_identifier?.Dispose();

				Unhook(_channel);

				_clockEventBit?.Dispose();

				UpdateSetup(null, true);
			}

			base.DisposeInternal(disposing);
		}

		string IPWChannel.Name
		{
			get { return _channel.PhysicalName; }
		}

		string IPWChannel.UserName
		{
			get { return _channel.Name; }
		}

		string IPWChannel.Description
		{
			get { return "Say more what"; }
		}

		IPWChannelID IPWChannel.Identification
		{
			get { return _identifier; }
		}

		/// <summary>
		/// Restores hardware defaults on the counter and its clock event bit. It then clears any
		/// selected sensor through the Sensor setter, which also drops the sensor manager
		/// reference.
		/// </summary>
		void IPWChannel.SetDefaultSettings()
		{
			_channel.SetDefaultSettings();
			((IPWChannel) _clockEventBit)?.SetDefaultSettings();

			((IPWDigitalTorqueChannel) this).Sensor = String.Empty;
		}

		IPWConfigSetup IPWChannel.Setup
		{
			set { UpdateSetup(value, false); }
			get { return _setup; }
		}

		/// <summary>
		/// Acts only when the setup changes. A non-null setup enables the channel, switches the
		/// shunt off and registers the channel with the restrictor. A null setup unregisters it
		/// and, outside disposal, disables the channel and clears inversion.
		/// </summary>
		private void UpdateSetup(IPWConfigSetup value, bool disposing)
		{
			if (_setup != value)
			{
				if (value != null)
				{
					if (!disposing)
					{
						_channel.Enabled = true;

						((IPWDigitalShuntChannel) this).Shunt(false);
					}

					_capaRestrictor.RegisterChannel(_channel);

					// While an update pass is running, the stored measuring time is left as it is
					// instead of being derived from the sample rate.
					if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.NotUpdating)
					{
						((IPWDigitalTorqueChannel) this).MeasuringTime = GetMeasuringTime();
					}
				}
				else
				{
					_capaRestrictor.UnregisterChannel(_channel);

					if (!disposing)
					{
						_channel.Enabled = false;

						InitializeChannel();
					}
				}
				if (_clockEventBit != null)
				{
					((IPWChannel) _clockEventBit).Setup = value;
				}
				_setup = value;

				// InUse is derived from _setup, so it is raised together with Setup once the field
				// is assigned.
				NotifyPropertyChanged("Setup");
				NotifyPropertyChanged("InUse");

				SetSetupRestrictions(_setup?.ConfigSetupInfo?.Requirements);
			}
		}

		private void SetSetupRestrictions(IPWConfigurationSetupRequirements requirements)
		{
		}

		/// <summary>
		/// Only a name change is handled here. It clears the data source cache so that
		/// ContainsDatasource rebuilds it on the next call.
		/// </summary>
		private void OnCommonSettingsChanged(object sender, CtrlTC_CommonSettings mask, bool storageEnabled, string name,
			uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4, bool channelEnabled)
		{
			var nameChanged = (mask & CtrlTC_CommonSettings.Name) != 0;

			if (nameChanged)
			{
				_strDataSources = null;

				NotifyPropertyChanged("Name");
			}
		}

		internal bool ContainsChannel(CtrlTimerCounterChannel item)
		{
			return _channel == item;
		}

		/// <summary>
		/// Handles only sensor name changes to a name ending in the per-channel copy suffix. The
		/// sensor registered under that unique name is removed inside a bulk change, and then
		/// Sensor is raised. Empty names and other names return without notifying.
		/// </summary>
		private void OnSensorSettingsChanged(object sender, CtrlChannelSensorSettingItem Mask, string Name, CtrlChannelSensorType SensorType,
			CtrlChannelSensorDataSource SensorDataSource, bool AutoDetectTEDS, bool EnableTEDS, CtrlChannelLinearizationType LinearizationType,
			double[] LinearizationData, CtrlSensorStatus sensorStatus)
		{
			var sensorNameChanged = (Mask & CtrlChannelSensorSettingItem.Name) == CtrlChannelSensorSettingItem.Name;

			if (sensorNameChanged)
			{
				if (string.IsNullOrEmpty(Name))
				{
					return;
				}
				if (!Name.EndsWith("_eDrive"))
				{
					return;
				}

				var sensorManager = SensorManager.Instance;

				if (sensorManager != null)
				{
					try
					{
						SensorManager.Instance.BeginBulkChanges();

						var sensor = sensorManager.GetSensorByUniqueName(Name) as Sensor;

						if (sensor != null)
						{
							sensorManager.RemoveSensor(sensor);
						}
					}
					catch
					{
					}
					finally
					{
						// Runs in finally so that every BeginBulkChanges is paired, even when the
						// lookup or the removal throws.
						SensorManager.Instance.EndBulkChanges();
					}
				}

				NotifyPropertyChanged("Sensor");
			}
		}

		/// <summary>
		/// A write or an upper-value change can alter the span. Span is raised and the list is
		/// rebuilt so that it includes the new current value.
		/// </summary>
		private void OnInputRangeSettingsChanged(object sender, CtrlTC_InputRangeSettings Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset)
		{
			var write = (Mask&CtrlTC_InputRangeSettings.Write) == CtrlTC_InputRangeSettings.Write;
			var upperValue = (Mask & CtrlTC_InputRangeSettings.UpperValue) == CtrlTC_InputRangeSettings.UpperValue;

			if (write || upperValue)
			{
				NotifyPropertyChanged("Span");

				GetAvailableSpans();
			}
		}

		/// <summary>
		/// Each flag in the mask is tested on its own, so one event can raise several
		/// notifications.
		/// </summary>
		private void OnTimerCounterSettingsChanged(object sender, CtrlTC_TimerCounterSettings Mask, CtrlTimerCounterMode Mode, CtrlResetMode ResetMode,
			double PulsesPerRotation, double MeasuringTime, int FrequencyPrescaling, double AngleAtReferencePoint, CtrlTimerCounterDeBouncerFilterTime debounce_time, bool SignalInvert)
		{
			var measuringTimeChanged = Mask.HasFlag(CtrlTC_TimerCounterSettings.MeasuringTime);
			if (measuringTimeChanged)
			{
				NotifyPropertyChanged("MeasuringTime");

				GetAvailableMeasuringTimes();
			}

			// The debounce filter time backs MinimumPulseWidth, so a change to it is reported
			// under that name.
			var prescalerFactorChanged = Mask.HasFlag(CtrlTC_TimerCounterSettings.DeBouncerFilterTime);
			if (prescalerFactorChanged)
			{
				NotifyPropertyChanged("MinimumPulseWidth");
			}

			var signalInvertChanged = Mask.HasFlag(CtrlTC_TimerCounterSettings.SignalInvert);
			if (signalInvertChanged)
			{
				NotifyPropertyChanged("InvertTorque");
			}
		}

		/// <summary>
		/// Removes this channel from the current sensor's settings targets. It does not change
		/// _sensorName; callers assign that afterwards.
		/// </summary>
		private void ClearSensor()
		{
			var sensorManager = SensorManager.Instance;

			if (sensorManager != null)
			{
				if (!string.IsNullOrEmpty(_sensorName))
				{
					var sensor = sensorManager.GetSensorByUniqueName(_sensorName) as Sensor;

					sensor?.RemoveSettingsTargetReference(_channel);
				}
			}
		}

		private void OnCapabilitiesChanged(object sender, CtrlTCCapabilities Item, Capabilities args)
		{
			if (Item == CtrlTCCapabilities.SpanCapabilities)
			{
				GetAvailableSpans();
			}
			else if (Item == CtrlTCCapabilities.MeasuringTimeCapabilities)
			{
				GetAvailableMeasuringTimes();
			}
			else if(Item == CtrlTCCapabilities.ApplyNormalParametersCapabilities)
			{
				NotifyPropertyChanged("InvertTorquePossible");
			}

		}

		/// <summary>
		/// Rebuilds the span list and bounds from the capabilities. For edit and enumerated entry
		/// types, a missing current span is added and the list re-sorted, so [10, 20, 50] with a
		/// current span of 30 becomes [10, 20, 30, 50].
		/// </summary>
		private void GetAvailableSpans()
		{
			_channel.GetCapabilities(CtrlTCCapabilities.SpanCapabilities, out var spanCapabilities);

			_availableSpans = GHSChannelHelper.GetAvailableValuesFromCapabilities(spanCapabilities);

			if (spanCapabilities.EntryType == CtrlEntryType.EditControl || spanCapabilities.EntryType == CtrlEntryType.EnumeratedList ||
				spanCapabilities.EntryType == CtrlEntryType.EnumeratedGroupBox)
			{
				var currentSpan = _channel.Span;
				if (!_availableSpans.Contains(currentSpan))
				{
					_availableSpans.Add(currentSpan);

					_availableSpans.Sort();
				}
			}

			_highestSpan = (double) spanCapabilities.UpperBound;
			_lowestSpan = (double) spanCapabilities.LowerBound;

			NotifyPropertyChanged("AvailableSpans");
			NotifyPropertyChanged("HighestSpan");
			NotifyPropertyChanged("LowestSpan");
		}

		internal CtrlRecorder Recorder
		{
			get { return _channel?.Recorder; }
		}

		bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
		{
			return false;
		}

		bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
		{
			return false;
		}

		/// <summary>
		/// Reports digital signal synchronization only for a digital counter board recorder. Every
		/// other capability is unsupported, as in the int and double overloads.
		/// </summary>
		bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
		{
			switch (capability)
			{
				case PWCapsBool.SupportsDigitalSignalSynchronization:
					return Recorder?.RecorderPartNumberEnum == CtrlInputModuleType.DigitalCounterBoard;
				default:
					return false;
			}
		}

		/// <summary>
		/// Unlike GetRecorder, this matches only speed and power channels, so another torque
		/// channel is never a logical combination partner.
		/// </summary>
		private CtrlRecorder GetLogicalCombinationRecorder(IPWChannel other)
		{
			if (!(other is GHSDigitalSpeedChannel otherChannel))
			{
				return !(other is GHSPowerChannel powerChannel) ? (CtrlRecorder) null : powerChannel.Recorder;
			}

			return otherChannel.Recorder;
		}

		/// <summary>
		/// Returns the recorder of a speed, torque or power channel. Any other type, or a null
		/// argument, gives null.
		/// </summary>
		private CtrlRecorder GetRecorder(IPWChannel other)
		{
			if (!(other is GHSDigitalSpeedChannel otherChannel))
			{
				if (!(other is GHSDigitalTorqueChannel torqueChannel))
				{
					return !(other is GHSPowerChannel powerChannel) ? (CtrlRecorder) null : powerChannel.Recorder;
				}

				return torqueChannel.Recorder;
			}

			return otherChannel.Recorder;
		}

		bool IPWChannel.CanCombineWith(IPWChannel other)
		{
			var otherRecorder = GetRecorder(other);

			if (otherRecorder == null)
			{
				return false;
			}

			// Channels can combine when their recorders sit in the same mainframe.
			return otherRecorder.MainFrame == Recorder.MainFrame;
		}

		bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
		{
			var otherRecorder = GetLogicalCombinationRecorder(other);

			if (otherRecorder == null)
			{
				return false;
			}

			// A logical combination needs the very same recorder object, not only the same
			// mainframe.
			return otherRecorder == Recorder;
		}

		IPWHardwareProvider IPWChannel.Provider
		{
			get { return _provider; }
		}

		IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
		{
			return GetAvailableSensors(channelType, sensorRequirement);
		}

		string IPWChannel.Sensor
		{
			get { return _sensorName; }
		}

		string IPWChannel.Units
		{
			get { return _channel?.TUM_Units; }
		}

		/// <summary>
		/// Filtering is fixed on this channel: the type reads Butterworth, the frequency reads NaN,
		/// and both setters discard the value.
		/// </summary>
		PWFilterTypes IPWChannel.FilterType
		{
			get { return PWFilterTypes.Butterworth; }
			set { }
		}

		double IPWChannel.FilterFrequency
		{
			get { return double.NaN; }
			set { }
		}

		double IPWChannel.HighestSpan
		{
			get { return _highestSpan; }
		}

		double IPWChannel.LowestSpan
		{
			get { return _lowestSpan; }
		}

		bool IPWChannel.InUse
		{
			get { return _setup != null; }
		}

		string IPWChannel.MainframeName
		{
			get { return Recorder?.MainFrame?.Name; }
		}

		ICtrlChannelGroup IPWChannel.ChannelGroup
		{
			get { return Recorder; }
		}

		IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes
		{
			get { return new List<PWFilterTypes>(); }
		}

		IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies
		{
			get { return new List<double>(); }
		}

		string IPWChannel.RecorderType
		{
			get { return Recorder?.RecorderPartNumber; }
		}

		int IPWChannel.Index
		{
			// Hardware index
			get { return _channel?.Index ?? -1; }
		}

		string IPWChannel.CompanionChannelName
		{
			get { return null; }
		}

		string IPWChannel.ChannelType
		{
			get { return _channel.Type; }
		}

		string IPWFormulaInput.RealTimeExpression
		{
			get { return _channel?.RealTimeFormulaSourceName; }
		}

		string IPWFormulaInput.PostProcessingExpression
		{
			get { return _channel?.DataSourceName; }
		}

		PWSignalType IPWFormulaInput.SignalType { get; set; }

		CtrlMainFrame IGHSItem.Mainframe
		{
			get { return Recorder?.MainFrame; }
		}

		CtrlRecorder IGHSItem.Recorder
		{
			get { return Recorder; }
		}

		/// <summary>
		/// Built once from the channel's data source names and reused until a name change clears
		/// it. A missing channel or name array gives an empty list, so the result is false.
		/// </summary>
		bool IGHSItem.ContainsDatasource(string poolEntryPath)
		{
			if (_strDataSources == null)
			{
				_strDataSources = GetList(_channel?.DataSourceNames);
			}

			return _strDataSources.Contains(poolEntryPath);
		}

		/// <summary>
		/// Walks from the array's own lower bound to its upper bound, so arrays that are not
		/// zero-based work too. Elements that are not strings are added as null.
		/// </summary>
		private List<string> GetList(Array datasourceName)
		{
			var str = new List<string>();

			if (datasourceName == null)
			{
				return str;
			}

			for (var index = datasourceName.GetLowerBound(0); index <= datasourceName.GetUpperBound(0); ++index)
			{
				var pch = datasourceName.GetValue(index) as string;

				str.Add(pch);
			}

			return str;
		}

		#region IPWDigitalTorqueChannel

		private double GetSpan()
		{
			if (_channel == null)
			{
				return Double.NaN;
			}

			_channel.GetCapabilities(CtrlTCCapabilities.SpanCapabilities, out var spanCapabilities);

			if (spanCapabilities.SettingUsage == CtrlSettingUsage.ReadOnly)
			{
				// Shunt channel is readonly so get the calculated span from the lower and upper values.
				return _channel.UpperValue - _channel.LowerValue;
			}

			return _channel.Span;
		}

		private void SetSpan(double value)
		{
			SetSpan(_channel, value);
		}

		/// <summary>
		/// Keeps only capability values up to 0.0002, so [0.0001, 0.0002, 0.001] becomes [0.0001,
		/// 0.0002].
		/// </summary>
		private void GetAvailableMeasuringTimes()
		{
			_channel.GetCapabilities(CtrlTCCapabilities.MeasuringTimeCapabilities, out var measuringTimeCapabilities);

			var values = GHSChannelHelper.GetAvailableValuesFromCapabilities(measuringTimeCapabilities);

			_availableMeasuringTimes = values.Where(x => x <= 0.0002).ToList();

			NotifyPropertyChanged("AvailableMeasuringTimes");
		}

		double IPWDigitalTorqueChannel.Span
		{
			get { return GetSpan(); }
			set { SetSpan(value); }
		}

		IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableSpans
		{
			get { return AvailableSpans; }
		}

		/// <summary>
		/// The current inversion, sensor and measuring time are passed back unchanged, so this call
		/// alters only the enabled state, name, units and color.
		/// </summary>
		void IPWDigitalTorqueChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color)
		{
			SetTorqueChannel(_channel, enabled, name, units, color,
				((IPWDigitalTorqueChannel) this).InvertTorque, _sensorName, ((IPWDigitalTorqueChannel) this).MeasuringTime);
		}

		string IPWDigitalTorqueChannel.Sensor
		{
			get { return _sensorName; }
			set
			{
				// Do not set if the value has not changed.
				if (string.Compare(_sensorName, value) == 0)
				{
					return;
				}

				SetTorqueSensor(value);

				NotifyPropertyChanged("Sensor");
			}
		}

		/// <summary>
		/// Drops the old sensor reference first. A name without the manager's part splitter is
		/// treated as a short name and replaced by the matching unique name when one is found; null
		/// skips this lookup. An empty result reapplies the channel's current settings, which
		/// resets a channel still sourcing from a sensor. Any other result goes to
		/// SetTorqueSensorAtChannel.
		/// </summary>
		private void SetTorqueSensor(string sensorName)
		{
			ClearSensor();

			if (sensorName?.Contains($"{SensorManager.SENSORNAMEPARTSPLITTER}") == false)
			{
				var sensorManager = SensorManager.Instance;

				var sensor = GHSPowerChannel.GetSensorByShortName(sensorManager, _channel, sensorName) as Sensor;
				if (sensor != null)
				{
					sensorName = sensor.UniqueName;
				}
			}

			_sensorName = sensorName;

			if (string.IsNullOrEmpty(_sensorName))
			{
				SetTorqueChannel(_channel, _channel.Enabled, _channel.Name, _channel.TUM_Units, System.Drawing.ColorTranslator.FromOle((int) _channel.PrimaryColor),
					((IPWDigitalTorqueChannel) this).InvertTorque, _sensorName, ((IPWDigitalTorqueChannel) this).MeasuringTime);
			}
			else
			{
				SetTorqueSensorAtChannel(_channel, _sensorName, _channel.TUM_Units, _channel.Span);
			}
		}

		IReadOnlyList<Tuple<string, string>> IPWDigitalTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
		{
			return GetAvailableSensors(PWChannelType.DigitalTorque, sensorRequirement);
		}

		IPWEventBitChannel IPWDigitalTorqueChannel.Raw_Pulse_Channel
		{
			get { return _clockEventBit; }
		}

		bool IPWDigitalTorqueChannel.InvertTorque
		{
			// Reads false when there is no channel.
			get { return _channel != null && _channel.SignalInvert; }

			set
			{
				if (_channel.SignalInvert == value)
				{
					return;
				}

				_channel.SignalInvert = value;

				NotifyPropertyChanged("InvertTorque");
			}
		}

		/// <summary>
		/// Inversion counts as possible when the normal-parameters capability is Available or
		/// AccessDenied. Any other usage value means it is not possible.
		/// </summary>
		bool IPWDigitalTorqueChannel.InvertTorquePossible
		{
			get
			{
				_channel.GetCapabilities(CtrlTCCapabilities.ApplyNormalParametersCapabilities, out var caps);

				return caps.SettingUsage == CtrlSettingUsage.Available || caps.SettingUsage == CtrlSettingUsage.AccessDenied;
			}
		}

		/// <summary>
		/// Conversion to and from the hardware debounce time is shared with the speed channel. The
		/// setter writes only when the converted value differs.
		/// </summary>
		PWMinimumPulseWidth IPWDigitalTorqueChannel.MinimumPulseWidth
		{
			get { return GHSDigitalSpeedChannel.GetMinimumPulseWidth(_channel); }
			set
			{
				var pulseWidth = GHSDigitalSpeedChannel.GetMinimumPulseWidth(value);

				if (_channel.DebounceFilterTime == pulseWidth)
				{
					return;
				}

				_channel.DebounceFilterTime = pulseWidth;

				NotifyPropertyChanged("MinimumPulseWidth");
			}
		}

		double IPWDigitalTorqueChannel.MeasuringTime
		{
			// Reads NaN when there is no channel. The setter ignores a missing channel and an
			// unchanged value, so MeasuringTime is raised only after a real write.
			get { return _channel?.MeasuringTime ?? double.NaN; }
			set
			{
				if (_channel == null)
				{
					return;
				}

				if (_channel.MeasuringTime == value)
				{
					return;
				}

				_channel.MeasuringTime = value;

				NotifyPropertyChanged("MeasuringTime");
			}
		}

		IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableMeasuringTimes
		{
			get { return _availableMeasuringTimes; }
		}

		/// <summary>
		/// Takes the larger magnitude of the sensor's upper and lower range and divides it by the
		/// unit's multiplier. For example, upper 500, lower -1000 and multiplier 1000 give 1. A
		/// unit that is not a string uses multiplier 1. A missing sensor, or bounds that are not
		/// doubles or are NaN, give NaN.
		/// </summary>
		double IPWDigitalTorqueChannel.NominalTorque
		{
			get
			{
				var powerManager = SensorManager.Instance;

				if (powerManager != null)
				{
					var sensor = powerManager.GetSensorByUniqueName(_sensorName);

					if (sensor != null)
					{
						sensor.GetSetting(SensorSettingType.INPUTRANGE, out var upperv);
						sensor.GetSetting(SensorSettingType.INPUTRANGE_LOWERVALUE, out var lowerv);

						sensor.GetSetting(SensorSettingType.SENSOR_UNITS, out var units);
						double multiplier;
						if (units is String)
						{
							UnitString unitString = null;
							unitString = UnitStrings.Instance[(string) units];

							multiplier = unitString.Multiplier;
						}
						else
						{
							multiplier = 1;
						}

						if (upperv is double upper && lowerv is double lower && !Double.IsNaN(upper) && !Double.IsNaN(lower))
						{
							return Math.Max(Math.Abs(upper), Math.Abs(lower))/multiplier;
						}
					}
				}

				return Double.NaN;
			}
		}

		int IPWDigitalTorqueChannel.FrequencyPrescaling
		{
			get { return _channel?.FrequencyPrescaling ?? 1; }
		}

		private IReadOnlyList<double> AvailableSpans
		{
			get { return _availableSpans; }
		}

		/// <summary>
		/// Returns early when nothing differs. Otherwise it saves the span before
		/// SetDefaultSettings resets the channel, then forces comparator trigger mode; a disabled
		/// request stops there. An enabled request then writes the common settings, sensor, span,
		/// inversion, units and measuring time, in that order.
		/// </summary>
		private void SetTorqueChannel(CtrlTimerCounterChannel channel, bool enabled, string name, string units, System.Drawing.Color color,
			bool signalInvert, string sensorName, double measuringTime)
		{
			if (channel == null)
			{
				return;
			}

			if (!AreSettingsDifferent(channel, enabled, name, units, color, sensorName, measuringTime))
			{
				return;
			}

			var span = channel.Span;

			channel.Enabled = false;
			channel.SetDefaultSettings();

			channel.TriggerMode = CtrlChannelTriggerMode.ComparatorTrigger;

			if (!enabled)
			{
				channel.Enabled = false;

				return;
			}

			// Enabled is always written. Name and color join the mask only when they are given, so
			// empty values leave the defaults in place.
			var mask = CtrlTC_CommonSettings.Enabled;

			if (!string.IsNullOrEmpty(name))
			{
				mask |= CtrlTC_CommonSettings.Name;
			}

			var primaryColor = 0u;

			if (!color.IsEmpty)
			{
				mask |= CtrlTC_CommonSettings.PrimaryColor;

				// Alpha is forced to 255 before the OLE conversion, the same way
				// AreSettingsDifferent builds its comparison value.
				primaryColor = (uint) ColorTranslator.ToOle(Color.FromArgb(255, color));
			}

			channel.SetCommonSettings(mask, enabled, name, primaryColor, 0, "", "", "", "");

			// Reached only with a non-empty name, so SetTorqueSensor takes its attach branch and
			// does not call back into this method.
			if (!string.IsNullOrEmpty(sensorName))
			{
				SetTorqueSensor(sensorName);
			}

			SetSpan(channel, span);

			channel.SignalInvert = signalInvert;

			if (!string.IsNullOrEmpty(units))
			{
				channel.TUM_Units = units;
			}

			channel.MeasuringTime = measuringTime;
		}

		/// <summary>
		/// Returns true at the first difference. An empty color is not compared. With no sensor, a
		/// channel still sourcing from a sensor counts as different. With a sensor, the channel
		/// must carry the copy name: sensor Abc on channel Ch1 expects Abc_Ch1_eDrive or
		/// Abc_Ch1_eDrive*.
		/// </summary>
		private static bool AreSettingsDifferent(CtrlTimerCounterChannel channel, bool enabled, string name, string units, System.Drawing.Color color, string sensorName, double measuringTime)
		{
			if (channel == null)
			{
				return true;
			}

			if (channel.Enabled != enabled)
			{
				return true;
			}

			if (channel.TriggerMode != CtrlChannelTriggerMode.ComparatorTrigger)
			{
				return true;
			}

			if (channel.Name != name)
			{
				return true;
			}

			if (channel.TUM_Units != units)
			{
				return true;
			}

			if (!color.IsEmpty)
			{
				var colorBTW = (uint) ColorTranslator.ToOle(Color.FromArgb(255, color));
				if (channel.PrimaryColor != colorBTW)
				{
					return true;
				}
			}

			if (channel.MeasuringTime != measuringTime)
			{
				return true;
			}

			if (string.IsNullOrEmpty(sensorName))
			{
				if (channel.SensorDataSource == CtrlChannelSensorDataSource.Sensor)
				{
					return true;
				}
			}
			else
			{
				var sensor = $"{sensorName}_{channel.Name}_eDrive";
				var autoSensor = $"{sensor}*";

				if (string.Compare(channel.SensorName, sensor) != 0 && string.Compare(channel.SensorName, autoSensor) != 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes a range centered on zero, so a span of 100 gives lower -50 and upper 50. A NaN
		/// span or a missing channel is ignored. The hardware is written only when DoubleCompare
		/// fails for either bound.
		/// </summary>
		private void SetSpan(CtrlTimerCounterChannel channel, double value)
		{
			if (channel == null)
			{
				return;
			}

			if (double.IsNaN(value))
			{
				return;
			}

			var lower = -(value/2);
			var upper = value/2;

			if (!GHSPowerChannel.DoubleCompare(channel.LowerValue, lower, _lowestSpan*.001) ||
				!GHSPowerChannel.DoubleCompare(channel.UpperValue, upper, _highestSpan*.001))
			{
				channel.SetInputRangeSettings(CtrlTC_InputRangeSettings.Write | CtrlTC_InputRangeSettings.UpperValue, upper, lower, 0.0, 0.0, 0.0, 0.0);
			}
		}

		private IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
		{
			_channel.GetCapabilities(CtrlTCCapabilities.SensorSettingsCapabilities, out var capabilities);
			
			return GHSChannelHelper.GetAvailableSensors(capabilities, channelType, sensorRequirement);
		}

		/// <summary>
		/// Finds the base frequency sensor by unique name, or by short name when the name has no
		/// part splitter. If the channel already carries the copy name, only the base sensor's
		/// target reference is restored. Otherwise an existing copy is reused, or a new one is
		/// cloned and registered. The channel's sensor settings are written only when a copy
		/// exists.
		/// </summary>
		private static void SetTorqueSensorAtChannel(CtrlTimerCounterChannel channel, string sensorName, string units, double span)
		{
			if (channel == null)
			{
				return;
			}

			var sensorManager = SensorManager.Instance;

			var baseSensor = sensorManager?.GetSensorByUniqueName(sensorName) as FrequencySensor;

			if (baseSensor == null &&
				sensorName?.Contains($"{SensorManager.SENSORNAMEPARTSPLITTER}") == false)
			{
				baseSensor = GHSPowerChannel.GetSensorByShortName(sensorManager, channel, sensorName) as FrequencySensor;
			}

			var autoSensorName = $"{sensorName}_{channel.Name}_eDrive";
			var autoSensorNameAsterix = $"{autoSensorName}*";

			if (string.Compare(channel.SensorName, autoSensorName) == 0 ||
				string.Compare(channel.SensorName, autoSensorNameAsterix) == 0)
			{
				baseSensor?.AddSettingsTargetReference(channel);
			}
			else
			{
				var source = CtrlChannelSensorDataSource.Sensor;
				var duplicate = sensorManager?.GetSensorByUniqueName(autoSensorName) as FrequencySensor;

				if (duplicate == null)
				{
					try
					{
						SensorManager.Instance.BeginBulkChanges();

						if (baseSensor != null)
						{
							duplicate = baseSensor.CloneEx(false) as FrequencySensor;
						}

						if (duplicate != null)
						{
							SensorManager.CheckSensorAllowed(baseSensor);

							sensorName = autoSensorName;

							duplicate.Name = sensorName;
							// The copy takes the channel's units, and its zero value and both
							// range limits are cleared.
							duplicate.ConvertSensorSettingsToBaseScalingUnitsSensorSettings();

							duplicate.SetSetting(SensorSettingType.SENSOR_UNITS, units);
							duplicate.SetSetting(SensorSettingType.ZEROVALUE, null);
							duplicate.SetSetting(SensorSettingType.INPUTRANGE_LOWERVALUE, null);
							duplicate.SetSetting(SensorSettingType.INPUTRANGE, null);

							sensorManager.AddSensor(duplicate);

							baseSensor.AddSettingsTargetReference(channel);
						}
					}
					catch
					{
						// A failure leaves duplicate null, so the channel's sensor settings below
						// are not touched.
						duplicate = null;
					}
					finally
					{
						SensorManager.Instance.EndBulkChanges();
					}
				}
				else
				{
					// An already registered copy is reused by name. This branch does not add the
					// base sensor reference.
					sensorName = autoSensorName;
				}

				if (duplicate != null)
				{
					channel.SetSensorSettings(CtrlChannelSensorSettingItem.Name | CtrlChannelSensorSettingItem.SensorDataSource, sensorName, CtrlChannelSensorType.RawInput, source, false, false,
						CtrlChannelLinearizationType.NoLinearization, null, CtrlSensorStatus.StoringEnabled);
				}
			}
		}

		#endregion

		#region IPWZeroChannel

		string IPWZeroChannel.Name
		{
			get { return ((IPWChannel) this)?.Name; }
		}

		string IPWZeroChannel.Sensor
		{
			get { return ((IPWChannel) this)?.Sensor; }
		}

		/// <summary>
		/// Returns the first data source name ending in Mean. It returns empty when there is no
		/// channel, the factory yields no acquisition system, or no name matches.
		/// </summary>
		string IPWZeroChannel.DataSourceName
		{
			get
			{
				var channel = _channel;

				if (channel == null)
				{
					return string.Empty;
				}

				var system = CtrlAcquisitionSystemFactory.Create();

				if (system == null)
				{
					return string.Empty;
				}

				var dataSources = channel.DataSourceNames;
				if (null != dataSources)
				{
					var lb = dataSources.GetLowerBound(0);
					var ub = dataSources.GetUpperBound(0);
					for (var i = lb; i <= ub; i++)
					{
						var dataSourceName = dataSources.GetValue(i);
						if (null != dataSourceName)
						{
							var name = dataSourceName.ToString();

							if (!string.IsNullOrEmpty(name))
							{
								if (name.EndsWith("Mean"))
								{
									return name;
								}
							}
						}
					}
				}

				return string.Empty;
			}
		}

		void IPWZeroChannel.Zero()
		{
			var channel = _channel;

			if (channel == null)
			{
				return;
			}

			channel.Zero();
		}

		/// <summary>
		/// After the zero is undone, a sensor-sourced channel has its input range rewritten from
		/// the sensor's stored upper and lower values, but only if both are doubles.
		/// </summary>
		void IPWZeroChannel.UndoZero()
		{
			var channel = _channel;

			if (channel == null)
			{
				return;
			}

			channel.UndoZero();

			if (channel.SensorDataSource == CtrlChannelSensorDataSource.Sensor)
			{
				var sensorManager = SensorManager.Instance;

				var sensor = sensorManager?.GetSensorByUniqueName(_sensorName) as Sensor;

				if (sensor != null)
				{
					object lower = null;
					sensor.GetSetting(SensorSettingType.INPUTRANGE_LOWERVALUE, out lower);
					object upper = null;
					sensor.GetSetting(SensorSettingType.INPUTRANGE, out upper);

					if (lower is double && upper is double)
					{
						channel.SetInputRangeSettings(CtrlTC_InputRangeSettings.Write | CtrlTC_InputRangeSettings.UpperValue, (double) upper, (double) lower, double.NaN, double.NaN,
							double.NaN, double.NaN);
					}
				}
			}
		}

		#endregion

		#region IPWDigitalShuntChannel

		/// <summary>
		/// Only hardware indices 1 and 3 map to strain calibration outputs, 1 and 2 respectively;
		/// other indices do nothing. On drives both modes high; off drives both modes low.
		/// </summary>
		void IPWDigitalShuntChannel.Shunt(bool on)
		{
			var channel = _channel;

			if (channel == null)
			{
				return;
			}

			CtrlRecorderDigitalIOSettingItem setting;
			if (channel.Index == 1)
			{
				setting = CtrlRecorderDigitalIOSettingItem.StrainCalibrationChannel1;
			}
			else if (channel.Index == 3)
			{
				setting = CtrlRecorderDigitalIOSettingItem.StrainCalibrationChannel2;
			}
			else
			{
				return;
			}

			if (on)
			{
				Recorder?.SetDigitalIOSettings(setting, CtrlRecorderDigitalIOMode.OutputHigh, CtrlRecorderDigitalIOMode.OutputHigh, false);
			}
			else
			{
				Recorder?.SetDigitalIOSettings(setting, CtrlRecorderDigitalIOMode.OutputLow, CtrlRecorderDigitalIOMode.OutputLow, false);
			}
		}

		#endregion
	}
}
