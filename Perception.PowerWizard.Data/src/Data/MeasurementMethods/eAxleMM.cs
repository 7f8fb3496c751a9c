/*
 * Builds and maintains the formula set for a two-sided mechanical measurement. For a left (A) and
 * a right (B) torque and speed pair it creates raw aliases, cycle-based torque and speed, and
 * mechanical power as 2 × π × M × n/60. It also adds averaging and fluctuation statistics and
 * torque-ripple values for each side, then sums both sides into total power and torque, halves the
 * speed sum and forms a speed difference. CreateFormulas picks one of four builders from whether
 * torque and speed are digital, stores every result in fields, styles them, deploys them and
 * returns the operations. Styling refresh, cleanup and the power data providers later reuse those
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Controls;
using Perception.Core.Extensions;
using System.Diagnostics.CodeAnalysis;

using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    // "4.1.3 MM_eAXLE.vi",

    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class eAxleMM : MechanicalMeasurementMethod, IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod
    {
        /// <summary>
        /// Speed-difference output, built by CreateFormulas from the right and left cycle speeds
        /// and stored here through StoreFormula. UpdateOperationPropertiesRTFDB restyles it with
        /// the total speed's unit and colour, and CleanupRTFDBFormulas sets it back to null.
        /// </summary>
        private IPWFormulaInput _speed_diff;
        /// <summary>
        /// Left (A) side inputs run from here through _activePower_left: raw torque and speed
        /// aliases, cycle torque and speed, an angle alias, instantaneous values and side power.
        /// Which ones get a value depends on the mode. All-analog leaves angle, torqueInst and
        /// speedInst null, and all-digital leaves speedRaw null.
        /// </summary>
        private IPWFormulaInput _torqueRaw_left;
        private IPWFormulaInput _speedRaw_left;
        private IPWFormulaInput _torque_left;
        private IPWFormulaInput _speed_left;
        private IPWFormulaInput _angle_left;
        private IPWFormulaInput _torqueInst_left;
        private IPWFormulaInput _speedInst_left;
        private IPWFormulaInput _activePower_left;
        /// <summary>
        /// Right (B) side counterparts of the left fields. They are filled by the second one-side
        /// builder call, which uses prefix B_side and suffix _2, and follow the same per-mode rules
        /// for which ones stay null.
        /// </summary>
        private IPWFormulaInput _torqueRaw_right;
        private IPWFormulaInput _speedRaw_right;
        private IPWFormulaInput _torque_right;
        private IPWFormulaInput _speed_right;
        private IPWFormulaInput _angle_right;
        private IPWFormulaInput _torqueInst_right;
        private IPWFormulaInput _speedInst_right;
        private IPWFormulaInput _activePower_right;
        /// <summary>
        /// Averaging-window means of torque, speed and power for each side. Styling copies each
        /// one's properties from its matching side value. CreatePowerMUDataProviders reads the two
        /// power means in the AverageSpecified and PowerMeanAverageSpecified modes.
        /// </summary>
        private IPWFormulaInput _torque_left_mean;
        private IPWFormulaInput _speed_left_mean;
        private IPWFormulaInput _activePower_left_mean;
        private IPWFormulaInput _torque_right_mean;
        private IPWFormulaInput _speed_right_mean;
        private IPWFormulaInput _activePower_right_mean;
        /// <summary>
        /// Averaging-window standard deviations for each side. Unlike the means, they are built
        /// with the diagram's Bessel compensation input, and they take their display properties
        /// from the matching side value.
        /// </summary>
        private IPWFormulaInput _torque_left_stddev;
        private IPWFormulaInput _speed_left_stddev;
        private IPWFormulaInput _activePower_left_stddev;
        private IPWFormulaInput _torque_right_stddev;
        private IPWFormulaInput _speed_right_stddev;
        private IPWFormulaInput _activePower_right_stddev;
        /// <summary>
        /// Fluctuation-window means for each side. Their real-time expressions get storage
        /// unblocked in UpdateOperationPropertiesTorqueSpeed, and the two power entries copy their
        /// properties with an extra false argument that torque and speed do not pass.
        /// </summary>
        private IPWFormulaInput _torque_left_fluctuation_mean;
        private IPWFormulaInput _speed_left_fluctuation_mean;
        private IPWFormulaInput _activePower_left_fluctuation_mean;
        private IPWFormulaInput _torque_right_fluctuation_mean;
        private IPWFormulaInput _speed_right_fluctuation_mean;
        private IPWFormulaInput _activePower_right_fluctuation_mean;
        /// <summary>
        /// Fluctuation-window standard deviations, styled and unblocked in the same way as the
        /// fluctuation means above. Each builder creates them with the diagram's fluctuation Bessel
        /// compensation input.
        /// </summary>
        private IPWFormulaInput _torque_left_fluctuation_stddev;
        private IPWFormulaInput _speed_left_fluctuation_stddev;
        private IPWFormulaInput _activePower_left_fluctuation_stddev;
        private IPWFormulaInput _torque_right_fluctuation_stddev;
        private IPWFormulaInput _speed_right_fluctuation_stddev;
        private IPWFormulaInput _activePower_right_fluctuation_stddev;
        /// <summary>
        /// Torque-ripple outputs per side, filled by AddTorqueRippleOperations from the side's raw
        /// torque, its cycle torque and the shared cycle input. Mean, max and min are styled in Nm
        /// with the side's torque colour, relative ripple in % and absolute ripple in Nm.
        /// </summary>
        private IPWFormulaInput _torqueRipple_mean_left;
        private IPWFormulaInput _torqueRipple_max_left;
        private IPWFormulaInput _torqueRipple_min_left;
        private IPWFormulaInput _torqueRipple_rel_left;
        private IPWFormulaInput _torqueRipple_abs_left;
        private IPWFormulaInput _torqueRipple_mean_right;
        private IPWFormulaInput _torqueRipple_max_right;
        private IPWFormulaInput _torqueRipple_min_right;
        private IPWFormulaInput _torqueRipple_rel_right;
        private IPWFormulaInput _torqueRipple_abs_right;

        /// <summary>
        /// Shared list of helper inputs that get no field of their own, such as the speed/60 terms,
        /// pulse aliases, the speed sum and ripple helpers. CreateFormulas and every one-side
        /// builder append to this same list object. Between builds, only CleanupRTFDBFormulas
        /// empties it, so without a cleanup the list keeps the inputs of earlier builds.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        /// <summary>
        /// Passes the method info, hardware manager and parent to the base together with an initial
        /// requirement built from (2, false, true). The two interface toggles later replace it with
        /// a six-argument requirement that gives separate analog and digital counts. The count 2
        /// matches the two sides, because every builder indexes channels [0] and [1].
        /// </summary>
        public eAxleMM(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(measurementMethodInfo, powerWizardChannelManager, parent,
            new MechanicalConfigurationSetupRequirements(2, false, true))
        {

        }

        /// <summary>
        /// Deserialization constructor for the [Serializable] pattern. Everything restored comes
        /// from the base, and this class reads nothing extra from the SerializationInfo, so its
        /// formula fields get values only through a later CreateFormulas.
        /// </summary>
        protected eAxleMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// Releases what CreateFormulas built. The intermediates list is disposed and emptied
        /// first, then every per-side, statistic and ripple field is set to null, and the base call
        /// clears the shared fields last. Afterwards UpdateOperationPropertiesRTFDB and
        /// CreatePowerMUDataProviders see nulls until the next build.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // Dispose has to run before Clear, because once the list is cleared it no longer
            // refers to the intermediate inputs. The ?. guards make both calls skip a null list.
            _intermediates?.Dispose();
            _intermediates?.Clear();
            // Nulling each field drops the references to the discarded build, so a later restyle
            // or provider creation cannot pick up an old input by mistake.
            _speed_diff = null;
            _torqueRaw_left = null;
            _speedRaw_left = null;
            _torque_left = null;
            _speed_left = null;
            _angle_left = null;
            _torqueInst_left = null;
            _speedInst_left = null;
            _activePower_left = null;
            _torqueRaw_right = null;
            _speedRaw_right = null;
            _torque_right = null;
            _speed_right = null;
            _angle_right = null;
            _torqueInst_right = null;
            _speedInst_right = null;
            _activePower_right = null;
            _torque_left_mean = null;
            _speed_left_mean = null;
            _activePower_left_mean = null;
            _torque_right_mean = null;
            _speed_right_mean = null;
            _activePower_right_mean = null;
            _torque_left_stddev = null;
            _speed_left_stddev = null;
            _activePower_left_stddev = null;
            _torque_right_stddev = null;
            _speed_right_stddev = null;
            _activePower_right_stddev = null;
            _torque_left_fluctuation_mean = null;
            _speed_left_fluctuation_mean = null;
            _activePower_left_fluctuation_mean = null;
            _torque_right_fluctuation_mean = null;
            _speed_right_fluctuation_mean = null;
            _activePower_right_fluctuation_mean = null;
            _torque_left_fluctuation_stddev = null;
            _speed_left_fluctuation_stddev = null;
            _activePower_left_fluctuation_stddev = null;
            _torque_right_fluctuation_stddev = null;
            _speed_right_fluctuation_stddev = null;
            _activePower_right_fluctuation_stddev = null;
            _torqueRipple_mean_left = null;
            _torqueRipple_max_left = null;
            _torqueRipple_min_left = null;
            _torqueRipple_rel_left = null;
            _torqueRipple_abs_left = null;
            _torqueRipple_mean_right = null;
            _torqueRipple_max_right = null;
            _torqueRipple_min_right = null;
            _torqueRipple_rel_right = null;
            _torqueRipple_abs_right = null;

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Text written into the block header comment of each one-side builder. It therefore
        /// appears once per side in the deployed formula list.
        /// </summary>
        string FormulaVersionInformation => "version 2019 08 23";

        /// <summary>
        /// Speed span from the setup. It is read only when speed is digital, to derive the speed
        /// display scaling. The hard cast throws when ConfigSetup is not a mechanical setup, and a
        /// null setup gives null through ?.
        /// </summary>
        private double? SpeedSpan => ((IPWMechanicalConfigSetup)ConfigSetup)?.SpeedSpan;

        private double? TorqueSpan => ((IPWMechanicalConfigSetup)ConfigSetup)?.TorqueSpan;

        private double? PowerSpan => SpeedSpan.HasValue && TorqueSpan.HasValue
            ? SpeedSpan * TorqueSpan / 2 : Double.NaN;

        private IReadOnlyList<double> GetMeasuringTimes()
        {
            if (ConfigSetup == null)
                return (new List<double> { double.NaN });

            var measuringList = new List<double> { double.NaN };
            var torqueChannels = ConfigSetup.GetChannels(PWChannelType.DigitalTorque).ToList();
            if (torqueChannels.Count == 0 || !(torqueChannels[0] is IPWDigitalTorqueChannel))
                return null;

            foreach (IPWDigitalTorqueChannel channel in torqueChannels)
            {
                measuringList.Add(channel.MeasuringTime);
            }
            return measuringList;
        }


        #region IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod

        /// <summary>
        /// Explicit interface implementation, so callers reach it only through
        /// IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod. Reading returns TorqueIsDigital.
        /// Setting the current value returns at once, so no requirement change and no notifications
        /// happen.
        /// </summary>
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque
        {
            get => TorqueIsDigital;
            set
            {
                if (value == TorqueIsDigital)
                    return;

                // Each side needs one torque and one speed channel. The chosen kind of each
                // therefore gets a count of 2 and the other kind 0. Speed keeps its current kind
                // while torque follows the new value.
                int numberOfTorqueAnalog_11Ch = 0;
                int numberOfTorqueDigital_11Ch = 0;
                int numberOfSpeedDigital_10Ch = 0;
                int numberOfSpeedAnalog_10Ch = 0;

                if (SpeedIsDigital)
                {
                    numberOfSpeedDigital_10Ch = 2;
                }
                else
                {
                    numberOfSpeedAnalog_10Ch = 2;
                }

                // Example: speed analog and value true give analog torque 0, analog speed 2,
                // digital torque 2 and digital speed 0, and the last requirement argument is
                // false.
                if (value)
                {
                    numberOfTorqueDigital_11Ch = 2;
                }
                else
                {
                    numberOfTorqueAnalog_11Ch = 2;
                }

                // All four counts go into ChangeSetupRequirements on every change, together with
                // false and a flag that is true only when digital speed channels are required.
                ChangeSetupRequirements(new MechanicalConfigurationSetupRequirements(numberOfTorqueAnalog_11Ch, numberOfSpeedAnalog_10Ch, numberOfTorqueDigital_11Ch, numberOfSpeedDigital_10Ch, false, numberOfSpeedDigital_10Ch > 0));
                // The notifications follow the requirement change in a fixed order: the property
                // itself, the optional formula list, then ConfigSetup. Handlers therefore run
                // after the new requirements are set.
                NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque));
                NotifyPropertyChanged(nameof(PossibleOptionalFormulas));
                NotifyPropertyChanged(nameof(ConfigSetup));

            }
        }

        /// <summary>
        /// Mirror of UseDigitalTorque for speed. The new value picks the speed kind, torque keeps
        /// its current kind, and setting the current value does nothing.
        /// </summary>
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed
        {
            get => SpeedIsDigital;
            set
            {
                if (value == SpeedIsDigital)
                    return;

                int numberOfTorqueAnalog_11Ch = 0;
                int numberOfTorqueDigital_11Ch = 0;
                int numberOfSpeedDigital_10Ch = 0;
                int numberOfSpeedAnalog_10Ch = 0;

                // Example: torque digital and value true give counts 0, 0, 2, 2 and a true last
                // argument. Switching speed back to analog gives 0, 2, 2, 0 and false.
                if (value)
                {
                    numberOfSpeedDigital_10Ch = 2;
                }
                else
                {
                    numberOfSpeedAnalog_10Ch = 2;
                }

                if (TorqueIsDigital)
                {
                    numberOfTorqueDigital_11Ch = 2;
                }
                else
                {
                    numberOfTorqueAnalog_11Ch = 2;
                }

                // Same requirement construction as the torque toggle, so either toggle yields one
                // requirement set that covers both sides and both quantities.
                ChangeSetupRequirements(new MechanicalConfigurationSetupRequirements(numberOfTorqueAnalog_11Ch, numberOfSpeedAnalog_10Ch, numberOfTorqueDigital_11Ch, numberOfSpeedDigital_10Ch, false, numberOfSpeedDigital_10Ch > 0));
                NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed));
                NotifyPropertyChanged(nameof(PossibleOptionalFormulas));
                NotifyPropertyChanged(nameof(ConfigSetup));
            }
        }

        #endregion

        protected override Control CreateConnectionDiagram()
        {
            // The connection diagram control receives this instance and so shows this method's
            // setup.
            return new eAxleMM_UserControl(this);
        }

        /// <summary>
        /// Reapplies units, colours and scaling to the inputs already stored in fields.
        /// SpeedIsDigital and SpeedSpan are read at call time, so a changed span changes the speed
        /// scaling without a rebuild. _torque and _speed are the base fields that CreateFormulas
        /// fills with the totals.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup,
                SpeedIsDigital, SpeedSpan, _torque, _speed, _speed_diff,
                _torqueRaw_left, _speedRaw_left, _torque_left, _speed_left, _angle_left,
                _torqueInst_left, _speedInst_left, _activePower_left,
                _torqueRaw_right, _speedRaw_right, _torque_right, _speed_right, _angle_right,
                _torqueInst_right, _speedInst_right, _activePower_right,
                _torque_left_mean, _speed_left_mean, _activePower_left_mean,
                _torque_right_mean, _speed_right_mean, _activePower_right_mean,
                _torque_left_stddev, _speed_left_stddev, _activePower_left_stddev,
                _torque_right_stddev, _speed_right_stddev, _activePower_right_stddev,
                _torque_left_fluctuation_mean, _speed_left_fluctuation_mean, _activePower_left_fluctuation_mean,
                _torque_right_fluctuation_mean, _speed_right_fluctuation_mean, _activePower_right_fluctuation_mean,
                _torque_left_fluctuation_stddev, _speed_left_fluctuation_stddev, _activePower_left_fluctuation_stddev,
                _torque_right_fluctuation_stddev, _speed_right_fluctuation_stddev, _activePower_right_fluctuation_stddev,
                _torqueRipple_mean_left, _torqueRipple_max_left, _torqueRipple_min_left, _torqueRipple_rel_left, _torqueRipple_abs_left,
                _torqueRipple_mean_right, _torqueRipple_max_right, _torqueRipple_min_right, _torqueRipple_rel_right, _torqueRipple_abs_right);
            // The base update runs after this class's inputs are styled and covers the base's own
            // stored inputs.
            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// Builds a relative provider for total power from one provider per side, plus an absolute
        /// provider that wraps it. Inputs are chosen by the global averaging mode, read from
        /// Preferences.Instance at call time, and modes outside the five handled ones yield an
        /// empty list. Each as IPWDataProvider gives null for a null field, so this relies on the
        /// fields CreateFormulas stored.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            var retVal = new List<IPWDataProvider>();
            // Specified mode works on instantaneous cycle values: each side's power, torque, speed
            // and the shared cycle frequency, with side numbers 1 for A and 2 for B.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Specified)
            {

                IPWMUDataProvider dataProvider_A = new MechanicalMUDataProviderRel(_activePower_left as IPWDataProvider, _torque_left as IPWDataProvider, _speed_left as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 1);
                IPWMUDataProvider dataProvider_B = new MechanicalMUDataProviderRel(_activePower_right as IPWDataProvider, _torque_right as IPWDataProvider, _speed_right as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 2);

                // The combined provider covers the total power passed in, with A listed before B.
                // The absolute provider wraps the combined one, and both are added to the result
                // in that order.
                var power = new MultiplePowerMUDataProviderRel(activePower as IPWDataProvider,  new List<IPWMUDataProvider>() { dataProvider_A, dataProvider_B }, this);
                var power_abs = new MUDataProviderAbs(activePower as IPWDataProvider, power);

                retVal.Add(power);
                retVal.Add(power_abs);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.AverageSpecified || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.PowerMeanAverageSpecified)
            {
                // Averaging modes pair each side's power mean with its instantaneous power, still
                // with side numbers 1 and 2 and the shared cycle frequency.
                IPWMUDataProvider dataProvider_A = new AverageMechanicalMUDataProviderRel(_activePower_left_mean as IPWDataProvider, _activePower_left as IPWDataProvider, _torque_left as IPWDataProvider, _speed_left as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 1);
                IPWMUDataProvider power_rel_A = new MUDataProviderAbs(_activePower_left_mean as IPWDataProvider, dataProvider_A);

                IPWMUDataProvider dataProvider_B = new AverageMechanicalMUDataProviderRel(_activePower_right_mean as IPWDataProvider, _activePower_right as IPWDataProvider, _torque_right as IPWDataProvider, _speed_right as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 2);
                IPWMUDataProvider power_rel_B = new MUDataProviderAbs(_activePower_right_mean as IPWDataProvider, dataProvider_B);

                // The total uses _power_mech_mean, which CreateFormulas stores from the averaging
                // mean of the summed power, alongside the instantaneous total passed in.
                var power = new AverageMultiplePowerMUDataProviderRel(_power_mech_mean as IPWDataProvider, activePower as IPWDataProvider, new List<IPWMUDataProvider>() { dataProvider_A, dataProvider_B }, this);
                var power_abs = new MUDataProviderAbs(_power_mech_mean as IPWDataProvider, power);

                retVal.Add(power);
                retVal.Add(power_abs);
            }
            else if(Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.MeanMeanAverageSpecified || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.MeanPowerAverageSpecified)
            {
                // These two modes pass each side's instantaneous power into both power slots, so
                // no mean input is used here.
                IPWMUDataProvider dataProvider_A = new AverageMechanicalMUDataProviderRel(_activePower_left as IPWDataProvider, _activePower_left as IPWDataProvider, _torque_left as IPWDataProvider, _speed_left as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 1);
                IPWMUDataProvider power_rel_A = new MUDataProviderAbs(_activePower_left as IPWDataProvider, dataProvider_A);

                IPWMUDataProvider dataProvider_B = new AverageMechanicalMUDataProviderRel(_activePower_right as IPWDataProvider, _activePower_right as IPWDataProvider, _torque_right as IPWDataProvider, _speed_right as IPWDataProvider, _cycleFreq as IPWDataProvider, this, 2);
                IPWMUDataProvider power_rel_B = new MUDataProviderAbs(_activePower_right as IPWDataProvider, dataProvider_B);

                // The total also passes the same instantaneous power into both slots, unlike the
                // AverageSpecified branch.
                var power = new AverageMultiplePowerMUDataProviderRel(activePower as IPWDataProvider, activePower as IPWDataProvider, new List<IPWMUDataProvider>() { dataProvider_A, dataProvider_B }, this);
                var power_abs = new MUDataProviderAbs(activePower as IPWDataProvider, power);

                retVal.Add(power);
                retVal.Add(power_abs);
            }
            // The list holds two providers, relative then absolute, for any handled mode, and none
            // otherwise.
            return retVal;
        }

        #region Formulas

        

        /// <summary>
        /// Static, so it touches only the inputs passed in. CreateFormulas calls it with fresh
        /// locals and UpdateOperationPropertiesRTFDB with stored fields. Per mode some inputs are
        /// null: speedRaw when speed is digital, angle and speedInst when speed is analog, and
        /// torqueInst when torque is analog.
        /// </summary>
        static void UpdateOperationPropertiesTorqueSpeed(IPWMechanicalConfigSetup config,
            bool speedIsDigital, double? speedSpan,
            IPWFormulaInput torque,
            IPWFormulaInput speed,
            IPWFormulaInput speed_diff,
            IPWFormulaInput torqueRaw_left,
            IPWFormulaInput speedRaw_left,
            IPWFormulaInput torque_left,
            IPWFormulaInput speed_left,
            IPWFormulaInput angle_left,
            IPWFormulaInput torqueInst_left,
            IPWFormulaInput speedInst_left,
            IPWFormulaInput activePower_left,
            IPWFormulaInput torqueRaw_right,
            IPWFormulaInput speedRaw_right,
            IPWFormulaInput torque_right,
            IPWFormulaInput speed_right,
            IPWFormulaInput angle_right,
            IPWFormulaInput torqueInst_right,
            IPWFormulaInput speedInst_right,
            IPWFormulaInput activePower_right,
            IPWFormulaInput torque_left_mean,
            IPWFormulaInput speed_left_mean,
            IPWFormulaInput activePower_left_mean,
            IPWFormulaInput torque_right_mean,
            IPWFormulaInput speed_right_mean,
            IPWFormulaInput activePower_right_mean,
            IPWFormulaInput torque_left_stddev,
            IPWFormulaInput speed_left_stddev,
            IPWFormulaInput activePower_left_stddev,
            IPWFormulaInput torque_right_stddev,
            IPWFormulaInput speed_right_stddev,
            IPWFormulaInput activePower_right_stddev,
            IPWFormulaInput torque_left_fluctuation_mean,
            IPWFormulaInput speed_left_fluctuation_mean,
            IPWFormulaInput activePower_left_fluctuation_mean,
            IPWFormulaInput torque_right_fluctuation_mean,
            IPWFormulaInput speed_right_fluctuation_mean,
            IPWFormulaInput activePower_right_fluctuation_mean,
            IPWFormulaInput torque_left_fluctuation_stddev,
            IPWFormulaInput speed_left_fluctuation_stddev,
            IPWFormulaInput activePower_left_fluctuation_stddev,
            IPWFormulaInput torque_right_fluctuation_stddev,
            IPWFormulaInput speed_right_fluctuation_stddev,
            IPWFormulaInput activePower_right_fluctuation_stddev,
            IPWFormulaInput torqueRipple_mean_left,
            IPWFormulaInput torqueRipple_max_left,
            IPWFormulaInput torqueRipple_min_left,
            IPWFormulaInput torqueRipple_rel_left,
            IPWFormulaInput torqueRipple_abs_left,
            IPWFormulaInput torqueRipple_mean_right,
            IPWFormulaInput torqueRipple_max_right,
            IPWFormulaInput torqueRipple_min_right,
            IPWFormulaInput torqueRipple_rel_right,
            IPWFormulaInput torqueRipple_abs_right)
        {
            // Both callers pass ConfigSetup through an as cast, so a null or non-mechanical setup
            // leaves every input unstyled.
            if (config == null)
                return;
            // Only digital speed gets scaled, to half the speed span, or 1000 / 2 = 500 when no
            // span is set. Example: a span of 6000 gives 3000, while analog speed keeps 1.0.
            double speedFormulaScaling = 1.0;
            if (speedIsDigital)
            {
                speedFormulaScaling = speedSpan.HasValue ?
                     (speedSpan.Value / 2) : (1000.0 / 2);
            }
            //----------------------- torque & speed -------------------------//

            GenericFormulaHelper.SetOperationProperties(torque, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
            // Total and difference speeds pass no scaling argument, unlike the per-side speeds
            // below, which all carry speedFormulaScaling.
            GenericFormulaHelper.SetOperationProperties(speed, "RPM", true, PowerWizardColors.RPM_1);
            GenericFormulaHelper.SetOperationProperties(speed_diff, "RPM", true, PowerWizardColors.RPM_1);

            //----------------------- torque & speed left/A ------------------------//
            GenericFormulaHelper.SetOperationProperties(torqueRaw_left, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1);
            // Raw aliases and angles pass RAW_DATA_DEFINER.ENABLE_RAW_DATA as the third argument
            // where the cycle values pass true. Raw, cycle and instantaneous speed all share the
            // same scaling.
            GenericFormulaHelper.SetOperationProperties(speedRaw_left, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, speedFormulaScaling);
            GenericFormulaHelper.SetOperationProperties(torque_left, "Nm", true, PowerWizardColors.TORQUE_1);
            GenericFormulaHelper.SetOperationProperties(speed_left, "RPM", true, PowerWizardColors.RPM_1, speedFormulaScaling);
            // The angle alias is the y_mech alias of the digital speed paths. It stays null when
            // speed is analog.
            GenericFormulaHelper.SetOperationProperties(angle_left, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1);
            GenericFormulaHelper.SetOperationProperties(torqueInst_left, "Nm", true, PowerWizardColors.TORQUE_1);
            GenericFormulaHelper.SetOperationProperties(speedInst_left, "RPM", true, PowerWizardColors.RPM_1, speedFormulaScaling);
            // Side power uses unit Nm/s and the first mechanical power colour. The right side
            // below repeats the pattern with the second set of torque, RPM, angle and power
            // colours.
            GenericFormulaHelper.SetOperationProperties(activePower_left, "Nm/s", true, PowerWizardColors.POWER_MECH_1);

            //----------------------- torque & speed right/B ------------------------//
            GenericFormulaHelper.SetOperationProperties(torqueRaw_right, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(speedRaw_right, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_2, speedFormulaScaling);
            GenericFormulaHelper.SetOperationProperties(torque_right, "Nm", true, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(speed_right, "RPM", true, PowerWizardColors.RPM_2, speedFormulaScaling);
            GenericFormulaHelper.SetOperationProperties(angle_right, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_2);
            GenericFormulaHelper.SetOperationProperties(torqueInst_right, "Nm", true, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(speedInst_right, "RPM", true, PowerWizardColors.RPM_2, speedFormulaScaling);
            // Right side power gets the second power colour, so the two sides stay apart in any
            // view using these colours.
            GenericFormulaHelper.SetOperationProperties(activePower_right, "Nm/s", true, PowerWizardColors.POWER_MECH_2);

            //----------------------- means ------------------------//
            GenericFormulaHelper.CopyOperationProperties(torque_left_mean, torque_left);
            GenericFormulaHelper.CopyOperationProperties(speed_left_mean, speed_left);
            GenericFormulaHelper.CopyOperationProperties(activePower_left_mean, activePower_left);

            GenericFormulaHelper.CopyOperationProperties(torque_right_mean, torque_right);
            GenericFormulaHelper.CopyOperationProperties(speed_right_mean, speed_right);
            GenericFormulaHelper.CopyOperationProperties(activePower_right_mean, activePower_right);

            //----------------------- standard deviations ------------------------//
            GenericFormulaHelper.CopyOperationProperties(torque_left_stddev, torque_left);
            GenericFormulaHelper.CopyOperationProperties(speed_left_stddev, speed_left);
            GenericFormulaHelper.CopyOperationProperties(activePower_left_stddev, activePower_left);

            GenericFormulaHelper.CopyOperationProperties(torque_right_stddev, torque_right);
            GenericFormulaHelper.CopyOperationProperties(speed_right_stddev, speed_right);
            GenericFormulaHelper.CopyOperationProperties(activePower_right_stddev, activePower_right);

            //----------------------- fluctuation means ------------------------//
            GenericFormulaHelper.CopyOperationProperties(torque_left_fluctuation_mean, torque_left);
            GenericFormulaHelper.CopyOperationProperties(speed_left_fluctuation_mean, speed_left);
            // Power fluctuation statistics pass an extra false to the copy. Torque and speed
            // fluctuation statistics use the two-argument form.
            GenericFormulaHelper.CopyOperationProperties(activePower_left_fluctuation_mean, activePower_left, false);

            GenericFormulaHelper.CopyOperationProperties(torque_right_fluctuation_mean, torque_right);
            GenericFormulaHelper.CopyOperationProperties(speed_right_fluctuation_mean, speed_right);
            GenericFormulaHelper.CopyOperationProperties(activePower_right_fluctuation_mean, activePower_right, false);

            //----------------------- fluctuation standard deviations ------------------------//
            GenericFormulaHelper.CopyOperationProperties(torque_left_fluctuation_stddev, torque_left);
            GenericFormulaHelper.CopyOperationProperties(speed_left_fluctuation_stddev, speed_left);
            GenericFormulaHelper.CopyOperationProperties(activePower_left_fluctuation_stddev, activePower_left, false);

            GenericFormulaHelper.CopyOperationProperties(torque_right_fluctuation_stddev, torque_right);
            GenericFormulaHelper.CopyOperationProperties(speed_right_fluctuation_stddev, speed_right);
            GenericFormulaHelper.CopyOperationProperties(activePower_right_fluctuation_stddev, activePower_right, false);

            // ------------------------ torque ripple ------------------------ //
            GenericFormulaHelper.SetOperationProperties(torqueRipple_mean_left, "Nm", false, PowerWizardColors.TORQUE_1);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_max_left, "Nm", false, PowerWizardColors.TORQUE_1);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_min_left, "Nm", false, PowerWizardColors.TORQUE_1);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_rel_left, "%", true, PowerWizardColors.EFF);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_abs_left, "Nm", true, PowerWizardColors.EFF);

            GenericFormulaHelper.SetOperationProperties(torqueRipple_mean_right, "Nm", false, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_max_right, "Nm", false, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_min_right, "Nm", false, PowerWizardColors.TORQUE_2);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_rel_right, "%", true, PowerWizardColors.EFF);
            GenericFormulaHelper.SetOperationProperties(torqueRipple_abs_right, "Nm", true, PowerWizardColors.EFF);

            // verarbeitung der Formeln (à 93003.5.vi)
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_mean_left?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_max_left?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_min_left?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_mean_right?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_max_right?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(torqueRipple_min_right?.RealTimeExpression);

            // verarbeitung der Formeln (à 93002.3.vi)
            FormulaSettingUnblocker.Instance.UnblockStorage(torque_left_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_left_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_left_fluctuation_mean?.RealTimeExpression);

            FormulaSettingUnblocker.Instance.UnblockStorage(torque_right_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_right_fluctuation_mean?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_right_fluctuation_mean?.RealTimeExpression);

            FormulaSettingUnblocker.Instance.UnblockStorage(torque_left_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_left_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_left_fluctuation_stddev?.RealTimeExpression);

            FormulaSettingUnblocker.Instance.UnblockStorage(torque_right_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(speed_right_fluctuation_stddev?.RealTimeExpression);
            FormulaSettingUnblocker.Instance.UnblockStorage(activePower_right_fluctuation_stddev?.RealTimeExpression);
        }

        /// <summary>
        /// Main build. It reads the digital flags, creates cycle formulas from the first torque
        /// channel, calls one mode builder, adds totals, stores every result, styles and tags them,
        /// and deploys the operations under Identifier. It returns a copy of the operations plus
        /// three main-meter setup infos. The setup must supply two channels of each kind the mode
        /// indexes.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
            Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower,
            out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The flags are captured once, and both the cycle channel choice and the builder
            // choice use these copies.
            bool speedIsDigital = SpeedIsDigital;
            bool torqueIsDigital = TorqueIsDigital;

            // The helper collects the operations in the order they are added. The using block
            // disposes it after Operations has been copied into the returned list.
            using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                // Same list object as _intermediates, so the Add below and every builder's
                // additions all go into the field's list.
                var intermediates = _intermediates;
                // intermediates
                IPWFormulaInput speed_diff = null;
                // Locals start null because each builder fills only the outputs of its mode. The
                // others reach StoreFormula and the styling step as null.
                IPWFormulaInput torqueRaw_left = null;
                IPWFormulaInput speedRaw_left = null;
                IPWFormulaInput torque_left = null;
                IPWFormulaInput speed_left = null;
                IPWFormulaInput angle_left = null;
                IPWFormulaInput torqueInst_left = null;
                IPWFormulaInput speedInst_left = null;
                IPWFormulaInput activePower_left = null;
                IPWFormulaInput torqueRaw_right = null;
                IPWFormulaInput speedRaw_right = null;
                IPWFormulaInput torque_right = null;
                IPWFormulaInput speed_right = null;
                IPWFormulaInput angle_right = null;
                IPWFormulaInput torqueInst_right = null;
                IPWFormulaInput speedInst_right = null;
                IPWFormulaInput activePower_right = null;
                IPWFormulaInput torque_left_mean = null;
                IPWFormulaInput speed_left_mean = null;
                IPWFormulaInput activePower_left_mean = null;
                IPWFormulaInput torque_right_mean = null;
                IPWFormulaInput speed_right_mean = null;
                IPWFormulaInput activePower_right_mean = null;
                IPWFormulaInput torque_left_stddev = null;
                IPWFormulaInput speed_left_stddev = null;
                IPWFormulaInput activePower_left_stddev = null;
                IPWFormulaInput torque_right_stddev = null;
                IPWFormulaInput speed_right_stddev = null;
                IPWFormulaInput activePower_right_stddev = null;
                IPWFormulaInput torque_left_fluctuation_mean = null;
                IPWFormulaInput speed_left_fluctuation_mean = null;
                IPWFormulaInput activePower_left_fluctuation_mean = null;
                IPWFormulaInput torque_right_fluctuation_mean = null;
                IPWFormulaInput speed_right_fluctuation_mean = null;
                IPWFormulaInput activePower_right_fluctuation_mean = null;
                IPWFormulaInput torque_left_fluctuation_stddev = null;
                IPWFormulaInput speed_left_fluctuation_stddev = null;
                IPWFormulaInput activePower_left_fluctuation_stddev = null;
                IPWFormulaInput torque_right_fluctuation_stddev = null;
                IPWFormulaInput speed_right_fluctuation_stddev = null;
                IPWFormulaInput activePower_right_fluctuation_stddev = null;
                IPWFormulaInput torqueRipple_mean_left = null;
                IPWFormulaInput torqueRipple_max_left = null;
                IPWFormulaInput torqueRipple_min_left = null;
                IPWFormulaInput torqueRipple_rel_left = null;
                IPWFormulaInput torqueRipple_abs_left = null;
                IPWFormulaInput torqueRipple_mean_right = null;
                IPWFormulaInput torqueRipple_max_right = null;
                IPWFormulaInput torqueRipple_min_right = null;
                IPWFormulaInput torqueRipple_rel_right = null;
                IPWFormulaInput torqueRipple_abs_right = null;

                // output
                IPWFormulaInput torque = null;
                IPWFormulaInput speed = null;
                IPWFormulaInput torque_mean = null;
                IPWFormulaInput speed_mean = null;
                IPWFormulaInput torque_stddev = null;
                IPWFormulaInput speed_stddev = null;

                //instantaneous
                IPWFormulaInput instantaneousTimeConstant_alias = null;
                // Instantaneous cycle-master inputs are set only in the three modes with a digital
                // channel. All-analog leaves all four null.
                IPWFormulaInput cycle_detect_inst = null;
                IPWFormulaInput cycle_UseRTFDB_inst = null;
                IPWFormulaInput cycle_master_inst = null;

                // Opening separator for the region deployed under Identifier. The cycle operations
                // and side blocks follow it.
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Initialised to null because the ?. call below skips its out assignments entirely
                // when cycleProvider is null.
                IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
                IPWFormulaInput cycleStart = null;
                IPWFormulaInput cycleFreq = null;

                // The cycle reference is always the first torque channel of the active kind, so
                // that list must have at least one entry. Both sides are averaged over this one
                // cycle, since each builder receives the same cycleIndex.
                IPWFormulaInput cycleChannel = torqueIsDigital
                    ? ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0]
                    : ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueSensor)[0];
                // With no cycle provider, cycleIndex is null and the builders get a null cycle
                // input. cycleFreq then stays null for the main-meter infos and the providers.
                IPWFormulaInput cycleIndex = cycleProvider?.GenerateFormulas(database, cycleChannel, out cycleOperations, out cycleStart, out cycleFreq);
                // The cycle operations enter the list before any side formula, so they come first
                // in the deployed region.
                formulaHelper.AddOperations(cycleOperations);

                // calc $(Identifier)_activePower (_1 and _2) & other Channels
                if (speedIsDigital && torqueIsDigital)
                {
                    // Both digital: builds the instantaneous master and both sides with
                    // pulse-channel aliases. The outputs include angle, torqueInst and speedInst
                    // but not speedRaw.
                    CreateFormulasAllDigital(formulaHelper, cycleIndex, 
                        out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out angle_left, out torqueInst_left, out speedInst_left,
                        out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out angle_right, out torqueInst_right, out speedInst_right,
                        out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                        out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                        out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                        out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                        out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                        out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                        out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                        out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                        out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left,
                        out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right,
                        out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
                }
                else if (!speedIsDigital && !torqueIsDigital)
                {
                    // Both analog: no instantaneous values. Each side yields raw torque and speed
                    // aliases, and the four cycle-master locals stay null.
                    CreateFormulasAllAnalog(formulaHelper, cycleIndex,
                        out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left,
                        out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right,
                        out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                        out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                        out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                        out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                        out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                        out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                        out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                        out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                        out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left,
                        out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right);
                }
                else if (!speedIsDigital && torqueIsDigital)
                {
                    // Digital torque with analog speed: torqueInst and speedRaw are set, while
                    // angle and speedInst stay null.
                    CreateFormulasDigitalTorqueAnalogSpeed(formulaHelper, cycleIndex,
                        out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left, out torqueInst_left,
                        out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right, out torqueInst_right,
                        out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                        out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                        out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                        out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                        out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                        out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                        out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                        out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                        out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left,
                        out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right,
                        out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
                }
                else
                {
                    // Remaining case, analog torque with digital speed: angle and speedInst are
                    // set, while torqueInst and speedRaw stay null.
                    CreateFormulasAnalogTorqueDigitalSpeed(formulaHelper, cycleIndex,
                        out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out angle_left, out speedInst_left,
                        out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out angle_right, out speedInst_right,
                        out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                        out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                        out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                        out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                        out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                        out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                        out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                        out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                        out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left,
                        out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right,
                        out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
                }

                #region Output-Formulas [Power, T_mech, n_mech]

                // The totals come after both side blocks, so each sum refers to side outputs that
                // already exist in the list.
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                formulaHelper.AddRegionStart("Differential totals");
                // Total power sums the two side powers under Identifier.P_mech. Example: 20 kNm/s
                // on A and 15 kNm/s on B give 35 kNm/s.
                activePower = formulaHelper.AddSum($"{Identifier}.P_mech", Identifier, activePower_left, activePower_right);
                // The averaging mean of total power, later stored as _power_mech_mean. Uses the
                // diagram's average time and sample inputs, or nulls without a diagram.
                var power_rel = formulaHelper.AddAverageMean(activePower, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

                // Total torque sums both sides under Identifier.M_total.
                torque = formulaHelper.AddSum($"{Identifier}.M_total", Identifier, torque_left, torque_right);
                // The speed sum gets no name of its own. Adding it to intermediates lets cleanup
                // release it with the other helpers.
                var speed_sum = formulaHelper.CreateSum(speed_left, speed_right);
                intermediates.Add(speed_sum);
                // Total speed is the mean of the two sides: left 1000 RPM and right 1200 RPM give
                // 2200 / 2 = 1100 RPM.
                speed = formulaHelper.AddDivide($"{Identifier}.n_total", Identifier, speed_sum, new FormulaNumericalInput(2));
                // The difference takes speed_right first and speed_left second, in AddSubtract's
                // operand order.
                speed_diff = formulaHelper.AddSubtract($"{Identifier}.n_diff", Identifier, speed_right, speed_left);
                formulaHelper.AddRegionEnd("Differential totals");

              
                // Hands the list to StoreFormula with its field by reference, although both
                // already point to the same list object.
                StoreFormula(ref _intermediates, intermediates, formulaHelper);

                // global creation
                StoreFormula(ref _speed_diff, speed_diff, formulaHelper);
                // Every result goes to StoreFormula, including the nulls for outputs the active
                // mode did not build.
                StoreFormula(ref _torqueRaw_left, torqueRaw_left, formulaHelper);
                StoreFormula(ref _speedRaw_left, speedRaw_left, formulaHelper);
                StoreFormula(ref _torque_left, torque_left, formulaHelper);
                StoreFormula(ref _speed_left, speed_left, formulaHelper);
                StoreFormula(ref _angle_left, angle_left, formulaHelper);
                StoreFormula(ref _torqueInst_left, torqueInst_left, formulaHelper);
                StoreFormula(ref _speedInst_left, speedInst_left, formulaHelper);
                StoreFormula(ref _activePower_left, activePower_left, formulaHelper);
                StoreFormula(ref _torqueRaw_right, torqueRaw_right, formulaHelper);
                StoreFormula(ref _speedRaw_right, speedRaw_right, formulaHelper);
                StoreFormula(ref _torque_right, torque_right, formulaHelper);
                StoreFormula(ref _speed_right, speed_right, formulaHelper);
                StoreFormula(ref _angle_right, angle_right, formulaHelper);
                StoreFormula(ref _torqueInst_right, torqueInst_right, formulaHelper);
                StoreFormula(ref _speedInst_right, speedInst_right, formulaHelper);
                StoreFormula(ref _activePower_right, activePower_right, formulaHelper);
                StoreFormula(ref _torque_left_mean, torque_left_mean, formulaHelper);
                StoreFormula(ref _speed_left_mean, speed_left_mean, formulaHelper);
                StoreFormula(ref _activePower_left_mean, activePower_left_mean, formulaHelper);
                StoreFormula(ref _torque_right_mean, torque_right_mean, formulaHelper);
                StoreFormula(ref _speed_right_mean, speed_right_mean, formulaHelper);
                StoreFormula(ref _activePower_right_mean, activePower_right_mean, formulaHelper);
                StoreFormula(ref _torque_left_stddev, torque_left_stddev, formulaHelper);
                StoreFormula(ref _speed_left_stddev, speed_left_stddev, formulaHelper);
                StoreFormula(ref _activePower_left_stddev, activePower_left_stddev, formulaHelper);
                StoreFormula(ref _torque_right_stddev, torque_right_stddev, formulaHelper);
                StoreFormula(ref _speed_right_stddev, speed_right_stddev, formulaHelper);
                StoreFormula(ref _activePower_right_stddev, activePower_right_stddev, formulaHelper);
                StoreFormula(ref _torque_left_fluctuation_mean, torque_left_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_left_fluctuation_mean, speed_left_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_left_fluctuation_mean, activePower_left_fluctuation_mean, formulaHelper);
                StoreFormula(ref _torque_right_fluctuation_mean, torque_right_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_right_fluctuation_mean, speed_right_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_right_fluctuation_mean, activePower_right_fluctuation_mean, formulaHelper);
                StoreFormula(ref _torque_left_fluctuation_stddev, torque_left_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_left_fluctuation_stddev, speed_left_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_left_fluctuation_stddev, activePower_left_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _torque_right_fluctuation_stddev, torque_right_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_right_fluctuation_stddev, speed_right_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_right_fluctuation_stddev, activePower_right_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _torqueRipple_mean_left, torqueRipple_mean_left, formulaHelper);
                StoreFormula(ref _torqueRipple_max_left, torqueRipple_max_left, formulaHelper);
                StoreFormula(ref _torqueRipple_min_left, torqueRipple_min_left, formulaHelper);
                StoreFormula(ref _torqueRipple_rel_left, torqueRipple_rel_left, formulaHelper);
                StoreFormula(ref _torqueRipple_abs_left, torqueRipple_abs_left, formulaHelper);
                StoreFormula(ref _torqueRipple_mean_right, torqueRipple_mean_right, formulaHelper);
                StoreFormula(ref _torqueRipple_max_right, torqueRipple_max_right, formulaHelper);
                StoreFormula(ref _torqueRipple_min_right, torqueRipple_min_right, formulaHelper);
                StoreFormula(ref _torqueRipple_rel_right, torqueRipple_rel_right, formulaHelper);
                StoreFormula(ref _torqueRipple_abs_right, torqueRipple_abs_right, formulaHelper);
                // Totals go into base fields: summed power into _power_mech and its mean into
                // _power_mech_mean, which the averaging branch of CreatePowerMUDataProviders
                // reads.
                StoreFormula(ref _power_mech, activePower, formulaHelper);
                StoreFormula(ref _speed, speed, formulaHelper);
                StoreFormula(ref _torque, torque, formulaHelper);
                StoreFormula(ref _power_mech_mean, power_rel, formulaHelper);
                StoreFormula(ref _speed_mean, speed_mean, formulaHelper);
                StoreFormula(ref _torque_mean, torque_mean, formulaHelper);
                StoreFormula(ref _speed_stddev, speed_stddev, formulaHelper);
                StoreFormula(ref _torque_stddev, torque_stddev, formulaHelper);
                // Cycle frequency feeds every per-side provider in CreatePowerMUDataProviders. The
                // cycle-master fields are null in all-analog mode.
                StoreFormula(ref _cycleFreq, cycleFreq, formulaHelper);
                StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, formulaHelper);
                StoreFormula(ref _cycle_detect_inst, cycle_detect_inst, formulaHelper);
                StoreFormula(ref _cycle_UseRTFDB_inst, cycle_UseRTFDB_inst, formulaHelper);
                StoreFormula(ref _cycle_master_inst, cycle_master_inst, formulaHelper);

                // Styling uses the locals after StoreFormula. UpdateOperationPropertiesRTFDB later
                // passes the same inputs from the fields, along with a freshly read speed span.
                UpdateOperationPropertiesTorqueSpeed(ConfigSetup as IPWMechanicalConfigSetup,
                     SpeedIsDigital, SpeedSpan, torque, speed, speed_diff,
                     torqueRaw_left, speedRaw_left, torque_left, speed_left, angle_left,
                     torqueInst_left, speedInst_left, activePower_left,
                     torqueRaw_right, speedRaw_right, torque_right, speed_right, angle_right,
                     torqueInst_right, speedInst_right, activePower_right,
                     torque_left_mean, speed_left_mean, activePower_left_mean,
                     torque_right_mean, speed_right_mean, activePower_right_mean,
                     torque_left_stddev, speed_left_stddev, activePower_left_stddev,
                     torque_right_stddev, speed_right_stddev, activePower_right_stddev,
                     torque_left_fluctuation_mean, speed_left_fluctuation_mean, activePower_left_fluctuation_mean,
                     torque_right_fluctuation_mean, speed_right_fluctuation_mean, activePower_right_fluctuation_mean,
                     torque_left_fluctuation_stddev, speed_left_fluctuation_stddev, activePower_left_fluctuation_stddev,
                     torque_right_fluctuation_stddev, speed_right_fluctuation_stddev, activePower_right_fluctuation_stddev,
                     torqueRipple_mean_left, torqueRipple_max_left, torqueRipple_min_left, torqueRipple_rel_left, torqueRipple_abs_left,
                     torqueRipple_mean_right, torqueRipple_max_right, torqueRipple_min_right, torqueRipple_rel_right, torqueRipple_abs_right);

                // The base styling then covers total power, speed, torque, the power mean and the
                // cycle-master inputs. Null fills the slots this call gives no input for.
                MechanicalMeasurementMethod.UpdateOperationProperties(ConfigSetup as IPWMechanicalConfigSetup, activePower, speed, torque,
                     instantaneousTimeConstant_alias, power_rel, speed_mean, torque_mean, null, speed_stddev, torque_stddev, null, null, null, null, null, null, cycle_detect_inst, cycle_UseRTFDB_inst, cycle_master_inst);

                activePower.SignalType = PWSignalType.Power1;
                torque.SignalType = PWSignalType.Speed2;
                speed.SignalType = PWSignalType.Speed1;
                speed_diff.SignalType = PWSignalType.Speed1;
                // Only the three modes with a digital channel create a cycle master, so all-analog
                // skips this tag.
                if (cycle_master_inst != null)
                    cycle_master_inst.SignalType = PWSignalType.Cycle_Master;
                // Deployment comes after all styling and tagging and includes the user-defined
                // formulas passed in for this region.
                database.DeployRegion(Identifier, formulaHelper.Operations, userDefinedFormulas);

                // Three main-meter choices are offered in this order: totals (torque, speed,
                // difference, power, cycle frequency), then side 1, then side 2.
                var possibleConfigInfos = new List<IPWMainMeterConfigSetupInfo>();
                var mainMeterConfigSetupInfo_Power = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Power);
                mainMeterConfigSetupInfo_Power.AddDataProvider(torque as IPWDataProvider);
                mainMeterConfigSetupInfo_Power.AddDataProvider(speed as IPWDataProvider);
                mainMeterConfigSetupInfo_Power.AddDataProvider(speed_diff as IPWDataProvider);
                mainMeterConfigSetupInfo_Power.AddDataProvider(activePower as IPWDataProvider);
                mainMeterConfigSetupInfo_Power.AddDataProvider(cycleFreq as IPWDataProvider);

                // Each side's choice lists its torque, speed and power plus the shared cycle
                // frequency, which is null when there is no cycle provider.
                var mainMeterConfigSetupInfo_Speed_Torque_1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Speed_Torque_1);
                mainMeterConfigSetupInfo_Speed_Torque_1.AddDataProvider(torque_left as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_1.AddDataProvider(speed_left as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_1.AddDataProvider(activePower_left as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_1.AddDataProvider(cycleFreq as IPWDataProvider);

                var mainMeterConfigSetupInfo_Speed_Torque_2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Speed_Torque_2);
                mainMeterConfigSetupInfo_Speed_Torque_2.AddDataProvider(torque_right as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_2.AddDataProvider(speed_right as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_2.AddDataProvider(activePower_right as IPWDataProvider);
                mainMeterConfigSetupInfo_Speed_Torque_2.AddDataProvider(cycleFreq as IPWDataProvider);

                possibleConfigInfos?.Add(mainMeterConfigSetupInfo_Power);
                possibleConfigInfos?.Add(mainMeterConfigSetupInfo_Speed_Torque_1);
                possibleConfigInfos?.Add(mainMeterConfigSetupInfo_Speed_Torque_2);

                possibleMainMeterConfigSetupInfos = possibleConfigInfos;

                // A new list copied from the helper's operations, made before the using block
                // disposes the helper.
                return new List<IPWFormulaOperation>(formulaHelper.Operations);

                #endregion
            } // !using formulaHelper
        }

        #region helper methods
        /// <summary>
        /// Digital torque and speed on both sides. Takes the first and second channel of each
        /// digital type as left and right, and builds one instantaneous cycle master from the left
        /// torque channel. It then runs the one-side builder for A_side with suffix _1 and for
        /// B_side with suffix _2.
        /// </summary>
        private void CreateFormulasAllDigital(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput,
            out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput y_mech_left, out IPWFormulaInput torqueInst_left, out IPWFormulaInput speedInst_left,
            out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput y_mech_right, out IPWFormulaInput torqueInst_right, out IPWFormulaInput speedInst_right,
            out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean,
            out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean,
            out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev,
            out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev,
            out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean,
            out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean,
            out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev,
            out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_left, out IPWFormulaInput torqueRipple_max_left, out IPWFormulaInput torqueRipple_min_left, out IPWFormulaInput torqueRipple_rel_left, out IPWFormulaInput torqueRipple_abs_left,
            out IPWFormulaInput torqueRipple_mean_right, out IPWFormulaInput torqueRipple_max_right, out IPWFormulaInput torqueRipple_min_right, out IPWFormulaInput torqueRipple_rel_right, out IPWFormulaInput torqueRipple_abs_right,
            out IPWFormulaInput instantaneousTimeConstant_alias, out IPWFormulaInput cycle_detect_inst, out IPWFormulaInput cycle_UseRTFDB_inst, out IPWFormulaInput cycle_master_inst)
        {
            // Index 0 is left and index 1 is right for every channel type, so each list must hold
            // at least two entries. All four mode builders pair channels this way.
            var torqueChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0];
            var speedChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[0];
            var torqueChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[1];
            var speedChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[1];
            // The master must exist before the side calls, because both sides take
            // cycle_master_inst. Right-side instantaneous values therefore follow the left torque
            // channel's cycle.
            CreateInstantaneousCycleMaster(formulaHelper, torqueChannel_left, out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
            //----------------------- left/A -------------------------------//
            CreateFormulasDigitalTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", cycleInput, cycle_master_inst,
                torqueChannel_left, speedChannel_left,
                out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out torqueInst_left, out speedInst_left,
                out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left);

            //----------------------- right/B ------------------------------//
            CreateFormulasDigitalTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", cycleInput, cycle_master_inst,
                torqueChannel_right, speedChannel_right,
                out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out torqueInst_right, out speedInst_right,
                out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right);
                
        }

        /// <summary>
        /// Analog torque and speed. No instantaneous master is built, and both sides use the analog
        /// one-side builder, which takes no suffix because it never creates fallback channel names.
        /// </summary>
        private void CreateFormulasAllAnalog(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput,
            out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput speedRaw_left,
            out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput speedRaw_right,
            out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean,
            out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean,
            out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev,
            out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev,
            out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean,
            out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean,
            out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev,
            out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_left, out IPWFormulaInput torqueRipple_max_left, out IPWFormulaInput torqueRipple_min_left, out IPWFormulaInput torqueRipple_rel_left, out IPWFormulaInput torqueRipple_abs_left,
            out IPWFormulaInput torqueRipple_mean_right, out IPWFormulaInput torqueRipple_max_right, out IPWFormulaInput torqueRipple_min_right, out IPWFormulaInput torqueRipple_rel_right, out IPWFormulaInput torqueRipple_abs_right)
        {
            // Analog sensor channels pair by index as well: [0] feeds A_side and [1] feeds B_side.
            var torqueChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueSensor)[0];
            var speedChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedSensor)[0];
            var torqueChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueSensor)[1];
            var speedChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedSensor)[1];

            //----------------------- left/A -------------------------------//
            CreateFormulasAnalogTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "A_side", cycleInput,
                torqueChannel_left, speedChannel_left,
                out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left,
                out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left);


            //----------------------- right/B ------------------------------//
            CreateFormulasAnalogTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", cycleInput,
                torqueChannel_right, speedChannel_right,
                out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right,
                out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right);
        }

        /// <summary>
        /// Digital torque with analog speed. Digital torque and analog speed channels pair by
        /// index, and the left digital torque channel drives the master. Each side gets an
        /// instantaneous torque but no instantaneous speed.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput,
            out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput speedRaw_left, out IPWFormulaInput torqueInst_left,
            out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput speedRaw_right, out IPWFormulaInput torqueInst_right,
            out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean,
            out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean,
            out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev,
            out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev,
            out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean,
            out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean,
            out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev,
            out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_left, out IPWFormulaInput torqueRipple_max_left, out IPWFormulaInput torqueRipple_min_left, out IPWFormulaInput torqueRipple_rel_left, out IPWFormulaInput torqueRipple_abs_left,
            out IPWFormulaInput torqueRipple_mean_right, out IPWFormulaInput torqueRipple_max_right, out IPWFormulaInput torqueRipple_min_right, out IPWFormulaInput torqueRipple_rel_right, out IPWFormulaInput torqueRipple_abs_right,
            out IPWFormulaInput instantaneousTimeConstant_alias, out IPWFormulaInput cycle_detect_inst, out IPWFormulaInput cycle_UseRTFDB_inst, out IPWFormulaInput cycle_master_inst)
        {
            var torqueChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0];
            var speedChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedSensor)[0];
            var torqueChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[1];
            var speedChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.SpeedSensor)[1];
            // The master comes from the left digital torque channel and is passed to both side
            // calls below.
            CreateInstantaneousCycleMaster(formulaHelper, torqueChannel_left, out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
            //----------------------- left/A -------------------------------//
            CreateFormulasDigitalTorqueAnalogSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", cycleInput, cycle_master_inst,
                torqueChannel_left, speedChannel_left,
                out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left, out torqueInst_left,
                out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left);


            //----------------------- right/B ------------------------------//
            CreateFormulasDigitalTorqueAnalogSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", cycleInput, cycle_master_inst,
                torqueChannel_right, speedChannel_right,
                out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right, out torqueInst_right,
                out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right);


        }

        /// <summary>
        /// Analog torque with digital speed. The left analog torque channel drives the master, and
        /// each side gets an instantaneous speed plus pulse aliases for its digital speed channel.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput,
            out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput y_mech_left, out IPWFormulaInput speedInst_left,
            out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput y_mech_right, out IPWFormulaInput speedInst_right,
            out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean,
            out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean,
            out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev,
            out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev,
            out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean,
            out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean,
            out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev,
            out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean_left, out IPWFormulaInput torqueRipple_max_left, out IPWFormulaInput torqueRipple_min_left, out IPWFormulaInput torqueRipple_rel_left, out IPWFormulaInput torqueRipple_abs_left,
            out IPWFormulaInput torqueRipple_mean_right, out IPWFormulaInput torqueRipple_max_right, out IPWFormulaInput torqueRipple_min_right, out IPWFormulaInput torqueRipple_rel_right, out IPWFormulaInput torqueRipple_abs_right,
            out IPWFormulaInput instantaneousTimeConstant_alias, out IPWFormulaInput cycle_detect_inst, out IPWFormulaInput cycle_UseRTFDB_inst, out IPWFormulaInput cycle_master_inst)
        {
            var torqueChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueSensor)[0];
            var speedChannel_left = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[0];
            var torqueChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.TorqueSensor)[1];
            var speedChannel_right = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[1];
            // The master is created before the sides because each side's instantaneous speed is
            // formed on it.
            CreateInstantaneousCycleMaster(formulaHelper, torqueChannel_left, out instantaneousTimeConstant_alias, out cycle_detect_inst, out cycle_UseRTFDB_inst, out cycle_master_inst);
            //----------------------- left/A -------------------------------//
            CreateFormulasAnalogTorqueDigitalSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", cycleInput, cycle_master_inst,
                torqueChannel_left, speedChannel_left,
                out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out speedInst_left,
                out activePower_left_mean, out torque_left_mean, out speed_left_mean,
                out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
                out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean,
                out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev,
                out torqueRipple_mean_left, out torqueRipple_max_left, out torqueRipple_min_left, out torqueRipple_rel_left, out torqueRipple_abs_left);


            //----------------------- right/B ------------------------------//
            CreateFormulasAnalogTorqueDigitalSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", cycleInput, cycle_master_inst,
                torqueChannel_right, speedChannel_right,
                out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out speedInst_right,
                out activePower_right_mean, out torque_right_mean, out speed_right_mean,
                out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
                out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
                out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev,
                out torqueRipple_mean_right, out torqueRipple_max_right, out torqueRipple_min_right, out torqueRipple_rel_right, out torqueRipple_abs_right);


        }

        #region FormulasWith and without Instantaneous

        /// <summary>
        /// Emits one side's block for analog channels in a fixed order: header, raw aliases, cycle
        /// torque and speed with statistics, power with statistics, then torque ripple. Names
        /// follow {identifier}.{prefix}.&lt;name&gt;: identifier X with prefix A_side gives
        /// X.A_side.M_raw and X.A_side.P_mech.
        /// </summary>
        private void CreateFormulasAnalogTorqueAndSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput cycleInput, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput speedRaw,
            out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean, out IPWFormulaInput torqueRipple_max, out IPWFormulaInput torqueRipple_min, out IPWFormulaInput torqueRipple_rel, out IPWFormulaInput torqueRipple_abs)
        {
            // Same list object as _intermediates. The speed/60 helper added here is released by
            // CleanupRTFDBFormulas.
            var intermediates = _intermediates;
            #region Block_1
            // The asterisk and equals separators frame the side block, and Block_Final closes it
            // with the same pair in reverse order.
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Mechanical differential {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            #endregion Block_1

            formulaHelper.AddRegionStart("Variable allocation");
            #region Block_2
            formulaHelper.AddComment($"START of Variable allocation");
            // Raw aliases only rename the sensor channels. Every later formula of this side reads
            // them instead of the channel inputs.
            torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw",
                                               identifier, torqueChannel);

            speedRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.n_raw",
                                              identifier, speedChannel);

            formulaHelper.AddComment($"END of Variable allocation");
            #endregion Block_2
            formulaHelper.AddRegionEnd("Variable allocation");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            #region Block_3
            formulaHelper.AddComment($"START of Computing the cycle based signals");

            // Cycle torque is taken from torqueRaw over the shared cycle input. Every statistic
            // below is computed from this cycle value, not from the raw alias.
            torque = formulaHelper.AddCycleMean($"{identifier}.{prefix}.M",
                                                identifier, torqueRaw, cycleInput);
            // The averaging statistics read their time and sample inputs from Diagram, and ?.
            // passes null for each when there is no diagram.
            torque_mean = formulaHelper.AddAverageMean(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            // Standard deviations also take a Bessel compensation input, which the means do not.
            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            // Fluctuation statistics use the separate fluctuation time, sample and Bessel inputs,
            // so their window is set apart from the averaging one.
            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

                // Analog speed gets the same cycle-mean treatment and the same four statistics as
                // torque.
                speed = formulaHelper.AddCycleMean($"{identifier}.{prefix}.n",
                                                   identifier, speedRaw, cycleInput);
            speed_mean = formulaHelper.AddAverageMean(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            formulaHelper.AddComment($"END of Computing the cycle based signals");
            #endregion Block_3
            formulaHelper.AddRegionEnd("Cycle based computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            #region Block_5
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            // Speed in RPM divided by 60 gives revolutions per second. Example: 100 Nm at 3000 RPM
            // gives 50 rev/s, and 2 × π × 100 × 50 is about 31416 Nm/s.
            var speedPerSecond = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedPerSecond);
            activePower = formulaHelper.AddMultiplication($"{identifier}.{prefix}.P_mech",
                                                          identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque,
                                                          speedPerSecond);
            // Power statistics mirror those of torque and speed, so each side exposes twelve
            // statistics in total.
            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            #endregion Block_5
            formulaHelper.AddRegionEnd("Power computations");

            // Torque Ripple (IPW 5.13)
            MechanicalMeasurementMethod.AddTorqueRippleOperations(formulaHelper, this, $"{identifier}.{prefix}", identifier, torqueRaw, torque, cycleInput, _intermediates, out torqueRipple_mean, out torqueRipple_max, out torqueRipple_min, out torqueRipple_rel, out torqueRipple_abs);

            #region Block_Final
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            #endregion Block_Final

            // Tags are set after all formulas exist. The raw aliases get the raw torque and raw
            // speed tags, and side power gets Power1.
            torque.SignalType = PWSignalType.Speed2;
            speed.SignalType = PWSignalType.Speed1;
            torqueRaw.SignalType = PWSignalType.Torque_Raw;
            speedRaw.SignalType = PWSignalType.Speed_Raw;
            activePower.SignalType = PWSignalType.Power1;

            // Each side call passes the same list, so it grows across both sides and the totals
            // step of CreateFormulas.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        /// <summary>
        /// One side with digital torque and speed. Besides raw torque it aliases the speed channel
        /// as y_mech and adds aliases for the A, B and reference pulses and the raw torque pulse.
        /// Torque comes from AddCycleTCAverage and speed from AddCycleRPM on y_mech, each with an
        /// instantaneous version on the shared master.
        /// </summary>
        private void CreateFormulasDigitalTorqueAndSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation,
                string identifier, string prefix, string formulaStringSuffix, IPWFormulaInput cycleInput, IPWFormulaInput cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel,
                out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput y_mech, out IPWFormulaInput torqueInst, out IPWFormulaInput speedInst,
                out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean, 
                out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev,
                out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean,
                out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev,
                out IPWFormulaInput torqueRipple_mean, out IPWFormulaInput torqueRipple_max, out IPWFormulaInput torqueRipple_min, out IPWFormulaInput torqueRipple_rel, out IPWFormulaInput torqueRipple_abs)
        {
            var intermediates = _intermediates;

            #region Block_1
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            // Unlike the analog and mixed builders, this header also names the side prefix.
            formulaHelper.AddComment($"BLOCK formulas Mechanical differential {prefix} {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            #endregion Block_1

            formulaHelper.AddRegionStart("Variable allocation");
            #region Block_2
            formulaHelper.AddComment($"START of Variable allocation");
            
            torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw",
                identifier, torqueChannel);

            // In this path the digital speed channel is aliased as y_mech, which AddCycleRPM later
            // reads and which styling treats as the angle.
            y_mech = formulaHelper.AddAlias($"{identifier}.{prefix}.y_mech",
                                            identifier, speedChannel);

            // Pulse sources are taken from the channel objects when they are digital channels.
            // Otherwise the as casts leave them null.
            var A_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
            var B_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
            var Ref_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
            var Raw_Pulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

            // hardcoded names for not yet configured virtual eAxleMM
            if (speedChannel is FormulaStringInput)
            {
                // Only a FormulaStringInput channel gets fallback names built from the channel, a
                // name and the side suffix, such as rpm_A_1 on the left and rpm_A_2 on the right.
                // Existing pulse channels are kept.
                if (A_Pulse == null)
                    A_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_A" + formulaStringSuffix);
                if (B_Pulse == null)
                    B_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_B" + formulaStringSuffix);
                if (Ref_Pulse == null)
                    Ref_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref" + formulaStringSuffix);
            }

            // The same fallback applies to the raw torque pulse, named Torque_Raw plus the suffix,
            // for example Torque_Raw_2 on the right.
            if (torqueChannel is FormulaStringInput)
            {
                if (Raw_Pulse == null)
                    Raw_Pulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw" + formulaStringSuffix);
            }

            // The four pulse aliases are named per side, for example X.B_side.rpm_Ref. They are
            // not returned and live only in the shared list.
            var rpm_A = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_A",
                                               identifier, A_Pulse);
            var rpm_B = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_B",
                                               identifier, B_Pulse);
            var rpm_Ref = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_Ref",
                                                 identifier, Ref_Pulse);
            var Torque_Raw = formulaHelper.AddAlias($"{identifier}.{prefix}.Torque_Raw",
                                                    identifier, Raw_Pulse);

            intermediates.Add(rpm_A);
            intermediates.Add(rpm_B);
            intermediates.Add(rpm_Ref);
            intermediates.Add(Torque_Raw);

            formulaHelper.AddComment($"END of Variable allocation");
            #endregion Block_2

            formulaHelper.AddRegionEnd("Variable allocation");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            #region Block_3
            formulaHelper.AddComment($"START of Computing the cycle based signals");
            
            // Digital torque is averaged per cycle with AddCycleTCAverage, unlike the analog
            // path's AddCycleMean.
            torque = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M",
                                                     identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            // Speed is derived from the y_mech alias with AddCycleRPM over the shared cycle input,
            // and its statistics follow the torque pattern.
            speed = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n",
                                              identifier, y_mech, cycleInput);
            speed_mean = formulaHelper.AddAverageMean(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            // Instantaneous values read the same sources but are formed on the cycle master
            // instead of cycleInput.
            torqueInst = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M_inst",
                                                         identifier, torqueRaw, cycle_Master_inst);

            speedInst = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n_inst",
                                                  identifier, y_mech, cycle_Master_inst);
            formulaHelper.AddComment($"END of Computing the cycle based signals");
            #endregion Block_3
            formulaHelper.AddRegionEnd("Cycle based computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Power computations");
            #region Block_5
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            // The same P_mech construction as the analog path: 2, π, cycle torque and speed/60 are
            // multiplied, with the speed/60 term kept in intermediates.
            var speedPerSecond = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedPerSecond);
            activePower = formulaHelper.AddMultiplication($"{identifier}.{prefix}.P_mech",
                                                          identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque,
                                                          speedPerSecond);
            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            #endregion Block_5
            formulaHelper.AddRegionEnd("Power computations");

            // Torque Ripple (IPW 5.13)
            MechanicalMeasurementMethod.AddTorqueRippleOperations(formulaHelper, this, $"{identifier}.{prefix}", identifier, torqueRaw, torque, cycleInput, _intermediates, out torqueRipple_mean, out torqueRipple_max, out torqueRipple_min, out torqueRipple_rel, out torqueRipple_abs);

            #region Block_Final
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            #endregion Block_Final

            // Pulse aliases get an empty unit, true as the flag and scaling 1.0. Both sides use
            // the RPM_1 and TORQUE_1 colours here.
            GenericFormulaHelper.SetOperationProperties(rpm_A, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(rpm_B, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(Torque_Raw, string.Empty, true, PowerWizardColors.TORQUE_1, 1.0);
            torque.SignalType = PWSignalType.Speed2;
            speed.SignalType = PWSignalType.Speed1;
            // y_mech gets the angle tag, and the instantaneous torque and speed get the raw torque
            // and raw speed tags. torqueRaw is not tagged in this method.
            y_mech.SignalType = PWSignalType.Angle_Raw;
            torqueInst.SignalType = PWSignalType.Torque_Raw;
            speedInst.SignalType = PWSignalType.Speed_Raw;
            activePower.SignalType = PWSignalType.Power1;


            // Stores the same shared list object, now including both pulse sets once both sides
            // have run.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        /// <summary>
        /// One side with digital torque and analog speed. Raw torque and speed are aliased, and
        /// only the torque pulse gets an alias. Torque uses AddCycleTCAverage, speed uses
        /// AddCycleMean, and only torque gets an instantaneous value on the master.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation,
            string identifier, string prefix, string formulaStringSuffix, 
            IPWFormulaInput cycleInput, IPWFormulaInput Cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput speedRaw, out IPWFormulaInput torqueInst, 
            out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean, out IPWFormulaInput torqueRipple_max, out IPWFormulaInput torqueRipple_min, out IPWFormulaInput torqueRipple_rel, out IPWFormulaInput torqueRipple_abs)
        {
            var intermediates = _intermediates;

            #region Block_1
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            // The header is the same as the analog builder's and does not name the side prefix.
            formulaHelper.AddComment($"BLOCK formulas Mechanical differential {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            #endregion Block_1

            formulaHelper.AddRegionStart("Variable allocation");
            #region Block_2
            formulaHelper.AddComment($"START of Variable allocation");
            torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw",
                                               identifier, torqueChannel);

            speedRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.n_raw",
                                              identifier, speedChannel);

            // Only the torque pulse needs a source here, because analog speed has no pulse
            // channels.
            var raw_Pulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

            // hardcoded names for not yet configured virtual eAxleMM
            if (torqueChannel is FormulaStringInput)
            {
                // The fallback name is Torque_Raw plus the suffix, used only when the torque
                // channel is a FormulaStringInput and no pulse channel exists.
                if (raw_Pulse == null)
                    raw_Pulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw" + formulaStringSuffix);
            }

            // The pulse alias is named per side, for example X.A_side.Torque_Raw, and is styled at
            // the end of the method.
            var Torque_Raw = formulaHelper.AddAlias($"{identifier}.{prefix}.Torque_Raw",
                                                    identifier, raw_Pulse);

            formulaHelper.AddComment($"END of Variable allocation");
            #endregion Block_2
            formulaHelper.AddRegionEnd("Variable allocation");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            formulaHelper.AddRegionStart("Cycle based computations");
            #region Block_3
            formulaHelper.AddComment($"START of Computing the cycle based signals");
            // Torque uses the cycle TC average of the digital channel, while speed below uses the
            // cycle mean of the analog alias.
            torque = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M",
                                                     identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            speed = formulaHelper.AddCycleMean($"{identifier}.{prefix}.n",
                                               identifier, speedRaw, cycleInput);
            speed_mean = formulaHelper.AddAverageMean(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            // Only torque has an instantaneous value in this mode, formed on the master passed in
            // by the caller.
            torqueInst = formulaHelper.AddCycleTCAverage($"{identifier}.{prefix}.M_inst",
                                                         identifier, torqueRaw, Cycle_Master_inst);

            formulaHelper.AddComment($"END of Computing the cycle based signals");
            #endregion Block_3
            formulaHelper.AddRegionEnd("Cycle based computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


            formulaHelper.AddRegionStart("Power computations");
            #region Block_5
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            // Power is built in the same way as in the other paths, so side powers sum
            // consistently whatever the mode.
            var speedPerSecond = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedPerSecond);
            activePower = formulaHelper.AddMultiplication($"{identifier}.{prefix}.P_mech",
                                                          identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque,
                                                          speedPerSecond);
            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);
            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            #endregion Block_5
            formulaHelper.AddRegionEnd("Power computations");

            // Torque Ripple (IPW 5.13)
            MechanicalMeasurementMethod.AddTorqueRippleOperations(formulaHelper, this, $"{identifier}.{prefix}", identifier, torqueRaw, torque, cycleInput, _intermediates, out torqueRipple_mean, out torqueRipple_max, out torqueRipple_min, out torqueRipple_rel, out torqueRipple_abs);

            #region Block_Final
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            #endregion Block_Final
            // Tags: torqueInst gets the raw torque tag and the analog speed alias the raw speed
            // tag, while torqueRaw is not tagged in this method.
            GenericFormulaHelper.SetOperationProperties(Torque_Raw, string.Empty, true, PowerWizardColors.TORQUE_1, 1.0);
            torque.SignalType = PWSignalType.Speed2;
            speed.SignalType = PWSignalType.Speed1;
            torqueInst.SignalType = PWSignalType.Torque_Raw;
            speedRaw.SignalType = PWSignalType.Speed_Raw;
            activePower.SignalType = PWSignalType.Power1;

            // Saves the shared list, which now holds this side's speed/60 helper and ripple
            // helpers.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        /// <summary>
        /// One side with analog torque and digital speed. Raw torque is aliased, the speed channel
        /// becomes y_mech, and only speed pulses get aliases. Torque uses AddCycleMean, speed uses
        /// AddCycleRPM, and only speed gets an instantaneous value on the master.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation,
            string identifier, string prefix, string formulaStringSuffix, 
            IPWFormulaInput cycleInput, IPWFormulaInput Cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput y_mech, out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev,
            out IPWFormulaInput torqueRipple_mean, out IPWFormulaInput torqueRipple_max, out IPWFormulaInput torqueRipple_min, out IPWFormulaInput torqueRipple_rel, out IPWFormulaInput torqueRipple_abs)
        {
            var intermediates = _intermediates;

            #region Block_1
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment($"BLOCK formulas Motor shaft only {formulaVersionInformation}");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            #endregion Block_1

            formulaHelper.AddRegionStart("Variable allocation");
            #region Block_2
            formulaHelper.AddComment($"START of Variable allocation");
            torqueRaw = formulaHelper.AddAlias($"{identifier}.{prefix}.M_raw",
                                               identifier, torqueChannel);

            // As in the all-digital path, the digital speed channel is aliased as y_mech and
            // tagged as the angle below.
            y_mech = formulaHelper.AddAlias($"{identifier}.{prefix}.y_mech",
                                            identifier, speedChannel);

            // Speed pulses come from the digital speed channel when it is one. There is no torque
            // pulse because torque is analog.
            var A_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
            var B_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
            var Ref_Pulse = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;

            // hardcoded names for not yet configured virtual SELDAVIK
            if (speedChannel is FormulaStringInput)
            {
                // Fallback names follow the all-digital pattern, for example rpm_B_2 for the right
                // side's B pulse, and apply only to FormulaStringInput channels.
                if (A_Pulse == null)
                    A_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_A" + formulaStringSuffix);
                if (B_Pulse == null)
                    B_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_B" + formulaStringSuffix);
                if (Ref_Pulse == null)
                    Ref_Pulse = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref" + formulaStringSuffix);
            }

            // The three pulse aliases are named per side and styled at the end. They are not
            // returned to the caller.
            var rpm_A = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_A",
                                               identifier, A_Pulse);
            var rpm_B = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_B",
                                               identifier, B_Pulse);
            var rpm_Ref = formulaHelper.AddAlias($"{identifier}.{prefix}.rpm_Ref",
                                                 identifier, Ref_Pulse);
            formulaHelper.AddComment($"END of Variable allocation");
            #endregion Block_2

            formulaHelper.AddRegionEnd("Variable allocation");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


            formulaHelper.AddRegionStart("Cycle based computations");
            #region Block_3
            formulaHelper.AddComment($"START of Computing the cycle based signals");
            // Analog torque is the cycle mean of its alias, and its statistics follow the same
            // order as in the other paths.
            torque = formulaHelper.AddCycleMean($"{identifier}.{prefix}.M",
                                                identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            // Digital speed comes from y_mech through AddCycleRPM, matching the all-digital path.
            speed = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n",
                                              identifier, y_mech, cycleInput);
            speed_mean = formulaHelper.AddAverageMean(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            // Only speed has an instantaneous value in this mode, formed on the master from the
            // left analog torque channel.
            speedInst = formulaHelper.AddCycleRPM($"{identifier}.{prefix}.n_inst",
                                                  identifier, y_mech, Cycle_Master_inst);

            formulaHelper.AddComment($"END of Computing the cycle based signals");
            #endregion Block_3
            formulaHelper.AddRegionEnd("Cycle based computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


            formulaHelper.AddRegionStart("Power computations");
            #region Block_5
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            // Same power construction: the speed/60 helper is kept in intermediates and multiplied
            // with 2, π and cycle torque.
            var speedPerSecond = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedPerSecond);
            activePower = formulaHelper.AddMultiplication($"{identifier}.{prefix}.P_mech",
                                                          identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque,
                                                          speedPerSecond);
            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);
            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput);
            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);
            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput);

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            #endregion Block_5
            formulaHelper.AddRegionEnd("Power computations");

            // Torque Ripple (IPW 5.13)
            MechanicalMeasurementMethod.AddTorqueRippleOperations(formulaHelper, this, $"{identifier}.{prefix}", identifier, torqueRaw, torque, cycleInput, _intermediates, out torqueRipple_mean, out torqueRipple_max, out torqueRipple_min, out torqueRipple_rel, out torqueRipple_abs);

            #region Block_Final
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            #endregion Block_Final
            // Speed pulse aliases get an empty unit, true as the flag, RPM_1 colour and scaling
            // 1.0 on both sides.
            GenericFormulaHelper.SetOperationProperties(rpm_A, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(rpm_B, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref, string.Empty, true, PowerWizardColors.RPM_1, 1.0);
            torque.SignalType = PWSignalType.Speed2;
            speed.SignalType = PWSignalType.Speed1;
            y_mech.SignalType = PWSignalType.Angle_Raw;
            // Here torqueRaw gets the raw torque tag and speedInst the raw speed tag, while y_mech
            // is tagged as the angle.
            torqueRaw.SignalType = PWSignalType.Torque_Raw;
            speedInst.SignalType = PWSignalType.Speed_Raw;
            activePower.SignalType = PWSignalType.Power1;

            // Stores the shared list after this side's helpers are added. CleanupRTFDBFormulas is
            // the only place shown that empties it.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        #endregion FormulasWith and without Instantaneous

        #endregion helper methods

        #endregion
    }
}
