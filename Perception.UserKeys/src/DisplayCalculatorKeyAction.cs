/*
 * Reads two cursor positions from a chart display, orders them into a span, and runs the enabled
 * waveform calculations over the display's active trace. The results are written into the shared
 * pool values manager. DoKeyAction takes a DisplayCalculatorKeyActionInfo that carries one flag
 * per CalcType, the display, a name prefix and a time option. It saves the prefix in an instance
 * field, and each pool name built later in the call reads that field. The enabled calculations
 * fall into five groups, and each group that has at least one flag set runs its own calculation
 * object once. Static helpers map each CalcType to a localized label, back from that label, and to
 * the fixed suffix used in pool names.
 */
using System;

using Perception.Components;

using Perception.WavCalc;


namespace Perception.UserKeys
{
    /// <summary>
    /// Reads the two vertical cursors on the display, then runs the waveform calculations that are
    /// switched on. Each result is stored as a pool variable named from the datasource name plus a
    /// fixed suffix.
    /// </summary>
    public class DisplayCalculatorKeyAction : BaseKeyAction, IDisplayCalculatorKeyAction
    {
        /// <summary>
        /// Set at the start of each DoKeyAction call and read by GetFullPoolName for every write
        /// and reset in that call. Because it is an instance field, the value stays on the object
        /// between calls and is replaced by the next call.
        /// </summary>
        private string m_strDatasource = string.Empty;
        /// <summary>
        /// These three suffixes are added to the datasource name for the entries that
        /// DoCalculations writes next to the results. For example, the prefix "Calc1" gives
        /// "Calc1Source", "Calc1X1" and "Calc1X2". They are built from KeyActionInfo.DatasourceName
        /// directly rather than through GetFullPoolName, which holds the same text during a call.
        /// </summary>
        private const string CALC_USED_TRACE = "Source";
        private const string CALC_X_FROM = "X1";
        private const string CALC_X_TO = "X2";

        #region Static Functions

        /// <summary>
        /// Resource strings give the names shown to the user. An unknown value gives an empty
        /// string.
        /// </summary>
        public static string CalcTypeToString(CalcType aType)
        {
            // StringToCalcType compares against these same resource strings. A CalcType added here
            // also needs a matching branch there, or its label cannot be parsed back.
            switch (aType)
            {
                case CalcType.RMS:              return Perception.UserKeys.Properties.Resources.CALC_TYPE_RMS;
                case CalcType.Mean:             return Perception.UserKeys.Properties.Resources.CALC_TYPE_MEAN;
                case CalcType.Sigma:            return Perception.UserKeys.Properties.Resources.CALC_TYPE_STANDARD_DEV;
                case CalcType.Max:              return Perception.UserKeys.Properties.Resources.CALC_TYPE_MAX;
                case CalcType.MaxPos:           return Perception.UserKeys.Properties.Resources.CALC_TYPE_MAXPOS;
                case CalcType.Min:              return Perception.UserKeys.Properties.Resources.CALC_TYPE_MIN;
                case CalcType.MinPos:           return Perception.UserKeys.Properties.Resources.CALC_TYPE_MINPOS;
                case CalcType.PeakPeak:         return Perception.UserKeys.Properties.Resources.CALC_TYPE_PEAKPEAK;
                case CalcType.AreaUnderCurve:   return Perception.UserKeys.Properties.Resources.CALC_TYPE_AREA_UNDER_CURVE;
                case CalcType.EnergyUnderCurve: return Perception.UserKeys.Properties.Resources.CALC_TYPE_ENERGY_UNDER_CURVE;
                case CalcType.Period:           return Perception.UserKeys.Properties.Resources.CALC_TYPE_PERIOD;
                case CalcType.Frequency:        return Perception.UserKeys.Properties.Resources.CALC_TYPE_FREQUENCY;
                case CalcType.Cycles:           return Perception.UserKeys.Properties.Resources.CALC_TYPE_CYCLES;
                case CalcType.RiseTime:         return Perception.UserKeys.Properties.Resources.CALC_TYPE_RISETIME;
                case CalcType.RiseTimePosition: return Perception.UserKeys.Properties.Resources.CALC_TYPE_RISETIME_POS;
                case CalcType.FallTime:         return Perception.UserKeys.Properties.Resources.CALC_TYPE_FALLTIME;
                case CalcType.FallTimePosition: return Perception.UserKeys.Properties.Resources.CALC_TYPE_FALLTIME_POS;
                case CalcType.PulseTime:        return Perception.UserKeys.Properties.Resources.CALC_TYPE_PULSETIME;
                case CalcType.PulseTimePosition:return Perception.UserKeys.Properties.Resources.CALC_TYPE_PULSETIME_POS;
                // The empty string also comes back for any enum value not listed above.
                default:                        return "";
            }
        }

        /// <summary>
        /// This is the inverse of CalcTypeToString and compares exactly against the resource text,
        /// so it depends on the current UI language. When nothing matches it returns false and sets
        /// the output to RMS only because an out value has to be assigned.
        /// </summary>
        public static bool StringToCalcType(string cCalcType, out CalcType aCalcType)
        {
            // The string == operator compares ordinally and with case, so a label that differs
            // only in case or has extra spaces does not match. If two resources ever share the
            // same text, the branch that comes first wins.
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_RMS)
            {
                aCalcType = CalcType.RMS;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_MEAN)
            {
                aCalcType = CalcType.Mean;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_STANDARD_DEV)
            {
                aCalcType = CalcType.Sigma;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_MAX)
            {
                aCalcType = CalcType.Max;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_MAXPOS)
            {
                aCalcType = CalcType.MaxPos;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_MIN)
            {
                aCalcType = CalcType.Min;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_MINPOS)
            {
                aCalcType = CalcType.MinPos;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_PEAKPEAK)
            {
                aCalcType = CalcType.PeakPeak;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_AREA_UNDER_CURVE)
            {
                aCalcType = CalcType.AreaUnderCurve;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_ENERGY_UNDER_CURVE)
            {
                aCalcType = CalcType.EnergyUnderCurve;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_PERIOD)
            {
                aCalcType = CalcType.Period;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_FREQUENCY)
            {
                aCalcType = CalcType.Frequency;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_CYCLES)
            {
                aCalcType = CalcType.Cycles;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_RISETIME)
            {
                aCalcType = CalcType.RiseTime;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_RISETIME_POS)
            {
                aCalcType = CalcType.RiseTimePosition;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_FALLTIME)
            {
                aCalcType = CalcType.FallTime;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_FALLTIME_POS)
            {
                aCalcType = CalcType.FallTimePosition;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_PULSETIME)
            {
                aCalcType = CalcType.PulseTime;
                return true;
            }
            if (cCalcType == Perception.UserKeys.Properties.Resources.CALC_TYPE_PULSETIME_POS)
            {
                aCalcType = CalcType.PulseTimePosition;
                return true;
            }

            aCalcType = CalcType.RMS;
            return false;
        }

        /// <summary>
        /// These suffixes are part of the pool variable names that users refer to, so renaming one
        /// breaks existing references. "PulsTime" and "PulsTimePosition" are kept as spelled.
        /// </summary>
        public static string CalcTypeToPoolName(CalcType aType)
        {
            // These suffixes are fixed text and are not read from resources, so pool names stay
            // the same whatever the UI language is.
            switch (aType)
            {
                case CalcType.RMS: return "RMS";
                case CalcType.Mean: return "Mean";
                case CalcType.Max: return "Max";
                case CalcType.MaxPos: return "MaxPos";
                case CalcType.Min: return "Min";
                case CalcType.MinPos: return "MinPos";
                // Not every suffix equals the enum member's name (PeakPeak becomes "PeakToPeak"),
                // so pool names cannot be derived from the enum text.
                case CalcType.PeakPeak: return "PeakToPeak";
                case CalcType.Sigma: return "Sigma";
                case CalcType.AreaUnderCurve: return "AreaUnderCurve";
                case CalcType.EnergyUnderCurve: return "EnergyUnderCurve";
                case CalcType.Period: return "Period";
                case CalcType.Frequency: return "Frequency";
                case CalcType.Cycles: return "Cycles";
                case CalcType.RiseTime: return "RiseTime";
                case CalcType.RiseTimePosition: return "RiseTimePosition";
                case CalcType.FallTime: return "FallTime";
                case CalcType.FallTimePosition: return "FallTimePosition";
                case CalcType.PulseTime: return "PulsTime";
                case CalcType.PulseTimePosition: return "PulsTimePosition";
                // An unlisted value gives an empty suffix, and GetFullPoolName would then return
                // the bare datasource name.
                default: return "";
            }
        }
        #endregion

        /// <summary>
        /// Cursors can be placed in either order. The swap below makes sure dValue1 is at or before
        /// dValue2, so each calculation gets an ordered interval.
        /// </summary>
        public void DoKeyAction(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            // Set first because both the reset path and every calculation path build their pool
            // names through GetFullPoolName, which reads this field.
            m_strDatasource = KeyActionInfo.DatasourceName;
            // This initial value is overwritten by both out calls and is never read after that.
            string strUnit = "s";

            // The two cursor positions are passed raw to the calculations as the span limits. Only
            // the X1/X2 entries and the position results are converted through GetCorrectTime
            // before they are stored.
            double dValue1 = Helper.GetDisplayDSValue(KeyActionInfo.Display, "Cursor1.XPosition", out strUnit);
            double dValue2 = Helper.GetDisplayDSValue(KeyActionInfo.Display, "Cursor2.XPosition", out strUnit);

            double dValue;
            // For example, cursors at 0.8 and 0.2 become dValue1 = 0.2 and dValue2 = 0.8. Equal
            // positions are not swapped and give a span of zero width.
            if (dValue1 > dValue2)
            {
                dValue = dValue2;
                dValue2 = dValue1;
                dValue1 = dValue;
            }

            // With no active trace, the enabled result variables are reset instead of keeping the
            // previous cursor span's values.
            RecordingInterface.IDataSrc myDS = DisplayHelper.GetActiveDataSource(KeyActionInfo.Display);
            // On this path the cursor values read above are dropped. The Source, X1 and X2 entries
            // are not touched, so they keep whatever the pool held before.
            if (myDS == null)
            {
                ResetAllPoolVariables(KeyActionInfo);
                return;
            }

            // The ordered pair becomes aFrom and aTo for every calculation group.
            DoCalculations(KeyActionInfo, myDS, dValue1, dValue2);
        }

        /// <summary>
        /// For example, a datasource "Calc1" with Mean gives "Calc1Mean". The prefix comes from the
        /// last DoKeyAction call.
        /// </summary>
        private string GetFullPoolName(CalcType aCalcType)
        {
            return string.Format("{0}{1}", m_strDatasource, CalcTypeToPoolName(aCalcType));
        }

        /// <summary>
        /// Only flagged results are reset, and results that are switched off keep their current
        /// pool values.
        /// </summary>
        private void ResetAllPoolVariables(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            // The manager comes from UserKeyManager's shared instance, so the resets here are seen
            // by every reader of that pool.
            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            string myPoolName;
            // The index into Calculations is the CalcType value cast to int, so the array order
            // must follow the enum order.
            for (int i = 0; i < KeyActionInfo.Calculations.Length; i++ )
            {
                if (KeyActionInfo.Calculations[i])
                {
                    // For example, with the prefix "Calc1" and the flag at Mean's index set, this
                    // resets "Calc1Mean".
                    myPoolName = GetFullPoolName((CalcType)i);
                    aManager.ReSetValue(myPoolName);
                }
            }
        }

        /// <summary>
        /// Every group test and every single write in this class asks this method, so the
        /// Calculations array decides both which passes run and which results are stored.
        /// </summary>
        public bool IsCalculationEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo, CalcType aCalcType)
        {
            // The enum value cast to int is used directly as the array index.
            int ID = (int)aCalcType;
            // A negative enum value gives false instead of being used to index the array.
            if (ID < 0)
                return false;
            if (ID > KeyActionInfo.Calculations.Length)
                return false;
            return KeyActionInfo.Calculations[ID];
        }

        /// <summary>
        /// Each group runs one waveform pass at most, however many of its results are switched on.
        /// The source name and the X range are written only when at least one group ran.
        /// </summary>
        private void DoCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            // Stays false when no flag is set at all. In that case nothing is written to the pool,
            // not even the Source and span entries.
            bool bDone = false;
            // The groups are checked in a fixed order. Each one builds its own calculation object
            // and writes results under names that no other group uses.
            if (MinMaxCalculationsEnabled(KeyActionInfo))
            {
                DoMinMaxCalculations(KeyActionInfo, myDS, aFrom, aTo);
                bDone = true;
            }
            if (StatisticsCalculationsEnabled(KeyActionInfo))
            {
                DoStatisticsCalculations(KeyActionInfo, myDS, aFrom, aTo);
                bDone = true;
            }
            if (AreaEnergyEnabled(KeyActionInfo))
            {
                DoAreaEnergyUnderCurveCalculations(KeyActionInfo, myDS, aFrom, aTo);
                bDone = true;
            }
            if (PeriodAndCounterEnabled(KeyActionInfo))
            {
                DoPeriodAndCounterCalculations(KeyActionInfo, myDS, aFrom, aTo);
                bDone = true;
            }
            if (PulseCalculationsEnabled(KeyActionInfo))
            {
                DoPulseCalculations(KeyActionInfo, myDS, aFrom, aTo);
                bDone = true;
            }

            if (bDone)
            {
                PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
                // Stores the trace's own name, not the prefix, so the pool shows which trace the
                // results came from.
                aManager.SetValue(KeyActionInfo.DatasourceName + CALC_USED_TRACE, myDS.Name);
                // X1 and X2 are the ordered cursor times, adjusted the same way as the position
                // results so that the two can be compared.
                aManager.SetValue(KeyActionInfo.DatasourceName + CALC_X_FROM, GetCorrectTime(aFrom, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger), myDS.XUnit);
                // Both span limits are stored with the trace's X unit, the same unit the position
                // results use.
                aManager.SetValue(KeyActionInfo.DatasourceName + CALC_X_TO, GetCorrectTime(aTo, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger), myDS.XUnit);
            }
        }

        /// <summary>
        /// All five of these results come from the same WavMinMax pass, so any one of them being
        /// enabled is enough to run it.
        /// </summary>
        private bool MinMaxCalculationsEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Max))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.MaxPos))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Min))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.MinPos))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.PeakPeak))
                return true;
            return false;
        }

        /// <summary>
        /// Mean, sigma and RMS all come from WavStatistics, so any one of the three triggers that
        /// pass.
        /// </summary>
        private bool StatisticsCalculationsEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Mean))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Sigma))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.RMS))
                return true;
            return false;
        }

        /// <summary>
        /// Area and energy both come from one WavAreaEnergy pass.
        /// </summary>
        private bool AreaEnergyEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            if (IsCalculationEnabled(KeyActionInfo, CalcType.AreaUnderCurve))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.EnergyUnderCurve))
                return true;
            return false;
        }

        /// <summary>
        /// Frequency, period and cycle count all come from the WavPeriodAndCounter result.
        /// </summary>
        private bool PeriodAndCounterEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Frequency))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Period))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Cycles))
                return true;
            return false;
        }

        /// <summary>
        /// Three durations and three positions, all read from one WavPulse run.
        /// </summary>
        private bool PulseCalculationsEnabled(DisplayCalculatorKeyActionInfo KeyActionInfo)
        {
            if (IsCalculationEnabled(KeyActionInfo, CalcType.RiseTime))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.PulseTime))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.FallTime))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.RiseTimePosition))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.PulseTimePosition))
                return true;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.FallTimePosition))
                return true;
            return false;
        }

        /// <summary>
        /// A failed pass stores NaN rather than 0, so a failure cannot be confused with a real zero
        /// reading. Only the switched-on results are written.
        /// </summary>
        private void DoMinMaxCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            // The calculation object is built with the trace and the ordered span, and Exec runs
            // it. The results are read out only when Exec reports OK.
            WavMinMax aMinMax = new WavMinMax(myDS, aFrom, aTo);
            WavCalcResult aResult = aMinMax.Exec();
            // These zeros are placeholders. Both branches below overwrite all four, either with
            // results or with NaN.
            double dMin = 0.0;
            double dMax = 0.0;
            double dMinPos = 0.0;
            double dMaxPos = 0.0;
            // Result fills the four values by reference in the order min, max, min position, max
            // position.
            if (aResult == WavCalcResult.OK)
                aMinMax.Result(ref dMin, ref dMax, ref dMinPos, ref dMaxPos);
            else
            {
                dMin = double.NaN;
                dMax = double.NaN;
                dMinPos = double.NaN;
                dMaxPos = double.NaN;
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Max))
                aManager.SetValue(GetFullPoolName(CalcType.Max), dMax, myDS.YUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.MaxPos))
            {
                // Positions are X-axis times and are converted only when stored. Min, max and
                // peak-to-peak are Y values and are stored unchanged.
                dMaxPos = GetCorrectTime(dMaxPos, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
                aManager.SetValue(GetFullPoolName(CalcType.MaxPos), dMaxPos, myDS.XUnit);
            }

            if (IsCalculationEnabled(KeyActionInfo, CalcType.Min))
                aManager.SetValue(GetFullPoolName(CalcType.Min), dMin, myDS.YUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.MinPos))
            {
                dMinPos = GetCorrectTime(dMinPos, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
                aManager.SetValue(GetFullPoolName(CalcType.MinPos), dMinPos, myDS.XUnit);
            }

            // For example, a max of 3.2 and a min of -1.1 give 4.3. Math.Abs keeps the value
            // non-negative, and after a failed pass the NaN values carry through to a NaN result.
            if (IsCalculationEnabled(KeyActionInfo, CalcType.PeakPeak))
                aManager.SetValue(GetFullPoolName(CalcType.PeakPeak), Math.Abs(dMax - dMin), myDS.YUnit);
        }

        /// <summary>
        /// Mean, RMS and sigma come from one pass over the span and are all in the trace's Y unit.
        /// </summary>
        private void DoStatisticsCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            string sUnit = myDS.YUnit;

            // Runs over the same ordered span as the other groups.
            WavStatistics aStatistics = new WavStatistics(myDS, aFrom, aTo);
            WavCalcResult aResult = aStatistics.Exec();
            double dMean = 0.0;
            double dRMS = 0.0;
            double dSigma = 0.0;

            // Result fills the values by reference in the order mean, RMS, sigma.
            if (aResult == WavCalcResult.OK)
                aStatistics.Result(ref dMean, ref dRMS, ref dSigma);
            else
            {
                dMean = double.NaN;
                dRMS = double.NaN;
                dSigma = double.NaN;
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Mean))
                aManager.SetValue(GetFullPoolName(CalcType.Mean), dMean, myDS.YUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.RMS))
                aManager.SetValue(GetFullPoolName(CalcType.RMS), dRMS, myDS.YUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.Sigma))
                aManager.SetValue(GetFullPoolName(CalcType.Sigma), dSigma, myDS.YUnit);

        }

        private void DoAreaEnergyUnderCurveCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            // A single pass yields both area and energy, and each is stored only if its own flag
            // is set.
            WavAreaEnergy aAreaEnergy = new WavAreaEnergy(myDS, aFrom, aTo);
            WavCalcResult aResult = aAreaEnergy.Exec();
            double dArea = 0.0;
            double dEnergy = 0.0;
            if (aResult == WavCalcResult.OK)
                aAreaEnergy.Result(ref dArea, ref dEnergy);
            else
            {
                dArea = double.NaN;
                dEnergy = double.NaN;
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.AreaUnderCurve))
            {
                // Area is Y times X. For example, V with s gives the unit "V.s".
                string myUnit = string.Format("{0}.{1}", myDS.YUnit, myDS.XUnit);
                aManager.SetValue(GetFullPoolName(CalcType.AreaUnderCurve), dArea, myUnit);
            }

            if (IsCalculationEnabled(KeyActionInfo, CalcType.EnergyUnderCurve))
            {
                // Energy uses Y squared times X, for example "V².s".
                string myUnit = string.Format("{0}².{1}", myDS.YUnit, myDS.XUnit);
                aManager.SetValue(GetFullPoolName(CalcType.EnergyUnderCurve), dEnergy, myUnit);
            }
        }

        private void DoPeriodAndCounterCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            // Built with the same trace and span, and its results are read only after Exec reports
            // OK.
            WavPeriodAndCounter aPeriodCounter = new WavPeriodAndCounter(myDS, aFrom, aTo);
            WavCalcResult aResult = aPeriodCounter.Exec();
            double dPeriod = 0.0;
            double dFrequency = 0.0;
            double dTimeOffset = 0.0;
            // The cycle count has no NaN, so a failed pass stores 0 cycles, while period and
            // frequency become NaN.
            long dCycles = 0;
            if (aResult == WavCalcResult.OK)
                aPeriodCounter.Result(ref dPeriod, ref dFrequency, ref dTimeOffset, ref dCycles);
            else
            {
                dPeriod = double.NaN;
                dFrequency = double.NaN;
                dTimeOffset = double.NaN;
                dCycles = 0;
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Period))
                aManager.SetValue(GetFullPoolName(CalcType.Period), dPeriod, myDS.XUnit);

            // The unit is fixed as "Hz", whatever the trace's X unit is.
            if (IsCalculationEnabled(KeyActionInfo, CalcType.Frequency))
                aManager.SetValue(GetFullPoolName(CalcType.Frequency), dFrequency, "Hz");

            if (IsCalculationEnabled(KeyActionInfo, CalcType.Cycles))
                aManager.SetValue(GetFullPoolName(CalcType.Cycles), (double)dCycles, "");
        }

        /// <summary>
        /// Durations are stored as they are. Only the three position values are passed through
        /// GetCorrectTime, because only they are points on the time axis.
        /// </summary>
        private void DoPulseCalculations(DisplayCalculatorKeyActionInfo KeyActionInfo, RecordingInterface.IDataSrc myDS, double aFrom, double aTo)
        {
            // Unlike the other groups, WavPulse's results are read from properties rather than
            // through a Result call with ref arguments.
            WavPulse aPulse = new WavPulse(myDS, aFrom, aTo);
            WavCalcResult aResult = aPulse.Exec();
            // Declared without initial values, which is allowed because both branches below assign
            // all six before any of them is read.
            double dRiseTime, dFallTime, dPulseTime, dRiseTimePos, dFallTimePos, dPulseTimePos;
            if (aResult == WavCalcResult.OK)
            {
                dRiseTime = aPulse.RiseTime;
                dFallTime = aPulse.FallTime;
                dPulseTime = aPulse.PulseTime;
                dRiseTimePos = aPulse.RiseTimePosition;
                dFallTimePos = aPulse.FallTimePosition;
                dPulseTimePos = aPulse.PulseTimePosition;
            }
            else
            {
                dRiseTime = double.NaN;
                dFallTime = double.NaN;
                dPulseTime = double.NaN;
                dRiseTimePos = double.NaN;
                dFallTimePos = double.NaN;
                dPulseTimePos = double.NaN;
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            // Rise, fall and pulse times are durations and are stored with the trace's X unit.
            if (IsCalculationEnabled(KeyActionInfo, CalcType.RiseTime))
                aManager.SetValue(GetFullPoolName(CalcType.RiseTime), dRiseTime, myDS.XUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.FallTime))
                aManager.SetValue(GetFullPoolName(CalcType.FallTime), dFallTime, myDS.XUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.PulseTime))
                aManager.SetValue(GetFullPoolName(CalcType.PulseTime), dPulseTime, myDS.XUnit);

            if (IsCalculationEnabled(KeyActionInfo, CalcType.RiseTimePosition))
            {
                dRiseTimePos = GetCorrectTime(dRiseTimePos, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
                aManager.SetValue(GetFullPoolName(CalcType.RiseTimePosition), dRiseTimePos, myDS.XUnit);
            }

            if (IsCalculationEnabled(KeyActionInfo, CalcType.FallTimePosition))
            {
                dFallTimePos = GetCorrectTime(dFallTimePos, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
                aManager.SetValue(GetFullPoolName(CalcType.FallTimePosition), dFallTimePos, myDS.XUnit);
            }

            if (IsCalculationEnabled(KeyActionInfo, CalcType.PulseTimePosition))
            {
                dPulseTimePos = GetCorrectTime(dPulseTimePos, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
                aManager.SetValue(GetFullPoolName(CalcType.PulseTimePosition), dPulseTimePos, myDS.XUnit);
            }
        }
    }

    /// <summary>
    /// The settings object passed to DoKeyAction. It holds the per-type flags, the display to read
    /// cursors from, the prefix for pool names and the relative-time option. Unlike
    /// CustomKeyActionInfo, every member here has a setter.
    /// </summary>
    public class DisplayCalculatorKeyActionInfo : BaseKeyActionInfo, IDisplayCalculatorKeyActionInfo
    {
        /// <summary>
        /// There is one flag per CalcType, and the flag's index is the enum value. The 19 entries
        /// match the 19 types listed in CalcTypeToString.
        /// </summary>
        private bool[] m_bCalculations = new bool[19];
        /// <summary>
        /// The setter accepts any array. IsCalculationEnabled and ResetAllPoolVariables both use
        /// CalcType values as positions in whatever array is set here.
        /// </summary>
        public bool[] Calculations
        {
            get { return m_bCalculations; }
            set { m_bCalculations = value; }
        }

        /// <summary>
        /// DoKeyAction reads the cursor positions and the active data source from this display, and
        /// it is also passed to GetCorrectTime when times are stored.
        /// </summary>
        Display m_Display;
        public Display Display
        {
            get { return m_Display; }
            set { m_Display = value; }
        }

        /// <summary>
        /// Starts empty, so without a name every pool entry is just the suffix. For example, Mean
        /// becomes "Mean" and the span start becomes "X1".
        /// </summary>
        string m_strDatasourceName = string.Empty;
        public string DatasourceName
        {
            get { return m_strDatasourceName; }
            set { m_strDatasourceName = value; }
        }

        /// <summary>
        /// The false default matches the DefaultValue attribute below, so the property grid treats
        /// false as the unchanged value.
        /// </summary>
        private bool m_bUseRelativeTimeToTrigger = false;
        /// <summary>
        /// Shown in the property grid. When true, stored times pass through GetCorrectTime with the
        /// relative-to-trigger option.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Use Relative Time To Trigger")]
        [System.ComponentModel.Category("Key-Behaviour")]
        public bool UseRelativeTimeToTrigger
        {
            get { return m_bUseRelativeTimeToTrigger; }
            set { m_bUseRelativeTimeToTrigger = value; }
        }
    }
}
