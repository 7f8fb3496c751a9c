/*
 * Computes mechanical power from torque and rotation speed together with its measurement
 * uncertainty, and keeps separate results for torque, speed and power. Execute runs a fixed
 * sequence: the base Calculator check, clearing of the result arrays, the input-signal hook, the
 * power formula, the settings hook and then the uncertainty model. It reports progress along the
 * way and calls OnCalculationFinished on every exit after the base check. DoMUCalculation picks a
 * frequency-based or an angle-based speed model from SpeedMeasurement, copies its uncertainties
 * into the inherited P fields, and fills the three four-slot result arrays indexed by the RESULT_
 * constants.
 */
using System;
using Perception.MU.Calculations;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Calculator class for calculate mechanical power
    /// </summary>
    public class MechanicalCalculator : Calculator
    {
        private double _m;
        private double _m_nom;
        private double _m_RangeMax;
        private double _m_RangeMin;
        private double _n;
        private double _n_nom;
        private TorqueSensor _torqueSensor;
        /// <summary>
        /// Defaults use the units given in the property docs: irregularity stress 10 %, torque
        /// bandwidth 60 kHz, 1024 speed increments per revolution and prescaling 1. For angle-based
        /// speed, precision is 1 % and cycle frequency is 50 Hz.
        /// </summary>
        private double _irregStress = 10;
        private double _freqTorque = 60e3;
        private double _measuringTime;
        private double _mechanicalSpeedIncrements = 1024;
        private int _freqPrescaling = 1;
        private SpeedMeasurementOption _speedMeasurement = SpeedMeasurementOption.Frequency;
        private double _speedPrecision = 1;
        private double _speedCycleFrequency = 50;
        //these results arrays are of same structure as in bindings window:
        //resultValue, resultRange, resultUnc_Abs, resultUnc_Rel;
        //they're exposed public to transfere calculation results towards bindings
        private double[] _torqueResults = new double[4];
        private double[] _speedResults = new double[4];
        private double[] _powerResults = new double[4];

        /// <summary>
        /// Slot indices into each result array. DoMUCalculation writes all four slots of each
        /// array; for example, PowerResults[RESULT_RANGE] holds P_Range.
        /// </summary>
        internal const int RESULT_VALUE = 0;
        internal const int RESULT_RANGE = 1;
        internal const int RESULT_UNCERTAINTY_ABS = 2;
        internal const int RESULT_UNCERTAINTY_REL = 3;
        /// <summary>
        /// Torque
        /// </summary>
        public double M
        {
            get { return _m; }
            set { _m = value; }
        }
        /// <summary>
        /// Rotation speed
        /// </summary>
        public double n
        {
            get { return _n; }
            set { _n = value; }
        }
        /// <summary>
        /// Maximum of torque range
        /// </summary>
        public double M_RangeMax
        {
            get { return _m_RangeMax; }
            set { _m_RangeMax = value; }
        }
        /// <summary>
        /// Minimum of torque range
        /// </summary>
        public double M_RangeMin
        {
            get { return _m_RangeMin; }
            set { _m_RangeMin = value; }
        }
        /// <summary>
        /// Torque sensor
        /// </summary>
        public TorqueSensor TorqueSensor
        {
            get { return _torqueSensor; }
            set { _torqueSensor = value; }
        }
        /// <summary>
        /// Nominal torque
        /// </summary>
        public double Mnom
        {
            get { return _m_nom; }
            set { _m_nom = value; }
        }
        /// <summary>
        /// Nominal rotation speed
        /// </summary>
        public double Nnom
        {
            get { return _n_nom; }
            set { _n_nom = value; }
        }
        /// <summary>
        /// Mechanical speed increments
        /// </summary>
        public double MechanicalSpeedIncrements
        {
            get { return _mechanicalSpeedIncrements; }
            set { _mechanicalSpeedIncrements = value; }
        }
        /// <summary>
        /// Torque bandwidth, Hz
        /// </summary>
        public double FreqTorque
        {
            get { return _freqTorque; }
            set { _freqTorque = value; }
        }
        /// <summary>
        /// Measuring time, s
        /// </summary>
        public double MeasuringTime
        {
            get { return _measuringTime; }
            set { _measuringTime = value; }
        }
        /// <summary>
        /// Frequency prescaling of speed
        /// </summary>
        public int FrequencyPrescaling
        {
            get { return _freqPrescaling; }
            set { _freqPrescaling = value; }
        }
        /// <summary>
        /// Speed measurement option
        /// </summary>
        public SpeedMeasurementOption SpeedMeasurement
        {
            get { return _speedMeasurement; }
            set { _speedMeasurement = value; }
        }
        /// <summary>
        /// Speed precision, %. Needed when SpeedMeasurement == SpeedMeasurementOption.Angle
        /// </summary>
        public double SpeedPrecision
        {
            get { return _speedPrecision; }
            set { _speedPrecision = value; }
        }
        /// <summary>
        /// Speed cycle frequency, Hz. . Needed when SpeedMeasurement == SpeedMeasurementOption.Angle
        /// </summary>
        public double SpeedCycleFrequency
        {
            get { return _speedCycleFrequency; }
            set { _speedCycleFrequency = value; }
        }
        /// <summary>
        /// Irregularity stress, %
        /// </summary>
        public double IrregStress
        {
            get { return _irregStress; }
            set { _irregStress = value; }
        }
        /// <summary>
        /// Torque calculation results: Torque, TorqueRange, TorqueAbsoluteError, TorqueRelativeError
        /// </summary>
        public double[] TorqueResults
        {
            // The getters return the arrays themselves, so readers see later updates in place,
            // including the zeros written at the start of each Execute.
            get { return _torqueResults; }
        }
        /// <summary>
        /// Speed calculation results: Speed, SpeedRange, SpeedAbsoluteError, SpeedRelativeError
        /// </summary>
        public double[] SpeedResults
        {
            get { return _speedResults; }
        }
        /// <summary>
        /// Power calculation results: Power, PowerRange, PowerAbsoluteError, PowerRelativeError
        /// </summary>
        public double[] PowerResults
        {
            get { return _powerResults; }
        }

        public MechanicalCalculator()
            : base()
        {
        }
        /// <summary>
        /// Resets all properties.
        /// </summary>
        /// <param name="raiseEvent">TRUE: raisess event about resetting data</param>
        public override void Reset(bool raiseEvent = true)
        {
            // Only the base reset runs here; the result arrays are cleared by Execute instead.
            base.Reset(raiseEvent);
        }
        /// <summary>
        /// Converts rpm to rad/s with the factor 2π/60 and multiplies by torque, which gives watts
        /// for Nm inputs; for example, M = 10 Nm and n = 1500 rpm give P ≈ 1570.8 W. It uses M and
        /// n as they stand, so Execute runs it after OnInputSignalsComplete.
        /// </summary>
        private void DoPowerCalculation()
        {
            //calculation of power
            P = 2 * Math.PI / 60 * M * n;
        }
        /// <summary>
        /// These three overrides forward to the Calculator handlers unchanged; Execute calls them
        /// in the order input signals, settings, calculation finished.
        /// </summary>
        protected override void OnInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            base.OnInputSignalsComplete(sender, ref error, ref msg, ref title);
        }
        protected override void OnCalculationFinished(object sender, bool error, string msg, string title)
        {
            base.OnCalculationFinished(sender, error, msg, title);
        }
        protected override void OnSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            base.OnSettingsComplete(sender, ref error, ref msg, ref title);
        }

        private void ResetResults()
        {//reset the calculations results
            ResetArr(_torqueResults);
            ResetArr(_speedResults);
            ResetArr(_powerResults);
        }
        /// <summary>
        /// Zeros each slot in place instead of allocating a new array, so the array references
        /// handed out by the result properties stay valid.
        /// </summary>
        private void ResetArr(double[] aArr)
        {
            for (int i = 0; i < aArr.Length; i++)
            {
                aArr[i] = 0;
            }
        }
        public override bool Execute()
        {
            // A failing base check returns false without calling OnCalculationFinished.
            if (!base.Execute())
                return false;
            // _progressStep is inherited. Progress then moves to 11 after the power formula, to 22
            // after the settings hook, and to 100 only when DoMUCalculation succeeds.
            IncrProgress(5 * _progressStep);
            ResetResults();

            //fetch the database values
            bool error = false;
            string msg = string.Empty;
            string title = string.Empty;
            // The input hook may set error, msg and title; on error they go to the finish handler
            // and P is not recomputed.
            OnInputSignalsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }
            // Power must be computed before the uncertainty model is built, because the model
            // receives P both as a constructor argument and in Calculate.
            DoPowerCalculation();
            SetProgress(11);

            //Apply(setup signals, gain, filter, current sensor etc)
            OnSettingsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }
            SetProgress(22);
            //calculation of uncertainties
            error = !DoMUCalculation(ref msg, ref title);

            OnCalculationFinished(this, error, msg, title);
            return !error;
        }
        private bool DoMUCalculation(ref string msg, ref string title)
        {
            IMeasurement_Uncertainty_Mechanical m_unc = null;
            // The title is set first, so any failure below reports under the mechanical
            // uncertainty title unless a later step replaces it.
            title = Resources.IDS_MECH_Mechanical_Unc_calc;
            // Without a torque sensor no model can be built, so the unknown-sensor message is
            // returned.
            if (_torqueSensor == null || _torqueSensor == null)
            {
                msg = Resources.IDS_SPEED_SENSOR_MU_UnknownSensorType;
                return false;
            }
            // Frequency and Angle build different models: the angle model takes SpeedPrecision and
            // SpeedCycleFrequency where the frequency model takes MeasuringTime a second time. Any
            // other option returns false with msg unchanged, and msg is empty when this is called
            // from Execute.
            if (_speedMeasurement == SpeedMeasurementOption.Frequency)
            {
                m_unc = new MU_MechanicalPower(SelectedRecorderModel, _torqueSensor, M, Mnom, M_RangeMax, M_RangeMin, FreqTorque, MeasuringTime, FrequencyPrescaling, _torqueSensor, n, MechanicalSpeedIncrements, MeasuringTime, IrregStress, P, Temperature_Max_K, Temperature_Min_K);
            }
            else if (_speedMeasurement == SpeedMeasurementOption.Angle)
            {
                m_unc = new MU_MechanicalPowerSpeedAngle(SelectedRecorderModel, _torqueSensor, M, Mnom, M_RangeMax, M_RangeMin, FreqTorque, MeasuringTime, FrequencyPrescaling, _torqueSensor, n, MechanicalSpeedIncrements, SpeedPrecision, SpeedCycleFrequency, IrregStress, P, Temperature_Max_K, Temperature_Min_K, 50000);
            }
            else
                return false;
            string calcMsg;
            // On failure the model's message replaces msg and the title switches to the
            // torque-sensor calculation title; the result arrays keep the zeros from ResetResults.
            if (!m_unc.Calculate(P, out calcMsg))
            {
                msg = calcMsg;
                title = Resources.IDS_TORQUE_SENSOR_MU_TorqueSensorCalc;
                return false;
            }

            _P_Uncertainty_Rel = m_unc.Relative_Measurement_Uncertainty;
            _P_Uncertainty_Rel_Stat = m_unc.Relative_Statistical_Error;
            _P_Uncertainty_Rel_Systematic = m_unc.Relative_Systematic_Error;
            _P_Uncertainty_Abs = m_unc.Absolute_Measurement_Uncertainty;
            // The range is the power at nominal torque and speed; for example, Mnom = 100 Nm and
            // Nnom = 3000 rpm give P_Range ≈ 31416 W.
            P_Range = 2 * Math.PI / 60 * Mnom * Nnom;

            //transfere results into arrays
            _torqueResults[RESULT_VALUE] = M;
            // The range slots for torque and speed hold the nominal values, matching how P_Range
            // is built from Mnom and Nnom.
            _torqueResults[RESULT_RANGE] = Mnom;
            _torqueResults[RESULT_UNCERTAINTY_ABS] = m_unc.Absolute_Measurement_Uncertainty_Torque;
            _torqueResults[RESULT_UNCERTAINTY_REL] = m_unc.Relative_Measurement_Uncertainty_Torque;

            _speedResults[RESULT_VALUE] = n;
            _speedResults[RESULT_RANGE] = Nnom;
            _speedResults[RESULT_UNCERTAINTY_ABS] = m_unc.Absolute_Measurement_Uncertainty_Speed;
            _speedResults[RESULT_UNCERTAINTY_REL] = m_unc.Relative_Measurement_Uncertainty_Speed;

            _powerResults[RESULT_VALUE] = P;
            _powerResults[RESULT_RANGE] = P_Range;
            _powerResults[RESULT_UNCERTAINTY_ABS] = P_Uncertainty_Abs;
            _powerResults[RESULT_UNCERTAINTY_REL] = P_Uncertainty_Rel;

            SetProgress(100);
            return true;
        }
    }
}
