/*
 * Publishes the results and inputs of power-uncertainty calculations as named pool variables, and
 * resets or removes them. Each name is a sub-prefix from GetSubPrefix or GetEffSubPrefix followed
 * by a fixed leaf such as "P" or "Input.Uin", and each Set method has a Reset counterpart over the
 * same leaf names. ShowResults and ShowEffResults take a finished calculator, scale relative
 * values to percent and pass the numbers to the SetPoolVariables and SetEffPoolVariables
 * overloads. ClearAllPoolVariables, which Dispose also runs, clears the manager and then detaches
 * the data source of each pool entry whose name matches PREFIX plus a wildcard.
 */
using System;
using System.Collections.Generic;
using Perception.UserKeys;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Class for setting, resetting and clearing the pool variables of the MU 3 plugin.
    /// </summary>
    public class DataSourceManager : IDisposable
    {
        #region variables
        /// <summary>
        /// Root prefix that the constructor assigns to the PoolValuesManager and that ClearMUThree
        /// uses as the search pattern PREFIX + "*". The node strings end in a dot so they join into
        /// dotted paths such as "DC." + "Input." + "Uin".
        /// </summary>
        internal static string PREFIX = "MU.";
        internal static string NODE_DC = "DC.";
        internal static string NODE_AC = "AC.";
        internal static string NODE_Mechanical = "Mechanical.";

        /// <summary>
        /// Efficiency names join this prefix with one pair node; for example, PREFIX_Efficiency +
        /// NODE_Eff_DC_AC gives "Efficiency.DC_AC.", which GetEffSubPrefix returns.
        /// </summary>
        internal static string PREFIX_Efficiency = "Efficiency.";
        internal static string NODE_Eff_DC_AC = "DC_AC.";
        internal static string NODE_Eff_AC_Mechanical = "AC_Mechanical.";
        internal static string NODE_Eff_DC_Mechanical = "DC_Mechanical.";

        /// <summary>
        /// Pool values manager to operate with DataItems through PoolEntryManager
        /// </summary>
        private PoolValuesManager _poolValuesManager;

        /// <summary>
        /// To detect dissposed object
        /// </summary>
        private bool _disposed = false;
        #endregion

        #region funcs

        /// <summary>
        /// Pool values manager to operate with DataItems through PoolEntryManager
        /// </summary>
        public PoolValuesManager PoolValuesManager
        {
            get { return _poolValuesManager; }
        }


        /// <summary>
        /// Serialises the two clearing methods; the Set and Reset methods do not take this lock.
        /// </summary>
        private object _lock = new object();

        public DataSourceManager()
        {
            // The manager is created here and is set to null only in Dispose, so methods that use
            // it without a null check need an object that has not been disposed.
            _poolValuesManager = new PoolValuesManager();
            _poolValuesManager.Prefix = PREFIX;
        }

        /// <summary>
        /// Clears the pool variables
        /// </summary>
        /// <param name="cVarName">Complete name of the variable</param>
        public void ClearPoolVariables(string cVarName)
        {
            // The null check covers calls made after Dispose, and any exception thrown by Remove
            // is swallowed, so a failed removal gives no error to the caller.
            lock (_lock)
            {
                if (_poolValuesManager != null)
                {
                    try
                    {
                        _poolValuesManager.Remove(cVarName);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Maps an efficiency pair to its name prefix; an enum value outside the three cases falls
        /// back to the DC_AC prefix and so addresses the DC_AC variables.
        /// </summary>
        private string GetEffSubPrefix(EfficiencyType efficiencyType)
        {
            string subprefix;
            switch (efficiencyType)
            {
                case EfficiencyType.DC_AC:
                    subprefix = PREFIX_Efficiency + NODE_Eff_DC_AC;
                    break;
                case EfficiencyType.AC_Mechanical:
                    subprefix = PREFIX_Efficiency + NODE_Eff_AC_Mechanical;
                    break;
                case EfficiencyType.DC_Mechanical:
                    subprefix = PREFIX_Efficiency + NODE_Eff_DC_Mechanical;
                    break;
                default:
                    subprefix = PREFIX_Efficiency + NODE_Eff_DC_AC;//dummy
                    break;
            }
            return subprefix;
        }

        /// <summary>
        /// Maps a calculation type to its node; any other value falls back to NODE_DC.
        /// </summary>
        private string GetSubPrefix(CalculationType calculationType)
        {
            string subprefix;
            switch (calculationType)
            {
                case CalculationType.DC:
                    subprefix = NODE_DC;
                    break;
                case CalculationType.AC:
                    subprefix = NODE_AC;
                    break;
                case CalculationType.Mechanical:
                    subprefix = NODE_Mechanical;
                    break;
                default:
                    subprefix = NODE_DC;//dummy
                    break;
            }
            return subprefix;
        }

        /// <summary>
        /// Resets the efficiency pool variables on re-calculation.
        /// </summary>
        public void ResetEffPoolVariables(EfficiencyType efficiencyType)
        {
            // Resets the five efficiency leaves P1, P2, η, u and w, the same set
            // SetEffPoolVariables writes; for DC_Mechanical these run from
            // "Efficiency.DC_Mechanical.P1" to "Efficiency.DC_Mechanical.w".
            string subprefix = GetEffSubPrefix(efficiencyType);
            _poolValuesManager.ReSetValue(subprefix + "P1");
            _poolValuesManager.ReSetValue(subprefix + "P2");
            _poolValuesManager.ReSetValue(subprefix + "η");
            _poolValuesManager.ReSetValue(subprefix + "u");
            _poolValuesManager.ReSetValue(subprefix + "w");
        }

        /// <summary>
        /// Resets all pool variables of the calculation type on re-calculation.
        /// </summary>
        public void ResetPoolVariables(CalculationType calculationType)
        {
            // The subprefix is computed before the switch because the four main leaves reset after
            // it need it.
            string subprefix = GetSubPrefix(calculationType);
            // A new result for one type invalidates both efficiency pairs that contain it: DC
            // resets DC_AC and DC_Mechanical, AC resets DC_AC and AC_Mechanical, and Mechanical
            // resets AC_Mechanical and DC_Mechanical. Each case also resets its own input
            // variables, while a type outside these cases gets only the four main leaves reset.
            switch (calculationType)
            {
                case CalculationType.DC:
                    ResetEffPoolVariables(EfficiencyType.DC_AC);
                    ResetEffPoolVariables(EfficiencyType.DC_Mechanical);
                    ResetDCInputPoolVariables();
                    break;
                case CalculationType.AC:
                    ResetEffPoolVariables(EfficiencyType.DC_AC);
                    ResetEffPoolVariables(EfficiencyType.AC_Mechanical);
                    ResetACInputPoolVariables();
                    break;
                case CalculationType.Mechanical:
                    ResetEffPoolVariables(EfficiencyType.AC_Mechanical);
                    ResetEffPoolVariables(EfficiencyType.DC_Mechanical);
                    ResetMechanicalInputPoolVariables();
                    break;
            }
            //set MU3 pool variables
            _poolValuesManager.ReSetValue(subprefix + "P");
            _poolValuesManager.ReSetValue(subprefix + "Range");
            _poolValuesManager.ReSetValue(subprefix + "u");
            _poolValuesManager.ReSetValue(subprefix + "w");
        }
        /// <summary>
        /// Sets the pool variables. It is called after every successful MU calculation 
        /// It assigns the MU3 variable here.
        /// </summary>
        /// <param name="calculationType">Type of calculation</param>
        /// <param name="calculator">Calculator</param>
        internal void ShowResults(CalculationType calculationType, Calculator calculator)
        {
            // Thin entry point; naming and unit scaling happen in
            // SetPoolVariables(CalculationType, Calculator).
            SetPoolVariables(calculationType, calculator);
        }
        /// <summary>
        /// Sets efficiency pool variables
        /// </summary>
        internal void ShowEffResults(EfficiencyType efficiencyType, EfficiencyCalculator calculator)
        {//unit for efficiency uncertainities is %
            // Efficiency and both of its uncertainties are multiplied by 100 before being stored
            // with unit %; for example, Efficiency 0.953 becomes 95.3. Pin and Pout pass through
            // unchanged as P1 and P2.
            SetEffPoolVariables(efficiencyType, calculator.Pin, calculator.Pout,
                100 * calculator.Efficiency, 100 * calculator.Efficiency_Uncertainty_Abs, 100 * calculator.Efficiency_Uncertainty_Rel);
        }

        /// <summary>
        /// Writes the four main leaves of a type: power, range and absolute uncertainty in W, and
        /// relative uncertainty w in %, so callers must pass w already in percent.
        /// </summary>
        public void SetPoolVariables(CalculationType calculationType, double power, double range, double u, double w)
        {
            string subprefix = GetSubPrefix(calculationType);
            //set pool variables
            _poolValuesManager.SetValue(subprefix + "P", power, "W");
            _poolValuesManager.SetValue(subprefix + "Range", range, "W");
            _poolValuesManager.SetValue(subprefix + "u", u, "W");
            _poolValuesManager.SetValue(subprefix + "w", w, "%");
        }

        /// <summary>
        /// Sets the pool variables for calculationType
        /// </summary>
        /// <param name="calculationType">Type of Calculation</param>
        public void SetPoolVariables(CalculationType calculationType, Calculator calculator)
        {
            // Only the relative uncertainty is scaled: a P_Uncertainty_Rel of 0.0025 is stored as
            // w = 0.25 %, while P, P_Range and P_Uncertainty_Abs stay in W.
            SetPoolVariables(calculationType, calculator.P, calculator.P_Range, calculator.P_Uncertainty_Abs, 100 * calculator.P_Uncertainty_Rel);
            // DC and AC both expect an ACDCCalculator, and Mechanical expects a
            // MechanicalCalculator. The as casts give null for any other calculator, the input
            // setters then write nothing, and only the four main leaves are updated.
            if (calculationType == CalculationType.DC)
            {
                ACDCCalculator dcCalculator = calculator as ACDCCalculator;
                SetDCInputPoolVariables(dcCalculator);
            }
            else if (calculationType == CalculationType.AC)
            {
                ACDCCalculator acCalculator = calculator as ACDCCalculator;
                SetACInputPoolVariables(acCalculator);
            }
            else if (calculationType == CalculationType.Mechanical)
            {
                MechanicalCalculator mechanicalCalculator = calculator as MechanicalCalculator;
                SetMechanicalInputPoolVariables(mechanicalCalculator);
            }
        }

        private void SetDCInputPoolVariables(ACDCCalculator dcCalculator)
        {
            // A null here means the calculator was not an ACDCCalculator, and the DC input
            // variables keep their previous values.
            if (dcCalculator != null)
            {
                string subprefix = GetSubPrefix(CalculationType.DC) + "Input.";
                _poolValuesManager.SetValue(subprefix + "U_Range", dcCalculator.U_Range, "V");
                _poolValuesManager.SetValue(subprefix + "I_Range", dcCalculator.I_Range, "A");
                _poolValuesManager.SetValue(subprefix + "Uin", dcCalculator.Uin, "V");
                _poolValuesManager.SetValue(subprefix + "Iin", dcCalculator.Iin, "A");
                // The recorder is stored as the text of SelectedRecorderModel, without a unit.
                _poolValuesManager.SetValue(subprefix + "Recorder", dcCalculator.SelectedRecorderModel.ToString());
                string currSname = "None", burdenRname = "None";
                // Only the first phase's sensor names are published. A null or empty Phases list
                // makes the ?.Count comparison false, so both names stay "None", as they also do
                // for a phase that has no sensor or no resistor.
                if (dcCalculator.Phases?.Count > 0)
                {
                    if (dcCalculator.Phases[0].CurrentSensor != null)
                        currSname = dcCalculator.Phases[0].CurrentSensor.Name;
                    if (dcCalculator.Phases[0].BurdenResistor != null)
                        burdenRname = dcCalculator.Phases[0].BurdenResistor.Name;
                }
                _poolValuesManager.SetValue(subprefix + "CurrentSensor", currSname);
                _poolValuesManager.SetValue(subprefix + "BurdenResistor", burdenRname);
            }
        }

        public void ResetDCInputPoolVariables()
        {
            // Resets the same seven DC input leaves that SetDCInputPoolVariables writes; keep both
            // lists in step when adding a leaf.
            string subprefix = GetSubPrefix(CalculationType.DC) + "Input.";
            _poolValuesManager.ReSetValue(subprefix + "U_Range");
            _poolValuesManager.ReSetValue(subprefix + "I_Range");
            _poolValuesManager.ReSetValue(subprefix + "Uin");
            _poolValuesManager.ReSetValue(subprefix + "Iin");
            _poolValuesManager.ReSetValue(subprefix + "Recorder");
            _poolValuesManager.ReSetValue(subprefix + "CurrentSensor");
            _poolValuesManager.ReSetValue(subprefix + "BurdenResistor");
        }
        private void SetACInputPoolVariables(ACDCCalculator acCalculator)
        {
            if (acCalculator != null)
            {
                string subprefix = GetSubPrefix(CalculationType.AC) + "Input.";
                _poolValuesManager.SetValue(subprefix + "U_Range", acCalculator.U_Range, "V");
                _poolValuesManager.SetValue(subprefix + "I_Range", acCalculator.I_Range, "A");
                _poolValuesManager.SetValue(subprefix + "Uin", acCalculator.Uin, "V");
                _poolValuesManager.SetValue(subprefix + "F", acCalculator.F, "Hz");
                // Fi is converted from radians to degrees, so π/6 is stored as 30 ˚.
                double Fi = acCalculator.Fi * 180.0 / Math.PI;
                _poolValuesManager.SetValue(subprefix + "Phi", Fi, "˚");
                _poolValuesManager.SetValue(subprefix + "Iin", acCalculator.Iin, "A");
                _poolValuesManager.SetValue(subprefix + "Recorder", acCalculator.SelectedRecorderModel.ToString());
                string currSname = "None", burdenRname = "None";
                // Same first-phase rule as the DC inputs, with "None" as the default for both
                // names.
                if (acCalculator.Phases?.Count > 0)
                {
                    if (acCalculator.Phases[0].CurrentSensor != null)
                        currSname = acCalculator.Phases[0].CurrentSensor.Name;
                    if (acCalculator.Phases[0].BurdenResistor != null)
                        burdenRname = acCalculator.Phases[0].BurdenResistor.Name;
                }
                _poolValuesManager.SetValue(subprefix + "CurrentSensor", currSname);
                _poolValuesManager.SetValue(subprefix + "BurdenResistor", burdenRname);
            }
        }
        public void ResetACInputPoolVariables()
        {
            // Mirrors the nine AC input leaves written above, including F and Phi, which the DC
            // set lacks.
            string subprefix = GetSubPrefix(CalculationType.AC) + "Input.";
            _poolValuesManager.ReSetValue(subprefix + "U_Range");
            _poolValuesManager.ReSetValue(subprefix + "I_Range");
            _poolValuesManager.ReSetValue(subprefix + "Uin");
            _poolValuesManager.ReSetValue(subprefix + "F");
            _poolValuesManager.ReSetValue(subprefix + "Phi");
            _poolValuesManager.ReSetValue(subprefix + "Iin");
            _poolValuesManager.ReSetValue(subprefix + "Recorder");
            _poolValuesManager.ReSetValue(subprefix + "CurrentSensor");
            _poolValuesManager.ReSetValue(subprefix + "BurdenResistor");
        }
        private void SetMechanicalInputPoolVariables(MechanicalCalculator mechanicalCalculator)
        {
            if (mechanicalCalculator != null)
            {
                string subprefix = GetSubPrefix(CalculationType.Mechanical) + "Input.";
                //Mechanical Recorder
                _poolValuesManager.SetValue(subprefix + "Recorder", mechanicalCalculator.SelectedRecorderModel.ToString());
                _poolValuesManager.SetValue(subprefix + "MeasuringTime", mechanicalCalculator.MeasuringTime, "s");
                _poolValuesManager.SetValue(subprefix + "MechanicalSpeedIncrements", mechanicalCalculator.MechanicalSpeedIncrements, "Pulses/rev");
                _poolValuesManager.SetValue(subprefix + "M", mechanicalCalculator.M, "Nm");
                _poolValuesManager.SetValue(subprefix + "n", mechanicalCalculator.n, "RPM");
                _poolValuesManager.SetValue(subprefix + "M_nom", mechanicalCalculator.Mnom, "Nm");
                _poolValuesManager.SetValue(subprefix + "N_nom", mechanicalCalculator.Nnom, "RPM");
                _poolValuesManager.SetValue(subprefix + "M_RangeMax", mechanicalCalculator.M_RangeMax, "Nm");
                _poolValuesManager.SetValue(subprefix + "M_RangeMin", mechanicalCalculator.M_RangeMin, "Nm");
                // The torque sensor name defaults to "None" when no sensor is set; the torque
                // bandwidth is stored under the leaf "FrequencyTorque".
                string sensorName = "None";
                if (mechanicalCalculator.TorqueSensor != null)
                    sensorName = mechanicalCalculator.TorqueSensor.Name;
                _poolValuesManager.SetValue(subprefix + "TorqueSensor", sensorName);
                _poolValuesManager.SetValue(subprefix + "FrequencyTorque", mechanicalCalculator.FreqTorque, "Hz");
            }
        }

        public void ResetMechanicalInputPoolVariables()
        {
            // Resets the same eleven leaves that SetMechanicalInputPoolVariables writes; the order
            // differs, which has no effect because each leaf is addressed by name.
            string subprefix = GetSubPrefix(CalculationType.Mechanical) + "Input.";
            //Mechanical Recorder
            _poolValuesManager.ReSetValue(subprefix + "Recorder");
            _poolValuesManager.ReSetValue(subprefix + "M");
            _poolValuesManager.ReSetValue(subprefix + "n");
            _poolValuesManager.ReSetValue(subprefix + "MeasuringTime");
            _poolValuesManager.ReSetValue(subprefix + "MechanicalSpeedIncrements");
            _poolValuesManager.ReSetValue(subprefix + "M_nom");
            _poolValuesManager.ReSetValue(subprefix + "N_nom");
            _poolValuesManager.ReSetValue(subprefix + "M_RangeMax");
            _poolValuesManager.ReSetValue(subprefix + "M_RangeMin");
            _poolValuesManager.ReSetValue(subprefix + "TorqueSensor");
            _poolValuesManager.ReSetValue(subprefix + "FrequencyTorque");
        }

        /// <summary>
        /// All five values are stored as given, P1 and P2 in W and η, u and w in %, so callers pass
        /// percentages as ShowEffResults does.
        /// </summary>
        public void SetEffPoolVariables(EfficiencyType efficiencyType, double p1, double p2, double efficiency, double u, double w)
        {
            string subprefix = GetEffSubPrefix(efficiencyType);
            //set pool variables
            _poolValuesManager.SetValue(subprefix + "P1", p1, "W");
            _poolValuesManager.SetValue(subprefix + "P2", p2, "W");
            _poolValuesManager.SetValue(subprefix + "η", efficiency, "%");
            _poolValuesManager.SetValue(subprefix + "u", u, "%");
            _poolValuesManager.SetValue(subprefix + "w", w, "%");
        }

        #region Cleanup


        /// <summary>
        /// Clears the pool all variables.
        /// </summary>
        public void ClearAllPoolVariables()
        {
            // Runs under the same lock as ClearPoolVariables. Clearing the manager is skipped
            // after Dispose and its exceptions are swallowed, but ClearMUThree runs in either
            // case.
            lock (_lock)
            {
                if (_poolValuesManager != null)
                {
                    try
                    {
                        _poolValuesManager.ClearAll();
                    }
                    catch { }
                }
                ClearMUThree();
            }
        }
        private void ClearMUThree()
        {
            // Works on the pool entries directly instead of through the manager: each entry whose
            // name matches PREFIX followed by a wildcard, of any entry type, has its current data
            // source removed.
            DataSrcManager.DataManager dataManager = new DataSrcManager.DataManagerClass();
            Array list = null;
            dataManager.PoolEntries.GetNames(Perception.Sheets.MU.DataSourceManager.PREFIX + "*", DataSrcManager.PoolEntryType.AllEntries, out list);
            // Exceptions raised in this loop are not caught, so they propagate out of
            // ClearAllPoolVariables and Dispose.
            foreach (string strName in list)
            {
                DataSrcManager.PoolEntry pe = dataManager.PoolEntries[strName] as DataSrcManager.PoolEntry;
                pe.RemoveDataSource(pe.DataSource);
            }
        }
        #endregion

        #region IDisposable Members

        public bool IsDisposed
        {
            get { return _disposed; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposing)
        {
            // Repeat calls return at once, so clearing and disposing the manager happen only on
            // the first call.
            if (_disposed)
                return;
            // Clearing runs before the manager is disposed because ClearAll needs a live manager.
            // Afterwards the field is null, so the Set and Reset methods, which do not check it,
            // must not be called.
            this.ClearAllPoolVariables();
            if (_poolValuesManager != null)
            {
                _poolValuesManager.Dispose();
                _poolValuesManager = null;
            }
            _disposed = true;
        }

        #endregion
        #endregion
    }

}
