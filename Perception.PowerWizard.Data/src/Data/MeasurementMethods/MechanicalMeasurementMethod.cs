/*
 * Holds the shared logic for mechanical measurement methods. It keeps the formula inputs for
 * torque, speed and mechanical power with their statistics, the per-side measurement-uncertainty
 * user settings and the pole pair count. Channel-derived values are read from ConfigSetup on every
 * access, digital channels first and then analog ones, so a side index lines up across the lists.
 * UpdateSensors and UpdateRecorder rebuild the Sensors and MURecorders dictionaries from the setup
 * and then call the matching validation. That validation clears and sets MUErrors flags, and it
 * reports problems only when FastPowerFormulas is selected. Formula fields stay null until
 * formulas are built, and setters push new values into alias formulas only while those exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Win32;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.Common;
using Perception.Interfaces;
using Perception.MU.Calculations;
using Perception.Core.Serialization;
using Perception.MU;
using Perception.PowerWizard.Data.DataHandling;
using Perception.Core.Property;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.SensorManagement;
using Perception.DataSrc.Core;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Derived classes build the actual formulas and fill the protected formula fields. This class
    /// supplies settings, validation, serialization and the formula helper routines they share.
    /// </summary>
    abstract class MechanicalMeasurementMethod : MeasurementMethod, IPWMechanicalMeasurementMethod, IMUSettingsMechanical, IMUUserSettingsMechanical, IMUCommonUserSettings, IMUSettings
    {
        #region Fields
        /// <summary>
        /// Seeded from the preferences singleton when the instance is created.
        /// OnPreferencesPropertyChanged keeps it in step afterwards through the
        /// InstantaneousTimeConstant setter.
        /// </summary>
        private double _instantaneousTimeConstant = Preferences.Instance.InstantaneousTimeConstant;

        /// <summary>
        /// Formula handles filled in by derived classes when formulas are built. Null means the
        /// formula does not exist yet. CreatePowerMUDataProviders, GetObjectData,
        /// CreateInstantaneousCycleMaster and the alias-updating setters read them, so each must
        /// tolerate the null state.
        /// </summary>
        protected IPWFormulaInput
            _power_mech = null,
            _speed = null,
            _torque = null,
            _instantaneousTimeConstant_alias = null,
            _power_mech_mean = null,
            _speed_mean = null,
            _torque_mean = null,
            _power_mech_stddev = null,
            _speed_stddev = null,
            _torque_stddev = null,
            _power_mech_fluctuation_mean = null,
            _speed_fluctuation_mean = null,
            _torque_fluctuation_mean = null,
            _power_mech_fluctuation_stddev = null,
            _speed_fluctuation_stddev = null,
            _torque_fluctuation_stddev = null,
            _angle_mech = null,
            _cycle_detect_inst = null,
            _cycle_UseRTFDB_inst = null,
            _cycle_master_inst = null,
            _cycleFreq = null,
            _pole_pairs;

        #region MU
        /// <summary>
        /// Keys shared by GetObjectData and the serialization constructor. A key must be spelled
        /// the same in both places, or a saved value is not found on load and the field keeps its
        /// initial value.
        /// </summary>
        private const string serMUUserSettings_MinTorqueRange = "MechanicalMeasurementMethod.MinTorqueRange";
        private const string serMUUserSettings_MaxTorqueRange = "MechanicalMeasurementMethod.MaxTorqueRange";
        private const string serMUUserSettings_ShareWorkingRange = "MechanicalMeasurementMethod.ShareWorkingRange";
        private const string serMUUserSettings_LongitudinalForceMaxLoad = "MechanicalMeasurementMethod.LongitudinalForceMaxLoad";
        private const string serMUUserSettings_LateralForceMaxLoad = "MechanicalMeasurementMethod.LateralForceMaxLoad";
        private const string serMUUserSettings_BendingTorqueMaxLoad = "MechanicalMeasurementMethod.BendingTorqueMaxLoad";
        private const string serMUUserSettings_IrregularStress = "MechanicalMeasurementMethod.IrregularStress";
        private const string serMUUserSettings_UseDefaultValue = "MechanicalMeasurementMethod.UseDefaultValue";
        private const string serMUUserSettings_ShareParasiticLoad = "MechanicalMeasurementMethod.ShareParasiticLoad";
        private const string serMUUserSettings_SensorAccuracy_Torque = "MechanicalMeasurementMethod.SensorAccuracy_Torque";
        private const string serMUUserSettings_SensorAccuracy_Speed = "MechanicalMeasurementMethod.SensorAccuracy_Speed";
        /// <summary>
        /// Stores only the data source name of the cycle master formula, not the formula itself, so
        /// a saved setup can rebuild the cycle selection in CreateInstantaneousCycleMaster.
        /// </summary>
        private const string serCycleMasterInstDataSource = "MechanicalMeasurementMethod.CycleMasterInstDataSource";
        /// <summary>
        /// Written and read only when the runtime type implements
        /// IPWMechanicalMeasurementMethodDigitalSpeed.
        /// </summary>
        private const string serDigitalSpeedSettings_PolePairs = "MechanicalMeasurementMethod.PolePairs";

        /// <summary>
        /// Null means no range has been entered. The public getters replace null with a NaN-filled
        /// list on first read, and validation then treats NaN as a setup problem.
        /// </summary>
        private IReadOnlyList<double> m_MinTorqueRange = null;
        private IReadOnlyList<double> m_MaxTorqueRange = null;
        /// <summary>
        /// Null means the user has not chosen. UpdateSensors puts it back to null when the setup
        /// has no torque sensor entry.
        /// </summary>
        private bool? m_ShareWorkingRange = null;
        /// <summary>
        /// The per-side lists always start with two entries, one per possible side, at index 0 and
        /// 1. They must stay List instances, because UpdateSensors casts them with as List and
        /// writes into them by index.
        /// </summary>
        private IReadOnlyList<double> m_LongitudinalForceMaxLoad = new List<double>() { 0.0, 0.0 };
        private IReadOnlyList<double> m_LateralForceMaxLoad = new List<double>() { 0.0, 0.0 };
        private IReadOnlyList<double> m_BendingTorqueMaxLoad = new List<double>() { 0.0, 0.0 };
        /// <summary>
        /// The default stress value is 10.0 per side. UpdateSensors writes the same 10.0 back
        /// whenever a side's sensor changes, so this default and those resets must stay equal.
        /// </summary>
        private IReadOnlyList<double> m_IrregularStress = new List<double>() { 10.0, 10.0 };
        /// <summary>
        /// True per side means the default parasitic-load values are used. UpdateSensors resets a
        /// side to true together with the other per-side values.
        /// </summary>
        private IReadOnlyList<bool> m_UseDefaultValue = new List<bool>() { true, true };
        private bool? m_ShareParasiticLoad = null;

        /// <summary>
        /// Accuracy code per side for torque and speed. An empty string means no code has been
        /// picked yet. GetSensorsFromNames fills and normalises these lists in place, so both keys
        /// must exist and each value must be a List&lt;string&gt;.
        /// </summary>
        private Dictionary<PWSignalType, IReadOnlyList<string>> m_SensorAccuracy = new Dictionary<PWSignalType, IReadOnlyList<string>>
        {
            { PWSignalType.Torque, new List<string>() { string.Empty, string.Empty } },
            { PWSignalType.Speed, new List<string>() { string.Empty, string.Empty}}
        };
        #endregion
        /// <summary>
        /// Source name read from saved data. It is used while _cycle_master_inst is still null,
        /// both when formulas are built and when the object is saved again.
        /// </summary>
        private string _loadedCycleMasterInstDataSource = string.Empty;
        #endregion

        #region Properties
        /// <summary>
        /// Time constant fed to the instantaneous cycle detection alias. Reads return the cached
        /// field, and writes also update the alias formula when it exists.
        /// </summary>
        protected double InstantaneousTimeConstant
        {
            get
            {
                return _instantaneousTimeConstant;
            }
            set
            {
                // An unchanged value skips the alias update, so repeated preference notifications
                // do not touch the formula.
                if (value == _instantaneousTimeConstant)
                {
                    return;
                }
                _instantaneousTimeConstant = value;

                // The alias is null until the formulas have been built, or after they are cleaned
                // up. The field alone keeps the value until then.
                IPWUpdateValue uv = _instantaneousTimeConstant_alias as IPWUpdateValue;
                if (uv != null)
                {
                    uv.Update(_instantaneousTimeConstant);
                }
            }
        }

        /// <summary>
        /// Nominal torque per torque side, digital channels first, then analog. The list is never
        /// empty. Example: one digital channel with nominal 200 and no analog channels gives [200].
        /// No channels at all gives [NaN, NaN]. GetSensorsFromNames and ValidateSideMUWorkingRange
        /// index it by side, so its order must match the sensor and range lists.
        /// </summary>
        protected IReadOnlyList<double> NominalTorque
        {
            get
            {
                List<double> results = new List<double>();

                // Without a setup, two NaN entries are returned, one per possible side, so
                // indexing by side still works.
                if (ConfigSetup == null)
                {
                    results.Add(double.NaN);
                    results.Add(double.NaN);
                    return results;
                }

                // Entries follow the digital torque channels first and then the analog ones. Null
                // or mismatched channels keep their slot as NaN, so indexes stay aligned.
                List<IPWChannel> channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else if (!(channels[i] is IPWDigitalTorqueChannel))
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWDigitalTorqueChannel).NominalTorque);
                    }
                }
                channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.AnalogTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else if (!(channels[i] is IPWAnalogTorqueChannel))
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWAnalogTorqueChannel).NominalTorque);
                    }
                }
                // If no torque channels are found, two NaN entries are also returned for the same
                // reason.
                if (results.Count == 0)
                {
                    results.Add(double.NaN);
                    results.Add(double.NaN);
                }
                return results;
            }
        }

        /// <summary>
        /// Null when the setup is missing or is not a mechanical setup. ValidateSideMUWorkingRange
        /// compares the range spread against it.
        /// </summary>
        private double? TorqueSpan
        {
            get
            {
                return (ConfigSetup as IPWMechanicalConfigSetup)?.TorqueSpan;
            }
        }

        /// <summary>
        /// Any positive capability value counts as digital, and zero or a negative value counts as
        /// analog. GetMUSensorStatus uses this to return NoMU for analog torque.
        /// </summary>
        protected bool TorqueIsDigital
        {
            get
            {
                var torque_caps = SetupRequirements.GetCapability(PWCapsInt.TorqueSignalType);
                return torque_caps > 0 ? true : false;
            }
        }

        /// <summary>
        /// Same rule as TorqueIsDigital, applied to the speed signal capability. GetMUSensorStatus
        /// uses it to return NoMU for analog speed.
        /// </summary>
        protected bool SpeedIsDigital
        {
            get
            {
                var speed_caps = SetupRequirements.GetCapability(PWCapsInt.SpeedSignalType);
                return speed_caps > 0 ? true : false;
            }
        }

        /// <summary>
        /// Pole pair count used by the DQ0 alias formula and stored on the mechanical setup. A
        /// change updates the alias if it exists, writes the setup, then raises NrPolePairs. The
        /// setup write happens before the notification, so listeners read a consistent setup.
        /// </summary>
        protected int NrPolePairs
        {
            get
            {
                return _nrPolePairs;
            }
            set
            {
                if (value != _nrPolePairs)
                {
                    _nrPolePairs = value;
                    // The pole pair alias exists only after the formulas have been built, and the
                    // update pushes the new count into it.
                    IPWUpdateValue uv = _pole_pairs as IPWUpdateValue;
                    if (uv != null)
                    {
                        uv.Update(_nrPolePairs);
                    }
                    (ConfigSetup as IPWMechanicalConfigSetup).NrPolePairs = _nrPolePairs;
                    // Raised only on a real change, because an equal value skips the whole block.
                    NotifyPropertyChanged("NrPolePairs");
                }
            }
        }
        /// <summary>
        /// Starts at 1. For digital speed methods, the serialization constructor replaces it with
        /// the saved count.
        /// </summary>
        private int _nrPolePairs = 1;

        /// <summary>
        /// Fast acquisition rate taken from the hardware manager. OnSampleRateUpdated replaces it
        /// when the rate changes.
        /// </summary>
        public double AcquisitionSampleRateFast
        {
            get;
            private set;
        }
        #endregion

        #region Contructor
        /// <summary>
        /// Constructor for new instances. It hooks preference changes and copies the hardware
        /// manager's fast sample rate. The MU user settings keep their field initialiser values.
        /// </summary>
        public MechanicalMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo,
                                           IPWHardwareManager powerWizardChannelManager,
                                           IPWMeasurementPoint parent,
                                           IPWConfigurationSetupRequirements setupRequirements)
                                           : base(measurementMethodInfo, powerWizardChannelManager, parent, setupRequirements)
        {
            // The hook must be matched by the unhook in DisposeInternal.
            PropertyChanged.HookPropertyChanged<Preferences>(Preferences.Instance, OnPreferencesPropertyChanged);

            AcquisitionSampleRateFast = powerWizardChannelManager.AcquisitionSampleRateFast; //Fast

        }

        /// <summary>
        /// Deserialization constructor. It reads back the values written by GetObjectData, using
        /// the same keys.
        /// </summary>
        protected MechanicalMeasurementMethod(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Hooked here as well, because this path does not run the other constructor.
            PropertyChanged.HookPropertyChanged<Preferences>(Preferences.Instance, OnPreferencesPropertyChanged);

            #region MU
            // Each read passes the current field value as the fallback, so an entry missing from
            // the stream leaves the initialiser default in place.
            m_MinTorqueRange = SerializationHelper.GetValue(info, serMUUserSettings_MinTorqueRange, m_MinTorqueRange);
            m_MaxTorqueRange = SerializationHelper.GetValue(info, serMUUserSettings_MaxTorqueRange, m_MaxTorqueRange);
            m_ShareWorkingRange = SerializationHelper.GetValue(info, serMUUserSettings_ShareWorkingRange, m_ShareWorkingRange);
            m_LongitudinalForceMaxLoad = SerializationHelper.GetValue(info, serMUUserSettings_LongitudinalForceMaxLoad, m_LongitudinalForceMaxLoad);
            m_LateralForceMaxLoad = SerializationHelper.GetValue(info, serMUUserSettings_LateralForceMaxLoad, m_LateralForceMaxLoad);
            m_BendingTorqueMaxLoad = SerializationHelper.GetValue(info, serMUUserSettings_BendingTorqueMaxLoad, m_BendingTorqueMaxLoad);
            m_IrregularStress = SerializationHelper.GetValue(info, serMUUserSettings_IrregularStress, m_IrregularStress);
            m_UseDefaultValue = SerializationHelper.GetValue(info, serMUUserSettings_UseDefaultValue, m_UseDefaultValue);
            m_ShareParasiticLoad = SerializationHelper.GetValue(info, serMUUserSettings_ShareParasiticLoad, m_ShareParasiticLoad);

            // The defaults give two empty accuracy slots. UpdateSensors later casts these to List
            // and writes into them.
            var torqueInfo = SerializationHelper.GetValue<IReadOnlyList<string>>(info, serMUUserSettings_SensorAccuracy_Torque, new List<string>() { string.Empty, string.Empty});
            var speedInfo = SerializationHelper.GetValue<IReadOnlyList<string>>(info, serMUUserSettings_SensorAccuracy_Speed, new List<string>() { string.Empty, string.Empty});
            // The dictionary is replaced whole, so the initialiser's lists are discarded in favour
            // of the loaded ones.
            m_SensorAccuracy = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                { PWSignalType.Torque, torqueInfo },
                { PWSignalType.Speed, speedInfo}
            };
            #endregion

            // An empty string here means no saved cycle source. CreateInstantaneousCycleMaster
            // then builds a plain cycle interval.
            _loadedCycleMasterInstDataSource = SerializationHelper.GetValue<string>(info, serCycleMasterInstDataSource, string.Empty);

            // The runtime type decides whether a pole pair entry is read, matching the same check
            // in GetObjectData.
            if (this is IPWMechanicalMeasurementMethodDigitalSpeed)
            {
                // The pole pair count is saved only for digital speed methods. It is pushed to the
                // setup directly, without going through the notifying setter.
                _nrPolePairs = SerializationHelper.GetValue(info, serDigitalSpeedSettings_PolePairs, _nrPolePairs);
                // The setup may be null or not mechanical at this point. The type check skips the
                // write in that case, and the field still keeps the loaded count.
                if (ConfigSetup is IPWMechanicalConfigSetup)
                {
                    (ConfigSetup as IPWMechanicalConfigSetup).NrPolePairs = _nrPolePairs;
                }
            }
        }

        /// <summary>
        /// Only the InstantaneousTimeConstant preference is handled. Every other property name
        /// falls through without effect.
        /// </summary>
        void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "InstantaneousTimeConstant":
                    // Goes through the property setter, so the alias formula also receives the new
                    // value when it exists.
                    InstantaneousTimeConstant = Preferences.Instance.InstantaneousTimeConstant;
                    break;
            }
        }
        #endregion

        #region Destructor
        /// <summary>
        /// On managed disposal, the preference hook is removed before the base class runs its own
        /// cleanup.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing == true)
            {
                // Unhooking here matches the hook in both constructors. Without it, the
                // preferences singleton would keep this instance alive.
                PropertyChanged.UnhookPropertyChanged<Preferences>(Preferences.Instance, OnPreferencesPropertyChanged);
            }
            // Called for both disposing values, so base cleanup always runs.
            base.DisposeInternal(disposing);
        }
        #endregion

        #region IPWMechanicalMeasurementMethod
        /// <summary>
        /// Exposes the raw torque formula to other components. It is null until a derived class has
        /// built the formulas.
        /// </summary>
        IPWFormulaInput IPWMechanicalMeasurementMethod.Torque
        {
            get
            {
                return _torque;
            }
        }

        /// <summary>
        /// Exposes the raw speed formula in the same way. It is null before the formulas are built.
        /// </summary>
        IPWFormulaInput IPWMechanicalMeasurementMethod.Speed
        {
            get
            {
                return _speed;
            }
        }
        #endregion

        #region IMUUserSettingsMechanical
        /// <summary>
        /// Lower torque limit per side. The getter lazily creates a NaN default sized by type. The
        /// setter replaces the list and revalidates the MU settings.
        /// </summary>
        public IReadOnlyList<double> MinTorqueRange
        {
            get
            {
                List<double> minTorqueRange = new List<double>();
                if (m_MinTorqueRange == null)
                {
                    minTorqueRange.Add(double.NaN);
                    // The default has one side. eAxleMM gets two NaN sides. The list is cached, so
                    // later reads return the same instance.
                    if (this is eAxleMM)
                    {
                        minTorqueRange.Add(double.NaN);
                    }
                    m_MinTorqueRange = minTorqueRange;
                }
                return m_MinTorqueRange;
            }
            set
            {
                // Comparison is by reference, so assigning a new list always triggers validation,
                // even when its values are the same.
                if (m_MinTorqueRange != value)
                {
                    m_MinTorqueRange = value;
                    ValidateMUSettings();
                }
            }
        }
        /// <summary>
        /// Upper torque limit per side, handled the same way as MinTorqueRange. Validation loops
        /// over this list's count and indexes MinTorqueRange and NominalTorque with the same side,
        /// so the lists must have equal length.
        /// </summary>
        public IReadOnlyList<double> MaxTorqueRange
        {
            get
            {
                List<double> maxTorqueRange = new List<double>();
                if (m_MaxTorqueRange == null)
                {
                    maxTorqueRange.Add(double.NaN);
                    if (this is eAxleMM)
                    {
                        maxTorqueRange.Add(double.NaN);
                    }
                    m_MaxTorqueRange = maxTorqueRange;
                }
                // Returns the cached list, so later reads see the same instance.
                return m_MaxTorqueRange;
            }
            set
            {
                // Reference comparison, as in MinTorqueRange, so a new list always triggers
                // ValidateMUSettings.
                if (m_MaxTorqueRange != value)
                {
                    m_MaxTorqueRange = value;
                    ValidateMUSettings();
                }
            }
        }
        /// <summary>
        /// Plain storage without validation. Only UpdateSensors changes it besides this setter.
        /// </summary>
        bool? IMUUserSettingsMechanical.ShareWorkingRange
        {
            get
            {
                return m_ShareWorkingRange;
            }
            set
            {
                m_ShareWorkingRange = value;
            }
        }

        /// <summary>
        /// Plain storage without validation. UpdateSensors writes into this list by index through a
        /// List&lt;double&gt; cast, so an assigned value is expected to be a List&lt;double&gt;
        /// with an entry per side.
        /// </summary>
        IReadOnlyList<double> IMUUserSettingsMechanical.LongitudinalForceMaxLoad
        {
            get
            {
                return m_LongitudinalForceMaxLoad;
            }
            set
            {
                m_LongitudinalForceMaxLoad = value;
            }
        }

        /// <summary>
        /// Same storage and List&lt;double&gt; expectation as LongitudinalForceMaxLoad.
        /// </summary>
        IReadOnlyList<double> IMUUserSettingsMechanical.LateralForceMaxLoad
        {
            get
            {
                return m_LateralForceMaxLoad;
            }
            set
            {
                m_LateralForceMaxLoad = value;
            }
        }

        /// <summary>
        /// Same storage and List&lt;double&gt; expectation as LongitudinalForceMaxLoad.
        /// </summary>
        IReadOnlyList<double> IMUUserSettingsMechanical.BendingTorqueMaxLoad
        {
            get
            {
                return m_BendingTorqueMaxLoad;
            }
            set
            {
                m_BendingTorqueMaxLoad = value;
            }
        }

        /// <summary>
        /// Unlike the other load settings, a new list here triggers ValidateMUSettings, because
        /// ValidateSideMUParasiticLoad checks these values for NaN.
        /// </summary>
        IReadOnlyList<double> IMUUserSettingsMechanical.IrregularStress
        {
            get
            {
                return m_IrregularStress;
            }
            set
            {
                if (m_IrregularStress != value)
                {
                    m_IrregularStress = value;
                    ValidateMUSettings();
                }
            }
        }

        /// <summary>
        /// Stored without validation. UpdateSensors writes into it through a List&lt;bool&gt; cast.
        /// </summary>
        IReadOnlyList<bool> IMUUserSettingsMechanical.UseDefaultValue
        {
            get
            {
                return m_UseDefaultValue;
            }
            set
            {
                m_UseDefaultValue = value;
            }
        }

         /// <summary>
         /// Stored without validation. UpdateSensors resets it to null when no torque sensor entry
         /// exists.
         /// </summary>
         bool? IMUUserSettingsMechanical.ShareParasiticLoad
        {
            get
            {
                return m_ShareParasiticLoad;
            }
            set
            {
                m_ShareParasiticLoad = value;
            }
        }

        /// <summary>
        /// The assigned dictionary must hold both Torque and Speed keys with List&lt;string&gt;
        /// values, because UpdateSensors, UpdateSensorAccuracy and GetObjectData index both keys
        /// and cast them.
        /// </summary>
        Dictionary<PWSignalType, IReadOnlyList<string>> IMUUserSettingsMechanical.SensorAccuracy
        {
            get
            {
                return m_SensorAccuracy;
            }
            set
            {
                m_SensorAccuracy = value;
                // Sensors are rebuilt whenever accuracy changes, because the accuracy decides
                // which catalogue entry is used.
                UpdateSensorAccuracy();
            }
        }
        #endregion

        #region IMUSettingsMechanical
        /// <summary>
        /// Forwards to the protected property, so the interface sees the same side layout,
        /// including the [NaN, NaN] fallback.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.NominalTorque
        {
            get
            {
                return this.NominalTorque;
            }
        }

        /// <summary>
        /// Measuring time per torque side, digital first, then one NaN per analog channel. Unlike
        /// NominalTorque, it returns an empty list when there is no setup.
        /// ValidateSideMUMeasuringTime reads it by the digital side index.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.MeasurementTime
        {
            get
            {
                List<double> results = new List<double>();

                if (ConfigSetup == null)
                {
                    return results;
                }

                List<IPWChannel> channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else if (!(channels[i] is IPWDigitalTorqueChannel))
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWDigitalTorqueChannel).MeasuringTime);
                    }
                }
                channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.AnalogTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    // Analog torque channels have no measuring time, but they still take a NaN
                    // slot to keep the side count.
                    results.Add(double.NaN);
                }
                return results;
            }
        }

        /// <summary>
        /// Pulses per rotation per speed side. Digital speed channels give their value, while null
        /// or mismatched entries and every analog speed channel give NaN. The result is empty
        /// without a setup.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.PulsesPerRotation
        {
            get
            {
                List<double> results = new List<double>();

                if (ConfigSetup == null)
                {
                    return results;
                }

                List<IPWChannel> channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigSpeed, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else if (!(channels[i] is IPWDigitalSpeedChannel))
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWDigitalSpeedChannel).PulsesPerRotation);
                    }
                }
                channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.AnalogSpeed, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    results.Add(double.NaN);
                }
                return results;
            }
        }

        /// <summary>
        /// Zero sensitivity per torque side, looked up through the sensor manager by each digital
        /// channel's sensor name. Analog channels add NaN. ValidateMUSettings uses this list's
        /// count as the number of sides to check for measuring time.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.TorqueSensorFrequency
        {
            get
            {
                List<double> results = new List<double>();

                if (ConfigSetup == null)
                {
                    return results;
                }

                var channels = ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        // The lookup is repeated on every read of this property, and no result is
                        // cached.
                        var sensor = SensorManager.Instance.GetSensorByUniqueName(channels[i].Sensor);
                        if (sensor != null && sensor is Sensor)
                        {
                            double zeroSensitivity;
                            double actualSensitivity;
                            (sensor as Sensor).GetZeroSensitivity(out zeroSensitivity, out actualSensitivity);
                            // Zero sensitivity is reported as the sensor frequency. If the sensor
                            // is not found, NaN is used and the slot is kept.
                            results.Add(zeroSensitivity);
                        }
                        else
                        {
                            results.Add(double.NaN);
                        }
                    }
                }
                channels = ConfigSetup.GetChannels(PWChannelType.AnalogTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    results.Add(double.NaN);
                }
                return results;
            }
        }

        /// <summary>
        /// A single span for the whole method, not one per side. It is taken from the first digital
        /// torque channel, or else from the first analog one.
        /// </summary>
        double IMUSettingsMechanical.TorqueSpan
        {
            get
            {
                if (ConfigSetup == null)
                {
                    return double.NaN;
                }

                // Only the first channel is read, and digital torque takes priority over analog.
                // NaN means no span is available.
                var channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigTorque);
                if (channels.Count > 0 && channels[0] is IPWDigitalTorqueChannel)
                {
                    return (channels[0] as IPWDigitalTorqueChannel).Span;
                }

                channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.AnalogTorque);
                if (channels.Count > 0 && channels[0] is IPWAnalogTorqueChannel)
                {
                    return (channels[0] as IPWAnalogTorqueChannel).Span;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Per-side longitudinal limit taken from each resolved torque sensor. Example: eAxleMM
        /// with two sensors gives [limit1, limit2]. A method without sensors gives [NaN] or [NaN,
        /// NaN].
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.LongitudinalForceLoadLimit
        {
            get
            {
                // One slot is added per side, with a second slot for eAxleMM. The loop assumes
                // there are no more sensors than slots.
                List<double> results = new List<double>() { double.NaN };
                if (this is eAxleMM)
                {
                    results.Add(double.NaN);
                }

                IReadOnlyList<IBaseSensor> sensors;
                if (Sensors == null || !Sensors.TryGetValue(PWSignalType.Torque, out sensors) || sensors.Count == 0)
                {
                    return results;
                }

                // Only the first entry is type-checked. The loop cast assumes every entry is a
                // torque sensor.
                if (!(sensors[0] is ITorqueSensor))
                {
                    return results;
                }

                var i = 0;
                foreach (var s in sensors)
                {
                    ITorqueSensor ts = (ITorqueSensor)s;
                    // Writes by position, replacing the NaN slot. It relies on the sensor count
                    // not being larger than the prepared slots.
                    results[i] = ts.LongitudinalLimitForce;
                    ++i;
                }
                return results;
            }
        }

        /// <summary>
        /// Same structure as LongitudinalForceLoadLimit, reading each sensor's lateral limit force.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.LateralForceLoadLimit
        {
            get
            {
                List<double> results = new List<double>() { double.NaN };
                if (this is eAxleMM)
                {
                    results.Add(double.NaN);
                }

                IReadOnlyList<IBaseSensor> sensors;
                if (Sensors == null || !Sensors.TryGetValue(PWSignalType.Torque, out sensors) || sensors.Count == 0)
                {
                    return results;
                }

                if (!(sensors[0] is ITorqueSensor))
                {
                    return results;
                }

                var i = 0;
                foreach (var s in sensors)
                {
                    ITorqueSensor ts = (ITorqueSensor)s;
                    results[i] = ts.LateralLimitForce;
                    ++i;
                }
                return results;
            }
        }

        /// <summary>
        /// Same structure as LongitudinalForceLoadLimit, reading each sensor's bending limit force.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.BendingTorqueLoadLimit
        {
            get
            {
                List<double> results = new List<double>() { double.NaN };
                if (this is eAxleMM)
                {
                    results.Add(double.NaN);
                }

                IReadOnlyList<IBaseSensor> sensors;
                if (Sensors == null || !Sensors.TryGetValue(PWSignalType.Torque, out sensors) || sensors.Count == 0)
                {
                    return results;
                }

                if (!(sensors[0] is ITorqueSensor))
                {
                    return results;
                }

                var i = 0;
                foreach (var s in sensors)
                {
                    ITorqueSensor ts = (ITorqueSensor)s;
                    results[i] = ts.BendingLimitForce;
                    ++i;
                }
                return results;
            }
        }

        /// <summary>
        /// Precision per digital speed channel only. Unlike PulsesPerRotation, analog speed
        /// channels add no NaN slot, so this list can be shorter than the speed side count.
        /// </summary>
        IReadOnlyList<double> IMUSettingsMechanical.SpeedPrecision
        {
            get
            {
                List<double> results = new List<double>();

                if (ConfigSetup == null)
                {
                    return results;
                }

                List<IPWChannel> channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigSpeed, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        results.Add(double.NaN);
                    }
                    else if (!(channels[i] is IPWDigitalSpeedChannel))
                    {
                        results.Add(double.NaN);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWDigitalSpeedChannel).Precision);
                    }
                }
                return results;
            }
        }

        /// <summary>
        /// Prescaling per digital torque channel. It is 1 for null or mismatched entries, and
        /// analog channels get no slot. ValidateSideMUMeasuringTime uses it as the numerator of the
        /// minimum measuring time.
        /// </summary>
        IReadOnlyList<int> IMUSettingsMechanical.FrequencyPrescaling
        {
            get
            {
                List<int> results = new List<int>();

                if (ConfigSetup == null)
                {
                    return results;
                }

                List<IPWChannel> channels = (List<IPWChannel>)ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
                for (int i = 0; i < channels.Count; i++)
                {
                    if (channels[i] == null)
                    {
                        // Missing or non-digital channels use prescaling 1, so the measuring time
                        // formula still gets a valid numerator.
                        results.Add(1);
                    }
                    else if (!(channels[i] is IPWDigitalTorqueChannel))
                    {
                        results.Add(1);
                    }
                    else
                    {
                        results.Add((channels[i] as IPWDigitalTorqueChannel).FrequencyPrescaling);
                    }
                }
                return results;
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Rebuilds the resolved sensors and their names from the mechanical setup. It resets user
        /// settings for sides whose sensor changed, then revalidates. SignalType limits the torque
        /// reset step: Torque or None runs it, and Speed alone skips it.
        /// </summary>
        protected override void UpdateSensors(PWSignalType SignalType = PWSignalType.None)
        {
            // A missing setup clears both dictionaries. GetMUSensorStatus then reports NoSensor
            // for every side.
            if(ConfigSetup == null)
            {
                Sensors = null;
                SensorsNames = null;
                // Without a setup, all per-side user settings go back to their defaults. The share
                // flags and torque ranges are kept.
                m_IrregularStress = new List<double>() { 10.0, 10.0 }; ;
                m_UseDefaultValue = new List<bool>() { true, true }; ;
                m_LongitudinalForceMaxLoad = new List<double>() { 0.0, 0.0 };
                m_LateralForceMaxLoad = new List<double>() { 0.0, 0.0 }; ;
                m_BendingTorqueMaxLoad = new List<double>() { 0.0, 0.0 }; ;
                m_SensorAccuracy = new Dictionary<PWSignalType, IReadOnlyList<string>>
                {
                    { PWSignalType.Torque, new List<string>() { string.Empty, string.Empty } },
                    { PWSignalType.Speed, new List<string>() { string.Empty, string.Empty}}
                };
                // Validation still runs, so old sensor problems and flags are cleared or reported
                // for the empty state.
                ValidateSensorsForMU();
                return;
            }

            var config = ConfigSetup as IPWMechanicalConfigSetup;
            // A setup that is not mechanical leaves Sensors, names and settings untouched, and no
            // validation runs.
            if (config == null)
            {
                return;
            }

            // Captured before the dictionaries are replaced, so each side can be compared with its
            // previous sensor name.
            var oldSensorsNames = this.SensorsNames;
            // Sensors are built using the stored accuracy lists. GetSensorsFromNames writes into
            // those lists, so they are updated here as a side effect.
            Sensors = new Dictionary<PWSignalType, IReadOnlyList<IBaseSensor>>
            {
                { PWSignalType.Torque, GetSensorsFromNames(config.TorqueSensors, (List<string>)m_SensorAccuracy[PWSignalType.Torque]) },
                { PWSignalType.Speed, GetSensorsFromNames(config.SpeedSensors, (List<string>)m_SensorAccuracy[PWSignalType.Speed]) }
            };
            // Names are stored as given by the setup, including names that resolve to no catalogue
            // sensor. This lets GetMUSensorStatus tell a missing sensor from one without MU data.
            SensorsNames = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                { PWSignalType.Torque, config.TorqueSensors },
                { PWSignalType.Speed, config.SpeedSensors }
            };

            // A Speed-only update skips the per-side torque reset below, but it still rebuilds
            // both dictionaries.
            if (SignalType == PWSignalType.Torque || SignalType == PWSignalType.None)
            {
                if (SensorsNames.TryGetValue(PWSignalType.Torque, out IReadOnlyList<string> sensors))
                {
                    // Example: old names ["A", "B"] and new names ["A", "C"] reset only index 1,
                    // so side 1 keeps its entered values.
                    for (int i = 0; i < sensors.Count; ++i)
                    {
                        // On the first update there are no earlier names to compare with, so the
                        // stored settings are kept unchanged.
                        if (oldSensorsNames == null)
                        {
                            break;
                        }

                        // Per-side parasitic-load settings are reset only where the sensor name on
                        // that side changed. Sides whose sensor stayed the same keep the values
                        // the user entered.
                        if (!oldSensorsNames.TryGetValue(PWSignalType.Torque, out IReadOnlyList<string> oldSensors) ||
                             oldSensors.Count <= i || sensors.Count == 0 || !string.Equals(oldSensors[i], sensors[i]))
                        {
                            (m_IrregularStress as List<double>)[i] = 10.0;
                            (m_UseDefaultValue as List<bool>)[i] = true;
                            (m_LongitudinalForceMaxLoad as List<double>)[i] = 0.0;
                            (m_LateralForceMaxLoad as List<double>)[i] = 0.0;
                            (m_BendingTorqueMaxLoad as List<double>)[i] = 0.0;
                        }
                    }
                }
                else
                {
                    // With no torque sensor entry at all, every torque-related user setting goes
                    // back to its default, and both share flags go back to unset.
                    m_ShareWorkingRange = null;
                    m_IrregularStress = new List<double>() { 10.0, 10.0 }; ;
                    m_UseDefaultValue = new List<bool>() { true, true }; ;
                    m_LongitudinalForceMaxLoad = new List<double>() { 0.0, 0.0 }; ;
                    m_LateralForceMaxLoad = new List<double>() { 0.0, 0.0 }; ;
                    m_BendingTorqueMaxLoad = new List<double>() { 0.0, 0.0 }; ;
                    m_ShareParasiticLoad = null;
                }
            }
            // Runs after every rebuild, so problems and flags always reflect the current sensors.
            ValidateSensorsForMU();
        }
        /// <summary>
        /// Rebuilds the recorder type and recorder name lists for torque and speed from the setup
        /// channels, then validates them. Both are cleared first, so the no-setup path validates
        /// against null.
        /// </summary>
        protected override void UpdateRecorder()
        {
            MURecorders = null;
            RecordersName = null;
            if (ConfigSetup == null)
            {
                ValidateMURecorders();
                return;
            }

            // Torque recorder slots follow the same order as NominalTorque, digital channels then
            // analog. Side indexes therefore refer to the same channel in both lists.
            List<RecorderType> torqueRecorders = new List<RecorderType>();
            List<string> torqueRecordersName = new List<string>();
            var channels = ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
            for (int i = 0; i < channels.Count; i++)
            {
                if (channels[i] != null)
                {
                    // The channel's recorder name is mapped to a RecorderType, and the raw name is
                    // kept in parallel for display.
                    torqueRecorders.Add(GetRecorderTypeForMechanical(channels[i].RecorderType));
                    torqueRecordersName.Add(channels[i].RecorderType);
                }
                else
                {
                    // A missing channel keeps its slot with no recorder, so side indexes stay
                    // aligned.
                    torqueRecorders.Add(RecorderType.None_);
                    torqueRecordersName.Add(string.Empty);
                }
            }
            channels = ConfigSetup.GetChannels(PWChannelType.AnalogTorque, true);
            for (int i = 0; i < channels.Count; i++)
            {
                if (channels[i] != null)
                {
                    torqueRecorders.Add(GetRecorderTypeForMechanical(channels[i].RecorderType));
                    torqueRecordersName.Add(channels[i].RecorderType);
                }
                else
                {
                    torqueRecorders.Add(RecorderType.None_);
                    torqueRecordersName.Add(string.Empty);
                }
            }

            // Speed slots follow digital speed channels, then analog speed channels.
            List<RecorderType> speedRecorders = new List<RecorderType>();
            List<string> speedRecordersName = new List<string>();
            channels = ConfigSetup.GetChannels(PWChannelType.DigSpeed, true);
            for (int i = 0; i < channels.Count; i++)
            {
                if (channels[i] != null)
                {
                    speedRecorders.Add(GetRecorderTypeForMechanical(channels[i].RecorderType));
                    speedRecordersName.Add(channels[i].RecorderType);
                }
                else
                {
                    // A missing speed channel defaults to frequency recorder 1, not to no
                    // recorder.
                    speedRecorders.Add(RecorderType.FreqRecorder1_);
                    speedRecordersName.Add(string.Empty);
                }
            }
            channels = ConfigSetup.GetChannels(PWChannelType.AnalogSpeed, true);
            for (int i = 0; i < channels.Count; i++)
            {
                if (channels[i] != null)
                {
                    speedRecorders.Add(GetRecorderTypeForMechanical(channels[i].RecorderType));
                    speedRecordersName.Add(channels[i].RecorderType);
                }
                else
                {
                    speedRecorders.Add(RecorderType.FreqRecorder1_);
                    speedRecordersName.Add(string.Empty);
                }
            }

            // Each list has one entry per channel, including null channels. Validation loops
            // therefore visit every configured slot.
            MURecorders = new Dictionary<PWSignalType, IReadOnlyList<RecorderType>>
            {
                { PWSignalType.Torque, torqueRecorders },
                { PWSignalType.Speed, speedRecorders }
            };

            RecordersName = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                { PWSignalType.Torque, torqueRecordersName },
                { PWSignalType.Speed, speedRecordersName }
            };

            // Validation runs on both the normal path and the early return, so stale recorder
            // problems never remain.
            ValidateMURecorders();
        }

        /// <summary>
        /// Checks that every recorder side of torque and speed has a valid recorder and an
        /// MU-capable sensor. The number of sides comes from the recorder lists, not from the
        /// sensor lists. It returns false when a setup or recorders are missing, or when any side
        /// fails.
        /// </summary>
        protected override bool ValidateSensorsForMU()
        {
            bool ValidateSensorsForMULong = true;
            if (!((IPWMeasurementMethod)this).OptionalFormulas.Contains(PWOptionalFormulas.FastPowerFormulas))
            {
                ValidateSensorsForMULong = false;
            }

            // Removes the problems this method owns before checking, so a passing run leaves none
            // behind.
            RemoveProblem(ProblemType.MUSensorTorqueMissing);
            RemoveProblem(ProblemType.MUSensorSpeedMissing);
            RemoveProblem(ProblemType.MUSensorTorqueHasNoMU);
            RemoveProblem(ProblemType.MUSensorSpeedHasNoMU);

            // The sensor flags are cleared first. Each failing signal then sets its own flag, with
            // the first failing side stopping that signal's loop.
            ValidMUSettings &= ~MUErrors.ValidateSensors;
            ValidMUSettings &= ~MUErrors.ValidateSensors2;

            // Returns false without setting a sensor flag or reporting anything, because the
            // recorder validation already covers this state.
            if (ConfigSetup == null || MURecorders == null)
            {
                return false;
            }

            bool failInValidation = false;

            IReadOnlyList<RecorderType> torqueRecorders;
            if (MURecorders.TryGetValue(PWSignalType.Torque, out torqueRecorders))
            {
                for (int i = 0; i < torqueRecorders.Count; ++i)
                {
                    ProblemType? invalidReason;
                    // Sides are passed one-based. Example: index 0 checks side 1.
                    if (!ValidatePhaseSideMUSensor(PWSignalType.Torque, i + 1, out invalidReason))
                    {
                        if (ValidateSensorsForMULong)
                        {
                            // invalidReason is set for every failing case reached with Torque or
                            // Speed, so Value is available here.
                            ReportProblem(invalidReason.Value);
                        }

                        failInValidation = true;
                        // ValidateSensors marks a torque failure, and ValidateSensors2 below marks
                        // a speed failure.
                        ValidMUSettings |= MUErrors.ValidateSensors;
                        break;
                    }
                }
            }

            IReadOnlyList<RecorderType> speedRecorders;
            if (MURecorders.TryGetValue(PWSignalType.Speed, out speedRecorders))
            {
                for (int i = 0; i < speedRecorders.Count; ++i)
                {
                    ProblemType? invalidReason;
                    if (!ValidatePhaseSideMUSensor(PWSignalType.Speed, i + 1, out invalidReason))
                    {
                        if (ValidateSensorsForMULong)
                        {
                            ReportProblem(invalidReason.Value);
                        }

                        failInValidation = true;
                        ValidMUSettings |= MUErrors.ValidateSensors2;
                        break;
                    }
                }
            }

            // Torque and speed are checked on their own, so both flags can be set in a single
            // pass.
            return failInValidation ? false : true;
        }
        /// <summary>
        /// Checks one side of one signal. It tests the recorder first, then the sensor status, and
        /// maps NoSensor and NoMU to the matching Torque or Speed problem. For any other signal
        /// type, Reason stays null even when the result is false. The callers in this class pass
        /// only Torque and Speed.
        /// </summary>
        public override bool ValidatePhaseSideMUSensor(PWSignalType SignalType, int PhaseSide, out ProblemType? Reason)
        {
            Reason = null;
            // A side with an invalid recorder fails before its sensor status is checked, and the
            // recorder's reason is returned.
            if (!ValidatePhaseSideMURecorder(SignalType, PhaseSide, out Reason))
            {
                return false;
            }

            // Only NoSensor and NoMU fail. MUfound passes, and so does any other status value.
            var sensorStatus = GetMUSensorStatus(SignalType, PhaseSide);
            if (sensorStatus == MUSensorStatus.NoSensor)
            {
                if (SignalType == PWSignalType.Torque)
                {
                    Reason = ProblemType.MUSensorTorqueMissing;
                }
                else if (SignalType == PWSignalType.Speed)
                {
                    Reason = ProblemType.MUSensorSpeedMissing;
                }
                return false;
            }
            else if (sensorStatus == MUSensorStatus.NoMU)
            {
                if (SignalType == PWSignalType.Torque)
                {
                    Reason = ProblemType.MUSensorTorqueHasNoMU;
                }
                else if (SignalType == PWSignalType.Speed)
                {
                    Reason = ProblemType.MUSensorSpeedHasNoMU;
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Validates the base settings, then per side the torque working range, the parasitic load
        /// and the measuring time. For each group it stops at the first failing side, so at most
        /// one problem per group is reported.
        /// </summary>
        protected override bool ValidateMUSettings()
        {
            bool ValidateMUSettingsLong = true;
            // Without FastPowerFormulas, validation still runs and sets flags and return values,
            // but no problems are reported and earlier MU problems are cleared.
            if (!((IPWMeasurementMethod)this).OptionalFormulas.Contains(PWOptionalFormulas.FastPowerFormulas))
            {
                ValidateMUSettingsLong = false;
                // Leftover MU problems are cleared so that none stay visible while reporting is
                // off.
                CleanMUProblems();
            }

            // Resetting to Validate clears every error flag before the checks below set them
            // again. The sensor and recorder flags are also cleared here, even though this method
            // does not set them.
            ValidMUSettings = MUErrors.Validate;

            bool failInValidation = false;
            // The base check's result is combined, but the base does not stop the checks below.
            if (!base.ValidateMUSettings())
            {
                failInValidation = true;
            }

            // Clears this group's problems before checking, so a side that now passes leaves
            // nothing behind.
            RemoveProblem(ProblemType.MUSettingRangeToLarge);
            RemoveProblem(ProblemType.MUSettingRangeOutOfBounds);
            RemoveProblem(ProblemType.MUSettingRangeSetup);

            // Reading these properties here fills any unset range with NaN, so the side check then
            // reports a range setup problem.
            if (MaxTorqueRange != null && MinTorqueRange != null)
            {
                for (int i = 0; i < MaxTorqueRange.Count; ++i)
                {
                    ProblemType? invalidReason;
                    // ValidateSideMUWorkingRange also sets or clears the TorqueRange flag for the
                    // side it checks.
                    if (!ValidateSideMUWorkingRange(i + 1, out invalidReason))
                    {
                        if (ValidateMUSettingsLong)
                        {
                            ReportProblem(invalidReason.Value);
                        }

                        failInValidation = true;
                        break;
                    }
                }
            }
            else
            {
                if (ValidateMUSettingsLong)
                {
                    ReportProblem(ProblemType.MUSettingRangeSetup);
                }

                failInValidation = true;
            }

            // Parasitic-load problems are cleared before the stress check, in the same way as the
            // range problems above.
            RemoveProblem(ProblemType.MUSettingLoadPerformance);

            if (m_IrregularStress != null)
            {
                // The loop runs over MaxTorqueRange.Count and not over the stress list, so the two
                // lists are expected to have the same number of sides.
                for (int i = 0; i < MaxTorqueRange.Count; ++i)
                {
                    ProblemType? invalidReason;
                    // Only a NaN stress fails. Values such as 0 or negative numbers pass.
                    if (!ValidateSideMUParasiticLoad(i + 1, out invalidReason))
                    {
                        if (ValidateMUSettingsLong)
                        {
                            ReportProblem(invalidReason.Value);
                        }
                        failInValidation = true;
                        break;
                    }
                }
            }
            else
            {
                if (ValidateMUSettingsLong)
                {
                    ReportProblem(ProblemType.MUSettingLoadPerformance);
                }
                failInValidation = true;
            }

            // Measuring-time problems are cleared here, before the loop below rechecks each side.
            RemoveProblem(ProblemType.MUSettingMeasuringTime);
            // Reading TorqueSensorFrequency looks up every digital torque sensor on each pass, and
            // the count includes analog torque channels as well.
            for (int i = 0; i < ((IMUSettingsMechanical)this).TorqueSensorFrequency.Count; ++i)
            {
                ProblemType? invalidReason;
                double minMeasuringTime;
                // A failing side returns the computed minimum, which is passed to the problem
                // report as its value.
                if (!ValidateSideMUMeasuringTime(i + 1, out invalidReason, out minMeasuringTime))
                {
                    if (ValidateMUSettingsLong)
                    {
                        ReportProblem(invalidReason.Value, minMeasuringTime);
                    }
                    failInValidation = true;
                    break;
                }
            }

            // False if the base check or any group failed.
            return failInValidation ? false : true;
        }
        /// <summary>
        /// Checks that torque and speed each have at least one recorder slot and that every slot
        /// holds a valid recorder. ValidateRecorders marks torque failures, and ValidateRecorders2
        /// marks speed failures.
        /// </summary>
        protected override bool ValidateMURecorders()
        {
            bool validateMURecordersLong = true;
            if (!((IPWMeasurementMethod)this).OptionalFormulas.Contains(PWOptionalFormulas.FastPowerFormulas))
            {
                validateMURecordersLong = false;
            }

            RemoveProblem(ProblemType.MURecorderTorqueMissing);
            RemoveProblem(ProblemType.MURecorderSpeedMissing);

            // Both recorder flags are cleared first, so only failures found in this pass stay set.
            ValidMUSettings &= ~MUErrors.ValidateRecorders;
            ValidMUSettings &= ~MUErrors.ValidateRecorders2;

            // A missing setup or missing recorders is reported as a missing torque recorder only.
            if (ConfigSetup == null || MURecorders == null)
            {
                if (validateMURecordersLong)
                {
                    ReportProblem(ProblemType.MURecorderTorqueMissing);
                }

                ValidMUSettings |= MUErrors.ValidateRecorders;
                return false;                
            }

            // A signal key missing from MURecorders is skipped and does not count as a failure.
            bool failInValidation = false;

            IReadOnlyList<RecorderType> torqueRecorders;
            if (MURecorders.TryGetValue(PWSignalType.Torque, out torqueRecorders))
            {
                // An empty recorder list is flagged here. The loop below then does nothing for it.
                if (torqueRecorders.Count == 0)
                {
                    if (validateMURecordersLong)
                    {
                        ReportProblem(ProblemType.MURecorderTorqueMissing);
                    }
                    failInValidation = true;
                    ValidMUSettings |= MUErrors.ValidateRecorders;
                }

                // The first failing side ends the torque loop. The speed loop below still runs, so
                // both flags can be set.
                for (int i = 0; i < torqueRecorders.Count; ++i)
                {
                    ProblemType? invalidReason;
                    if (!ValidatePhaseSideMURecorder(PWSignalType.Torque, i + 1, out invalidReason))
                    {
                        if (validateMURecordersLong)
                        {
                            ReportProblem(invalidReason.Value);
                        }

                        failInValidation = true;
                        ValidMUSettings |= MUErrors.ValidateRecorders;
                        break;
                    }
                }
            }

            IReadOnlyList<RecorderType> speedRecorders;
            if (MURecorders.TryGetValue(PWSignalType.Speed, out speedRecorders))
            {
                // Example: an empty speed list reports MURecorderSpeedMissing and sets
                // ValidateRecorders2, and the loop below does nothing.
                if (speedRecorders.Count == 0)
                {
                    if (validateMURecordersLong)
                    {
                        ReportProblem(ProblemType.MURecorderSpeedMissing);
                    }
                    failInValidation = true;
                    ValidMUSettings |= MUErrors.ValidateRecorders2;
                }

                for (int i = 0; i < speedRecorders.Count; ++i)
                {
                    ProblemType? invalidReason;
                    if (!ValidatePhaseSideMURecorder(PWSignalType.Speed, i + 1, out invalidReason))
                    {
                        if (validateMURecordersLong)
                        {
                            ReportProblem(invalidReason.Value);
                        }
                        failInValidation = true;
                        ValidMUSettings |= MUErrors.ValidateRecorders2;
                        break;
                    }
                }
            }
            return failInValidation ? false : true;
        }

        /// <summary>
        /// Removes every problem type that the sensor and settings validations in this class can
        /// report, then lets the base remove its own. ValidateMUSettings calls it when
        /// FastPowerFormulas is off.
        /// </summary>
        public override void CleanMUProblems()
        {
            RemoveProblem(ProblemType.MUSensorTorqueMissing);
            RemoveProblem(ProblemType.MUSensorSpeedMissing);
            RemoveProblem(ProblemType.MUSensorTorqueHasNoMU);
            RemoveProblem(ProblemType.MUSensorSpeedHasNoMU);

            RemoveProblem(ProblemType.MUSettingRangeToLarge);
            RemoveProblem(ProblemType.MUSettingRangeOutOfBounds);
            RemoveProblem(ProblemType.MUSettingRangeSetup);
            RemoveProblem(ProblemType.MUSettingLoadPerformance);
            RemoveProblem(ProblemType.MUSettingMeasuringTime);

            base.CleanMUProblems();
        }

        /// <summary>
        /// Classifies one side of one signal as NoSensor, NoMU or MUfound. It compares resolved
        /// sensors with their names. Example: torque side 2 with sensors [s1] and names ["a", "b"]
        /// gives NoMU, because a name exists without a resolved sensor.
        /// </summary>
        protected override MUSensorStatus GetMUSensorStatus(PWSignalType SignalType, int PhaseSide)
        {
            // Signal types other than torque and speed have no MU data here.
            if (SignalType != PWSignalType.Torque && SignalType != PWSignalType.Speed)
            {
                return MUSensorStatus.NoMU;
            }

            // If both dictionaries are null, no sensors are configured at all. If only one of them
            // is null, names exist without resolved sensors, or the other way round.
            if (Sensors == null && SensorsNames == null)
            {
                return MUSensorStatus.NoSensor;
            }

            if (Sensors == null && SensorsNames != null)
            {
                return MUSensorStatus.NoMU;
            }

            if (Sensors != null && SensorsNames == null)
            {
                return MUSensorStatus.NoMU;
            }

            // Only digital torque and speed signals have measurement-uncertainty data, so analog
            // channels always report NoMU.
            if (SignalType == PWSignalType.Torque && !TorqueIsDigital)
            {
                return MUSensorStatus.NoMU;
            }
            else if (SignalType == PWSignalType.Speed && !SpeedIsDigital)
            {
                return MUSensorStatus.NoMU;
            }

            // PhaseSide is one-based, while the lists are zero-based.
            var side = PhaseSide - 1;
            if (Sensors.TryGetValue(SignalType, out IReadOnlyList<IBaseSensor> sensors))
            {
                if (SensorsNames.TryGetValue(SignalType, out IReadOnlyList<string> sensorsNames))
                {
                    // The side is one-based. A name with no matching catalogue sensor counts as
                    // NoMU, not as a missing sensor.
                    if (sensors.Count < PhaseSide && sensorsNames.Count < PhaseSide)
                    {
                        return MUSensorStatus.NoSensor;
                    }
                    else if (sensors.Count < PhaseSide && sensorsNames.Count >= PhaseSide)
                    {
                        return MUSensorStatus.NoMU;
                    }
                    else if (sensors.Count >= PhaseSide && sensorsNames.Count < PhaseSide)
                    {
                        return MUSensorStatus.NoSensor;
                    }
                    else if (sensors[side] == null && string.IsNullOrEmpty(sensorsNames[side]))
                    {
                        return MUSensorStatus.NoSensor;
                    }
                    else if (sensors[side] == null && !string.IsNullOrEmpty(sensorsNames[side]))
                    {
                        return MUSensorStatus.NoMU;
                    }
                    else if (sensors[side] != null && !string.IsNullOrEmpty(sensorsNames[side]))
                    {
                        return MUSensorStatus.MUfound;
                    }
                }
                else
                {
                    return MUSensorStatus.NoSensor;
                }
            }
            else
            {
                // Names exist for this signal but no resolved sensor list does, so a non-empty
                // name counts as NoMU.
                if (SensorsNames.TryGetValue(SignalType, out IReadOnlyList<string> sensorsNames))
                {
                    if (sensorsNames.Count < PhaseSide)
                    {
                        return MUSensorStatus.NoSensor;
                    }

                    if (string.IsNullOrEmpty(sensorsNames[side]))
                    {
                        return MUSensorStatus.NoSensor;
                    }
                    else
                    {
                        return MUSensorStatus.NoMU;
                    }
                }
                else
                {
                    return MUSensorStatus.NoSensor;
                }
            }
            // Reached only when the sensor and the name disagree in a way not covered above, such
            // as a sensor present while its name is empty.
            return MUSensorStatus.NoSensor;
        }
        /// <summary>
        /// Keeps the fast sample rate current when the hardware rate changes after construction.
        /// </summary>
        protected override void OnSampleRateUpdated(double newSampleRate)
        {
            AcquisitionSampleRateFast = newSampleRate; //Fast
        }
        /// <summary>
        /// Builds the power uncertainty providers for the current averaging mode. Each listed mode
        /// adds a relative provider and then an absolute provider built on it, so the list holds
        /// two entries, relative first. The formula fields must already be built, because they are
        /// passed in as data providers.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            List<IPWDataProvider> providers = new List<IPWDataProvider>();

            // Each averaging mode uses its own relative uncertainty provider. In the averaging
            // modes, the absolute value scales the mean power, not the instantaneous power. A mode
            // not listed here returns an empty list.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.OnlyInstantaneous)
            {
                // Instantaneous mode uses the provider that takes only the active power, with no
                // mean power input.
                MechanicalMUDataProviderRel powerMUDataProvider = new MechanicalMUDataProviderRel((activePower as IPWDataProvider),
                                                                                                      (_torque as IPWDataProvider),
                                                                                                      (_speed as IPWDataProvider),
                                                                                                      (_cycleFreq as IPWDataProvider),
                                                                                                      this, 1);
                providers.Add(powerMUDataProvider);
                IPWMUDataProvider powerMU = new MUDataProviderAbs(activePower as IPWDataProvider, powerMUDataProvider);
                providers.Add(powerMU);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.DoubleAveraging || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.OnlyCycle)
            {
                // In these two modes, the mean mechanical power formula is the first input, and
                // the absolute value below also scales that mean.
                IPWMUDataProvider powerMUDataProvider = new AverageMechanicalMUDataProviderRel((_power_mech_mean as IPWDataProvider),
                                                                                               (activePower as IPWDataProvider),
                                                                                               (_torque as IPWDataProvider),
                                                                                               (_speed as IPWDataProvider),
                                                                                               (_cycleFreq as IPWDataProvider),
                                                                                               this, 1);
                providers.Add(powerMUDataProvider);
                IPWMUDataProvider powerMU = new MUDataProviderAbs(_power_mech_mean as IPWDataProvider, powerMUDataProvider);
                providers.Add(powerMU);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.CycleOnly || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.ZeroAveraging)
            {
                // In these modes, instantaneous power is passed as both the average and the active
                // power.
                IPWMUDataProvider powerMUDataProvider = new AverageMechanicalMUDataProviderRel((activePower as IPWDataProvider),
                                                                                               (activePower as IPWDataProvider),
                                                                                               (_torque as IPWDataProvider),
                                                                                               (_speed as IPWDataProvider),
                                                                                               (_cycleFreq as IPWDataProvider),
                                                                                               this, 1);
                providers.Add(powerMUDataProvider);
                IPWMUDataProvider powerMU = new MUDataProviderAbs(activePower as IPWDataProvider, powerMUDataProvider);
                providers.Add(powerMU);
            }

            return providers;
        }

        /// <summary>
        /// Writes the MU user settings, the accuracy lists, the cycle master source and, for
        /// digital speed methods, the pole pair count. The keys must match the serialization
        /// constructor.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The range fields are written as stored, so a range that was never read or set is
            // saved as null.
            info.AddValue(serMUUserSettings_MinTorqueRange, m_MinTorqueRange, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_MaxTorqueRange, m_MaxTorqueRange, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_ShareWorkingRange, m_ShareWorkingRange, typeof(bool?));
            info.AddValue(serMUUserSettings_LongitudinalForceMaxLoad, m_LongitudinalForceMaxLoad, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_LateralForceMaxLoad, m_LateralForceMaxLoad, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_BendingTorqueMaxLoad, m_BendingTorqueMaxLoad, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_IrregularStress, m_IrregularStress, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_UseDefaultValue, m_UseDefaultValue, typeof(IReadOnlyList<bool>));
            info.AddValue(serMUUserSettings_ShareParasiticLoad, m_ShareParasiticLoad, typeof(bool?));

            // Both keys are present after the field initialiser, the serialization constructor and
            // UpdateSensors, so indexing them here does not miss.
            info.AddValue(serMUUserSettings_SensorAccuracy_Torque, m_SensorAccuracy[PWSignalType.Torque], typeof(IReadOnlyList<string>));
            info.AddValue(serMUUserSettings_SensorAccuracy_Speed, m_SensorAccuracy[PWSignalType.Speed], typeof(IReadOnlyList<string>));


            // If no cycle master formula exists yet, the value that was loaded is saved again, so
            // a source name survives a load and save with no rebuild.
            var cmiDS = _loadedCycleMasterInstDataSource;
            if (_cycle_master_inst != null)
            {
                // When the cycle master is not an ISourceNamesProvider, this saves null.
                cmiDS = (_cycle_master_inst as ISourceNamesProvider)?.DataSourceName;
            }
            info.AddValue(serCycleMasterInstDataSource, cmiDS);

            // Same runtime type test as in the serialization constructor, so load and save agree
            // on whether the count exists.
            if (this is IPWMechanicalMeasurementMethodDigitalSpeed)
            {
                info.AddValue(serDigitalSpeedSettings_PolePairs, _nrPolePairs);
            }

        }

        /// <summary>
        /// Mirrors a pole pair change made on the setup into this method, so the alias and
        /// listeners see it. The base handler runs afterwards for every property name.
        /// </summary>
        protected override void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NrPolePairs":
                    // The configuration setup is the source here. The setter writes the same value
                    // back, but it returns early because nothing changed, so this cannot loop.
                    NrPolePairs = (ConfigSetup as IPWMechanicalConfigSetup).NrPolePairs;
                    break;
            }
            base.OnConfigSetupPropertyChanged(sender, e);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Maps a sensor name and an accuracy code to a catalogue torque sensor. A null or empty
        /// name returns null. A name that matches no rule, or a T12 name with a code other than U,
        /// W or S, also returns null.
        /// </summary>
        IBaseSensor GetSensorFromName(string sensorName, string sensorAccuracy = "U")
        {
            if (string.IsNullOrEmpty(sensorName))
            {
                return null;
            }

            // Declared as TorqueSensor because both matching rules look up the torque sensor
            // catalogue.
            TorqueSensor sensor = null;
            // An empty accuracy falls back to "U". An unknown code for a T12 leaves the sensor
            // null, and so does any name that matches neither T12 nor T40B.
            if (string.IsNullOrEmpty(sensorAccuracy))
            {
                sensorAccuracy = "U";
            }

            // Matching is by substring, so any name that contains T12 maps to one of the T12HP
            // catalogue entries.
            if (sensorName.Contains("T12"))
            {
                // The empty-string test here never matches, because the empty case was replaced by
                // "U" above.
                if (string.IsNullOrEmpty(sensorAccuracy) || sensorAccuracy.Equals("U"))
                {
                    sensor = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
                }
                else if (sensorAccuracy.Equals("W"))
                {
                    sensor = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-w Accurate");
                }
                else if (sensorAccuracy.Equals("S"))
                {
                    sensor = TorqueSensors.Instance.GetTorqueSensorByName("T12HP - Standard");
                }
            }
            else if (sensorName.Contains("T40B"))
            {
                // T40B names ignore the accuracy code entirely.
                sensor = TorqueSensors.Instance.GetTorqueSensorByName("T40B");
            }
            return sensor;
        }
        /// <summary>
        /// Resolves each name to a sensor, keeping one entry per name and adding null where nothing
        /// matches. It normalises the accuracy list and copies the side's nominal torque into each
        /// resolved sensor. The accuracy list and NominalTorque are indexed by the same position,
        /// so each must have at least as many entries as there are names. A null name list returns
        /// null instead of an empty list.
        /// </summary>
        IReadOnlyList<IBaseSensor> GetSensorsFromNames(IReadOnlyList<string> sensorNames, List<string> sensorAccuracy)
        {
            var sensors = new List<IBaseSensor>();
            if(sensorNames == null)
            {
                return null;
            }
            int i = 0;
            foreach (var sensorName in sensorNames)
            {
                // The accuracy list is normalised in place. T12 sensors default to "U", and every
                // other sensor has its accuracy cleared.
                if(sensorName.Contains("T12") && string.IsNullOrEmpty(sensorAccuracy[i]))
                {
                    // Example: a T12 name with an empty code becomes "U", so it resolves to the U
                    // catalogue entry and the stored setting shows "U".
                    sensorAccuracy[i] = "U";
                }
                else if(!sensorName.Contains("T12"))
                {
                    // Only T12 sensors carry an accuracy choice, so any code stored for another
                    // sensor is dropped.
                    sensorAccuracy[i] = string.Empty;
                }
                var sensor = GetSensorFromName(sensorName, sensorAccuracy[i]);
                // NominalTorque is rebuilt from ConfigSetup on each pass, and entry i is the same
                // side in torque channel order.
                if (sensor != null && sensor is TorqueSensor)
                {
                    (sensor as TorqueSensor).NominalTorque = NominalTorque[i];
                }
                sensors.Add(sensor);
                ++i;
            }
            return sensors;
        }

        /// <summary>
        /// Validates the torque working range of one side, in order: missing lists, NaN limits,
        /// bounds against nominal torque, spread against span, then inversion. The TorqueRange flag
        /// is cleared at the start and set on the first failing check, so it describes only this
        /// side.
        /// </summary>
        public bool ValidateSideMUWorkingRange(int Side, out ProblemType? Reason)
        {
            Reason = null;

            var side = Side - 1;

            // Because ValidateMUSettings stops at the first failing side, the flag is left set by
            // that side. After a clean loop, the last side clears it.
            ValidMUSettings &= ~MUErrors.TorqueRange;
            if (MaxTorqueRange == null || MinTorqueRange == null)
            {
                Reason = ProblemType.MUSettingRangeSetup;
                ValidMUSettings |= MUErrors.TorqueRange;
                return false;
            }

            // Reading MaxTorqueRange and MinTorqueRange fills them with NaN the first time, so
            // unset ranges end up here and count as setup problems.
            if (double.IsNaN(MaxTorqueRange[side]) || double.IsNaN(MinTorqueRange[side]))
            {
                Reason = ProblemType.MUSettingRangeSetup;
                ValidMUSettings |= MUErrors.TorqueRange;
                return false;
            }

            // The larger magnitude of the two limits must not exceed the nominal torque. Example:
            // min -50, max 120, nominal 100 gives 120 / 100 = 1.2, which is out of bounds. A NaN
            // nominal makes both comparisons false and lets the range pass.
            if ((Math.Max(Math.Abs(MaxTorqueRange[side]), Math.Abs(MinTorqueRange[side])) / NominalTorque[side]) > 1.0 ||
                (Math.Max(Math.Abs(MaxTorqueRange[side]), Math.Abs(MinTorqueRange[side])) / NominalTorque[side]) < 0.0)
            {
                Reason = ProblemType.MUSettingRangeOutOfBounds;
                ValidMUSettings |= MUErrors.TorqueRange;
                return false;
            }

            // The spread is compared with the configured span. Example: -50 to 120 is a spread of
            // 170, too large for a span of 150. A null TorqueSpan makes the lifted comparison
            // false, so the check passes.
            var diff = MaxTorqueRange[side] - MinTorqueRange[side];
            if (diff > TorqueSpan)
            {
                Reason = ProblemType.MUSettingRangeToLarge;
                ValidMUSettings |= MUErrors.TorqueRange;
                return false;
            }

            // This inversion check comes after the spread check. An inverted range gives a
            // negative spread, which the spread check lets through, so it is caught here.
            if (MinTorqueRange[side] > MaxTorqueRange[side])
            {
                Reason = ProblemType.MUSettingRangeSetup;
                ValidMUSettings |= MUErrors.TorqueRange;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the stress value of one side is present and not NaN. The ParasiticLoad flag
        /// is cleared at the start and set again on failure.
        /// </summary>
        public bool ValidateSideMUParasiticLoad(int Side, out ProblemType? Reason)
        {
            Reason = null;
            var side = Side - 1;
            ValidMUSettings &= ~MUErrors.ParasiticLoad;

            if (m_IrregularStress == null)
            {
                Reason = ProblemType.MUSettingLoadPerformance;
                ValidMUSettings |= MUErrors.ParasiticLoad;
                return false;
            }

            // The side index is not range-checked, so the stress list needs an entry for each side
            // that ValidateMUSettings visits.
            if (double.IsNaN(m_IrregularStress[side]))
            {
                Reason = ProblemType.MUSettingLoadPerformance;
                ValidMUSettings |= MUErrors.ParasiticLoad;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the configured measuring time of one torque side is at least the minimum the
        /// sensor allows. On failure, it returns that minimum in MinMeasuringTime so it can appear
        /// in the problem report. A side with no valid torque sensor passes, and MinMeasuringTime
        /// stays NaN.
        /// </summary>
        public bool ValidateSideMUMeasuringTime(int Side, out ProblemType? Reason, out double MinMeasuringTime)
        {
            Reason = null;
            MinMeasuringTime = double.NaN;
            var side = Side - 1;

            // Cleared on entry, so a side that passes or is skipped leaves the flag clear.
            ValidMUSettings &= ~MUErrors.MeasuringTime;

            // A side whose torque sensor or recorder is already invalid is not checked here. That
            // failure is reported by the sensor and recorder validation instead, so it is not
            // reported twice.
            if (!ValidatePhaseSideMUSensor(PWSignalType.Torque, Side, out _))
            {
                return true;
            }

            // TorqueSensorFrequency, FrequencyPrescaling and the channel list are counted
            // separately. Each must reach this side before it is indexed.
            if (((IMUSettingsMechanical)this).TorqueSensorFrequency.Count <= side)
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }

            if (((IMUSettingsMechanical)this).FrequencyPrescaling.Count <= side)
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }

            // Read again here instead of through a property, because the channel's sensor name is
            // needed for the lookup.
            var channels = ConfigSetup.GetChannels(PWChannelType.DigTorque, true);
            if (channels.Count <= side)
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }

            if (channels[side] == null)
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }

            double zeroSensitivity;
            double actualSensitivity;

            // The same lookup as in TorqueSensorFrequency, repeated here to get both
            // sensitivities, not only the zero value.
            var sensor = SensorManager.Instance.GetSensorByUniqueName(channels[side].Sensor);
            if (sensor != null && sensor is Sensor)
            {
                (sensor as Sensor).GetZeroSensitivity(out zeroSensitivity, out actualSensitivity);
            }
            else
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }

            // Minimum measuring time is the prescaler divided by the gap between zero and actual
            // sensitivity. Example: prescaling 4 with sensitivities 60000 and 40000 gives 4 /
            // 20000 = 0.0002. Equal sensitivities divide by zero and yield infinity or NaN.
            MinMeasuringTime = ((IMUSettingsMechanical)this).FrequencyPrescaling[side] / (zeroSensitivity - actualSensitivity);

            // A NaN minimum never compares greater, so it passes this check. MeasurementTime has
            // one entry per digital torque channel first, so index side lines up with the digital
            // channel list read above.
            if (MinMeasuringTime > ((IMUSettingsMechanical)this).MeasurementTime[side])
            {
                Reason = ProblemType.MUSettingMeasuringTime;
                ValidMUSettings |= MUErrors.MeasuringTime;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the resolved torque and speed sensors after an accuracy change. It does nothing
        /// until UpdateSensors has created a torque entry. It neither touches SensorsNames nor runs
        /// validation.
        /// </summary>
        protected void UpdateSensorAccuracy()
        {
            if(ConfigSetup == null || Sensors == null || !Sensors.TryGetValue(PWSignalType.Torque, out var sensors))
            {
                return;
            }

            var config = ConfigSetup as IPWMechanicalConfigSetup;
            if (config == null)
            {
                return;
            }

            // The accuracy lists are passed again, so GetSensorsFromNames normalises any codes the
            // new dictionary contains.
            Sensors[PWSignalType.Torque] = GetSensorsFromNames(config.TorqueSensors, (List<string>)m_SensorAccuracy[PWSignalType.Torque]);
            Sensors[PWSignalType.Speed] = GetSensorsFromNames(config.SpeedSensors, (List<string>)m_SensorAccuracy[PWSignalType.Speed]);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Drops the formula handles so they can be rebuilt. Setters and providers that read these
        /// fields then see null.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _power_mech = null;
            _torque = null;
            _speed = null;
            _instantaneousTimeConstant_alias = null;

            _speed_mean = null;
            _torque_mean = null;
            _power_mech_mean = null;

            _speed_stddev = null;
            _torque_stddev = null;
            _power_mech_stddev = null;

            _speed_fluctuation_mean = null;
            _torque_fluctuation_mean = null;
            _power_mech_fluctuation_mean = null;

            _speed_fluctuation_stddev = null;
            _torque_fluctuation_stddev = null;
            _power_mech_fluctuation_stddev = null;

            _cycle_detect_inst = null;
            _cycle_UseRTFDB_inst = null;
            _cycle_master_inst = null;

            _cycleFreq = null;
            // All formula references are cleared. Setters that update aliases then skip the update
            // until the formulas are built again.
            _pole_pairs = null;
        }
        /// <summary>
        /// Passes the current handles to the shared static routine, so derived classes can reuse
        /// the same routine with their own formulas, then runs the base update.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationProperties(ConfigSetup as IPWMechanicalConfigSetup,
                                      _power_mech,
                                      _speed,
                                      _torque,
                                      _instantaneousTimeConstant_alias,
                                      _power_mech_mean,
                                      _speed_mean,
                                      _torque_mean,
                                      _power_mech_stddev,
                                      _speed_stddev,
                                      _torque_stddev,
                                      _power_mech_fluctuation_mean,
                                      _speed_fluctuation_mean,
                                      _torque_fluctuation_mean,
                                      _power_mech_fluctuation_stddev,
                                      _speed_fluctuation_stddev,
                                      _torque_fluctuation_stddev,
                                      _cycle_detect_inst,
                                      _cycle_UseRTFDB_inst,
                                      _cycle_master_inst);
            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// Only torque ripple and fast power formulas are offered here. AddTorqueRippleOperations
        /// returns early when this list exists and lacks TorqueRipplePerformance.
        /// </summary>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            List<PWOptionalFormulas> results = new List<PWOptionalFormulas>();
            results.Add(PWOptionalFormulas.TorqueRipplePerformance);
            results.Add(PWOptionalFormulas.FastPowerFormulas);
            return results;
        }
        
        /// <summary>
        /// Applies display settings to the mechanical formulas. The raw power, the time constant
        /// alias and the cycle master get explicit settings. The mean, standard deviation and
        /// fluctuation outputs copy from their raw signal, then the fluctuation outputs have their
        /// storage unblocked.
        /// </summary>
        protected static void UpdateOperationProperties(IPWMechanicalConfigSetup config,
                                                       IPWFormulaInput power_mech,
                                                       IPWFormulaInput speed,
                                                       IPWFormulaInput torque,
                                                       IPWFormulaInput instantaneousTimeConstant_alias,
                                                       IPWFormulaInput power_mech_mean,
                                                       IPWFormulaInput speed_mean,
                                                       IPWFormulaInput torque_mean,
                                                       IPWFormulaInput power_mech_stddev,
                                                       IPWFormulaInput speed_stddev,
                                                       IPWFormulaInput torque_stddev,
                                                       IPWFormulaInput power_mech_fluctuation_mean,
                                                       IPWFormulaInput speed_fluctuation_mean,
                                                       IPWFormulaInput torque_fluctuation_mean,
                                                       IPWFormulaInput power_mech_fluctuation_stddev,
                                                       IPWFormulaInput speed_fluctuation_stddev,
                                                       IPWFormulaInput torque_fluctuation_stddev,
                                                       IPWFormulaInput cycle_detect_inst,
                                                       IPWFormulaInput cycle_UseRTFDB_inst,
                                                       IPWFormulaInput cycle_master_inst)
        {
            // Mechanical power is labelled "Nm/s". The mean, standard deviation and fluctuation
            // outputs below inherit their settings from the raw signals.
            GenericFormulaHelper.SetOperationProperties(power_mech, "Nm/s", true, PowerWizardColors.POWER_MECH_1, 1.0);
            // The time constant alias is labelled in seconds.
            GenericFormulaHelper.SetOperationProperties(instantaneousTimeConstant_alias, "s", true, PowerWizardColors.INSTANTANEOUS_TIME, 1.0);
            // The cycle master has no unit label.
            GenericFormulaHelper.SetOperationProperties(cycle_master_inst, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1.0);

            // Speed and torque are not set here, so their copies take whatever the raw formulas
            // already carry. Power is set above before its copies, so the copies see "Nm/s".
            GenericFormulaHelper.CopyOperationProperties(speed_mean, speed);
            GenericFormulaHelper.CopyOperationProperties(torque_mean, torque);
            GenericFormulaHelper.CopyOperationProperties(power_mech_mean, power_mech);

            // The standard deviation outputs copy from the raw signals in the same way as the
            // means.
            GenericFormulaHelper.CopyOperationProperties(speed_stddev, speed);
            GenericFormulaHelper.CopyOperationProperties(torque_stddev, torque);
            GenericFormulaHelper.CopyOperationProperties(power_mech_stddev, power_mech);

            GenericFormulaHelper.CopyOperationProperties(speed_fluctuation_mean, speed);
            GenericFormulaHelper.CopyOperationProperties(torque_fluctuation_mean, torque);
            // The false flag is passed only for the power fluctuation outputs, while speed and
            // torque use the default.
            GenericFormulaHelper.CopyOperationProperties(power_mech_fluctuation_mean, power_mech, false);

            // Same pattern for the fluctuation standard deviations, with the false flag passed
            // again for power only.
            GenericFormulaHelper.CopyOperationProperties(speed_fluctuation_stddev, speed);
            GenericFormulaHelper.CopyOperationProperties(torque_fluctuation_stddev, torque);
            GenericFormulaHelper.CopyOperationProperties(power_mech_fluctuation_stddev, power_mech, false);

            // The null-conditional lets formulas that were never created pass null through to the
            // unblocker.
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(power_mech_fluctuation_mean?.RealTimeExpression);

            // Only the six fluctuation outputs are unblocked here. The plain means and standard
            // deviations are not.
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(power_mech_fluctuation_stddev?.RealTimeExpression);
        }

        /// <summary>
        /// Applies display settings to the five torque ripple outputs. Mean, max and min are shown
        /// in Nm with the flag false, while relative ripple in percent and absolute ripple take the
        /// flag true. Storage is unblocked only for mean, max and min.
        /// </summary>
        protected static void UpdateOperationPropertiesTorqueRipple(IPWMechanicalConfigSetup config,
                                               IPWFormulaInput torqueRipple_mean,
                                               IPWFormulaInput torqueRipple_max,
                                               IPWFormulaInput torqueRipple_min,
                                               IPWFormulaInput torqueRipple_rel,
                                               IPWFormulaInput torqueRipple_abs)
        {
            GenericFormulaHelper.SetOperationProperties(torqueRipple_mean, "Nm", false, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_max, "Nm", false, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_min, "Nm", false, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_rel, "%", true, PowerWizardColors.EFF, 1.0);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_abs, "Nm", true, PowerWizardColors.EFF, 1.0);

            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_max?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_min?.RealTimeExpression);
        }

        /// <summary>
        /// Groups torque, speed, mechanical power and cycle frequency, in that order, into one main
        /// meter setup entry and appends it to the caller's list.
        /// </summary>
        protected void AddSingleMechanicalMainMeterConfigSetups(IPWFormulaInput M,
                                                                IPWFormulaInput n,
                                                                IPWFormulaInput P_mech,
                                                                IPWFormulaInput cycleFreq,
                                                                ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            // A new info object is created on each call, so repeated calls add separate entries.
            MainMeterConfigSetupInfo mainMeterConfigInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.SingleMechanicalMainMeter);
            mainMeterConfigInfo.AddDataProvider(M as IPWDataProvider);
            mainMeterConfigInfo.AddDataProvider(n as IPWDataProvider);
            mainMeterConfigInfo.AddDataProvider(P_mech as IPWDataProvider);
            mainMeterConfigInfo.AddDataProvider(cycleFreq as IPWDataProvider);

            // A null list is accepted and the info is dropped.
            mainMeterConfigSetupInfos?.Add(mainMeterConfigInfo);
        }

        /// <summary>
        /// Adds the torque ripple formulas inside a "Torque Ripple" region: alias mean, cycle max
        /// and min, absolute ripple as max minus min, and relative ripple in percent. Every out
        /// value is null when the helper or method is missing, or when ripple is not selected or
        /// not possible.
        /// </summary>
        internal static void AddTorqueRippleOperations(GenericFormulaHelper formulaHelper, IPWMeasurementMethod measurementMethod, string identifier, string groupName,
                                                       IPWFormulaInput rawTorque, IPWFormulaInput meanTorque, IPWFormulaInput cycleMaster,
                                                       List<IPWFormulaInput> intermediates,
                                                       out IPWFormulaInput torqueRipple_mean,
                                                       out IPWFormulaInput torqueRipple_max,
                                                       out IPWFormulaInput torqueRipple_min,
                                                       out IPWFormulaInput torqueRipple_rel,
                                                       out IPWFormulaInput torqueRipple_abs)
        {
            // Assigned first, so each early return hands back five nulls.
            torqueRipple_mean = null;
            torqueRipple_max = null;
            torqueRipple_min = null;
            torqueRipple_rel = null;
            torqueRipple_abs = null;

            if (formulaHelper == null)
            {
                return;
            }

            if (measurementMethod == null)
            {
                return;
            }

            // With a null OptionalFormulas, the comparison gives null, which is not true, so the
            // ripple formulas are still created.
            if (!measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.TorqueRipplePerformance) == true)
            {
                return;
            }

            var pof = measurementMethod.PossibleOptionalFormulas;
            // A null possible-formulas list does not block creation. Only an explicit list without
            // TorqueRipplePerformance does.
            if (pof != null && !pof.Contains(PWOptionalFormulas.TorqueRipplePerformance))
            {
                return;
            }

            // The region start here and the region end below bracket only the ripple formulas.
            formulaHelper.AddRegionStart("Torque Ripple");

            // The mean used for ripple is an alias of the mean torque, so the relative ripple
            // divides by the cycle mean.
            torqueRipple_mean = formulaHelper.AddAlias(identifier + ".TorqueRipple.M", groupName + ".TorqueRipple", meanTorque);
            // Max and min are taken over each cycle defined by cycleMaster, from the raw torque
            // signal, not the mean.
            torqueRipple_max = formulaHelper.AddCycleMax(identifier + ".TorqueRipple.M_max", groupName + ".TorqueRipple", rawTorque, cycleMaster);
            torqueRipple_min = formulaHelper.AddCycleMin(identifier + ".TorqueRipple.M_min", groupName + ".TorqueRipple", rawTorque, cycleMaster);
            // Absolute ripple is max minus min. Example: 110 and 90 give 20.
            torqueRipple_abs = formulaHelper.AddSubtract(identifier + ".TorqueRipple.M_ripple_abs", groupName + ".TorqueRipple", torqueRipple_max, torqueRipple_min);

            // Divide and abs are created without a name and are not added to the formula list
            // here.
            var divide = formulaHelper.CreateDivide(torqueRipple_abs, torqueRipple_mean);
            var abs = formulaHelper.CreateAbs(divide);
            // Relative ripple in percent. Example: max 110 and min 90 over a mean of 100 gives |20
            // / 100| * 100 = 20. A zero mean divides by zero.
            torqueRipple_rel = formulaHelper.AddMultiplication(identifier + ".TorqueRipple.M_ripple_rel", groupName + ".TorqueRipple", abs, new FormulaNumericalInput(100));

            // Divide and abs have no name of their own. They are handed back so the caller can
            // keep or release them along with the named formulas.
            intermediates.Add(divide);
            // intermediates must not be null once the checks above have passed.
            intermediates.Add(abs);

            formulaHelper.AddRegionEnd("Torque Ripple");

            // An equals-sign separator closes the ripple block in the generated output.
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
        }

        /// <summary>
        /// Builds the time constant alias and the instantaneous cycle master from the torque
        /// channel. It either computes the cycle interval directly or adds a selector between a
        /// stored source and a fresh detection. The out values for detection and selector are null
        /// on the direct path.
        /// </summary>
        protected void CreateInstantaneousCycleMaster(GenericFormulaHelper formulaHelper, IPWFormulaInput torqueChannel,
                out IPWFormulaInput instantaneousTimeConstant_alias,
                out IPWFormulaInput cycle_detect_inst,
                out IPWFormulaInput cycle_UseRTFDB_inst,
                out IPWFormulaInput cycle_master_inst)
        {
            formulaHelper.AddRegionStart("Instantaneous Cycle computation");
            formulaHelper.AddComment("START of Computing the cycle based signals");

            // The alias starts with the current time constant. The InstantaneousTimeConstant
            // setter updates it later through _instantaneousTimeConstant_alias, once the caller
            // stores the handle.
            instantaneousTimeConstant_alias = formulaHelper.AddAlias(Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant);
            // The cycle master that has already been built takes priority. Otherwise the data
            // source name loaded from saved settings is used.
            var cmiDS = (_cycle_master_inst != null ? (_cycle_master_inst as ISourceNamesProvider)?.DataSourceName : _loadedCycleMasterInstDataSource);
            // RTFDB output, or having no saved source, computes the cycle interval directly.
            // Otherwise a selector chooses between the stored cycle source and a fresh detection.
            if (formulaHelper.IsRTFDB || string.IsNullOrEmpty(cmiDS))
            {
                cycle_detect_inst = null;
                cycle_UseRTFDB_inst = null;
                // The direct path names its result Cycle_Master_inst, the same identifier the
                // selector uses on the other path.
                cycle_master_inst = formulaHelper.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstant_alias, torqueChannel);
            }
            else
            {
                // Detection is still built on this path, so the selector has a fresh result to
                // switch to.
                cycle_detect_inst = formulaHelper.AddCycleInterval(Identifier + ".Cycle_detect_inst", Identifier, instantaneousTimeConstant_alias, torqueChannel);
                // The generated output carries this note as a comment next to the selector alias.
                formulaHelper.AddComment("Set the following value to 0 if you want to redo cycle detect using FDB formulas");
                cycle_UseRTFDB_inst = formulaHelper.AddAlias(Identifier + ".Cycle_UseRTFDB_inst", Identifier, 1.0);
                // The selector value starts at 1, which picks the stored source cmiDS. Setting it
                // to 0 uses the recomputed detection.
                cycle_master_inst = formulaHelper.AddIF(Identifier + ".Cycle_Master_inst", Identifier, cycle_UseRTFDB_inst, cmiDS ?? "", cycle_detect_inst);
            }

            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Instantaneous Cycle computation");
        }
        /// <summary>
        /// Adds the pole pair alias ".npp" for DQ0 output. It uses the count passed in, not
        /// NrPolePairs, and leaves pole_pairs null when there is no helper.
        /// </summary>
        internal void AddPropertiesForDQ0(GenericFormulaHelper formulaHelper, string identifier, int polePairs, out IPWFormulaInput pole_pairs)
        {
            pole_pairs = null;

            if (formulaHelper == null)
            {
                return;
            }

            // The caller is expected to store this in _pole_pairs, so the NrPolePairs setter can
            // push later changes into it.
            pole_pairs = formulaHelper.AddAlias(identifier + ".npp", identifier, polePairs);
        }

        /// <summary>
        /// Returns true when any measurement point in the diagram has a DQ0 method with DQ0 output
        /// allowed, a mechanical reference angle, and a mechanical connector that points at this
        /// method's measurement point. The first match ends the search.
        /// </summary>
        internal bool CheckIfNppRequired()
        {
            bool requiresNnp = false;
            // The diagram's sorted measurement points are scanned, including the point that owns
            // this method.
            var mpList = ((IPWDiagram)Diagram).SortedMeasurementPoints;
            foreach (var mp in mpList)
            {
                // Only methods that implement IDQ0Settings are considered, and all others are
                // skipped.
                var dq0M = mp.MeasurementMethod as IDQ0Settings;
                if (dq0M != null)
                {
                    var dq0 = dq0M as IPWMeasurementMethod;
                    // A null OptionalFormulas or PossibleOptionalFormulas counts as allowing DQ0
                    // output.
                    if (dq0.OptionalFormulas?.Contains(PWOptionalFormulas.OutputInDQ0) != false && dq0.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.OutputInDQ0) != false && dq0M.IsMechanicalReferenceAngle)
                    {
                        // Pole pairs are needed only when a DQ0 method takes its mechanical
                        // reference from this measurement point.
                        if (dq0M.SelectedMechanicalConnectorProperties?.MechanicalConnector?.Identifier == this.ConfigSetup?.MeasurementMethod?.MeasurementPoint?.Identifier)
                        {
                            requiresNnp = true;
                            break;
                        }
                    }
                }
            }
            // False when no point matches or the diagram has no points.
            return requiresNnp;
        }
        #endregion
    }
}
