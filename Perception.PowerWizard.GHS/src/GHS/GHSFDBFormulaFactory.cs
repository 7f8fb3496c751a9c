/*
 * Builds the expression strings that each GHS formula-database operation becomes in the target
 * formula language. Every item holds its inputs and the factory that created it, and its
 * Expression property turns those inputs into text. GetInputName decides how each input appears: a
 * named operation is referenced as "Formula.<name>", an unnamed one is inlined in parentheses, and
 * any other input contributes its post-processing expression. Cycle functions find their cycle
 * count from a cycle detector, from a "<group>.Cycle_count" formula, or fall back to "1". Because
 * that lookup sets the Resolved flag as a side effect, Resolved means something only after
 * Expression has been read.
 */
using System;
using System.Linq;
using System.Text;
using Perception.PowerWizard.Interfaces;
using System.Drawing;
using Perception.FormulaDatabase.StandardFunctions.SensorFunctions;
using Perception.FormulaDatabase.StandardFunctions;
using System.Xml;
using Perception.Core.Diagnostics;
using Perception.FormulaDatabase.StandardFunctions.Cycle;
using Perception.Core.Property;
using Perception.FormulaDatabase.StandardFunctions.Miscellaneous;
using System.Windows.Forms;
using Perception.FormulaDatabase.StandardFunctions.eDrive;
using DataSrcManager;
using Perception.SystemDossier;
using Perception.EngineCommon.EngineOrderCodes;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// Emits a single-argument Abs call on the first input; any further inputs are ignored. For
    /// example, a named input "Speed" gives "@&lt;Abs name&gt; ( Formula.Speed )", where the name
    /// has first been passed through MakeValidname.
    /// </summary>
    internal class FDBAbs : FDBItem
    {
        public FDBAbs(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
         }

        internal override string Expression
        {
            get
            {
                return "@" + AbsFunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    /// <summary>
    /// Joins every input with " + " in array order, so inputs a, b and c give "a + b + c". Operands
    /// are not wrapped in parentheses; a named operand appears as a Formula reference, and a raw
    /// input is inserted as it stands.
    /// </summary>
    internal class FDBAdd : FDBItem
    {
        public FDBAdd(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // An empty input array yields an empty string here, whereas FDBDivide and
                // FDBMultiply have no such guard and index Inputs[0] directly.
                if (Inputs.Length > 0)
                {
                    string expression = GetInputName(Inputs[0]);

                    for (int n = 1; n < Inputs.Length; n++)
                    {
                        expression += " + " + GetInputName(Inputs[n]);
                    }

                    return expression;
                }

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Forwards another step unchanged: its expression is just the reference to its first input, so
    /// an alias of a named formula becomes "Formula.&lt;name&gt;".
    /// </summary>
    internal class FDBAlias : FDBItem, IGHSChannelRelatedFormulaInput
    {
        public FDBAlias(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // For Alias functions the input name will be the name of the execution step e.g. _SensorMeas_
                return GetInputName(Inputs[0]);
            }
        }

        /// <summary>
        /// Finds the channel that the function is associated with if it can. Only
        /// analog sensor channel will return this other wise it will return null
        /// </summary>
        IPWChannel IGHSChannelRelatedFormulaInput.Channel
        {
            get 
            {
                // The input is a string expression
                return Parent.GetChannelFromExpression(Inputs[0].PostProcessingExpression);
            }
        }
    }

    /// <summary>
    /// Reads Inputs[0].RealTimeExpression directly instead of calling GetInputName. FDBItem returns
    /// an empty RealTimeExpression, so this yields text only when the input is not another FDB
    /// item.
    /// </summary>
    internal class FDBComment : FDBItem
    {
        public FDBComment(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // Input contains comment from GHS FormulaDatabase
                return Inputs[0].RealTimeExpression;
            }
        }
    }

    /// <summary>
    /// Emits a single-argument Cos call on the first input, in the same form as FDBAbs.
    /// </summary>
    internal class FDBCosine : FDBItem
    {
        public FDBCosine(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                return "@" + CosFunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    internal abstract class FDBCycleBaseFunction : FDBFunction, IGHSCycleDependantFunction
    {
        public FDBCycleBaseFunction(string functionName, GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(functionName, parent, inputs)
        {
        }

        /// <summary>
        /// Uses a three-step fallback. A cycle detector's CycleCount wins; otherwise a
        /// "&lt;GroupName&gt;.Cycle_count" formula known to the parent is used; otherwise the
        /// literal "1". Each branch records in CycleSourceResolved whether a real source was found.
        /// This getter is the only place the flag is set.
        /// </summary>
        protected object NumberOfCycles
        {
            get
            {
                // If there is a cycle detector defined then force the number of cycles to come from it rather than 
                // doing a later lookup with the possibility of overriding the cycle number with the result
                // of a user-defined formula
                IGHSCycleProvider cycleProvider = FindCycleDetector();
                if (cycleProvider != null)
                {
                    CycleSourceResolved = true;
                    return cycleProvider.CycleCount;
                }

                // "Cycle.Cycle_count" is typically a user-defined formula. If this is present then use this
                string cycleFormulaName = GroupName + ".Cycle_count";
                IPWFormulaInput formula = Parent.FindInputFromExpression(cycleFormulaName);
                if (formula != null)
                {
                    CycleSourceResolved = true;
                    // Returns the reference form of the found formula, for example
                    // "Formula.<validated name>" when it is a named operation, so the count is
                    // computed by that formula.
                    return GetInputName(formula);
                }

                // No cycle detector or user-supplied formula for the number of cycles, so default
                // to 1 cycle. This is signalled to the owning function by setting the CycleSourceResolved
                // property to false
                CycleSourceResolved = false;
                return "1";
            }
        }

        /// <summary>
        /// First checks whether Inputs[1] is itself a cycle provider. Failing that, it asks the
        /// parent to resolve Inputs[1]'s post-processing expression to one. It returns null when
        /// neither works, which sends NumberOfCycles on to the formula lookup.
        /// </summary>
        protected virtual IGHSCycleProvider FindCycleDetector()
        {
            IGHSCycleProvider cycleProvider = Inputs[1] as IGHSCycleProvider;

            if (cycleProvider == null)
            {
                cycleProvider = Parent.FindInputFromExpression(Inputs[1].PostProcessingExpression) as IGHSCycleProvider;
            }

            return cycleProvider;
        }

        /// <summary>
        /// NumberOfCycles is evaluated while this string is built, so reading Expression is what
        /// sets the Resolved flag for this item.
        /// </summary>
        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0]));
                builder.Append(" ; ");
                builder.Append(NumberOfCycles);
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[1]));
                builder.Append(" )");


                return builder.ToString();
            }
        }

        /// <summary>
        /// Stays false until Expression (and so NumberOfCycles) has been evaluated at least once.
        /// </summary>
        private bool CycleSourceResolved { get; set; }

        bool IGHSCycleDependantFunction.Resolved
        {
            get 
            {
                return CycleSourceResolved; 
            }
        }
    }

    /// <summary>
    /// Produces the cycle-detect call and also serves as the cycle provider that cycle functions
    /// find through FindCycleDetector. The expression uses inputs 0, 2 and 4 plus a computed
    /// hysteresis. Inputs[3] and Inputs[7] feed that hysteresis, so at least eight inputs must be
    /// present.
    /// </summary>
    internal class FDBCycleDetector : FDBFunction, IGHSCycleProvider
    {
        public FDBCycleDetector(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleDetectFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0])); // SensorMeas
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[2])); // Exclusion Frequency
                builder.Append(" ; ");
                builder.Append(Hysteresis);              // Hysteresis
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[4])); // Hysteresis99
                builder.Append(" )");

                return builder.ToString();
            }
        }

        /// <summary>
        /// Cycle functions take this as their cycle count. It is the reference to this detector's
        /// Inputs[1], not to the detector itself.
        /// </summary>
        string IGHSCycleProvider.CycleCount
        {
            get
            {
                return GetInputName(Inputs[1]);
            }
        }

        /// <summary>
        /// Computes the hysteresis argument. When Inputs[7] is "1", Inputs[3] holds a percentage
        /// that is turned into an absolute value using the span of the SensorMeas input. For
        /// example, 2.5 percent of a 200 span gives 200 × 0.025 = 5, written as "5". In every other
        /// case Inputs[3] is used as given.
        /// </summary>
        private string Hysteresis
        {
            get
            {
                string hysteresisInput = string.Empty;

                string v_mr_fullScaleString = Inputs[3].PostProcessingExpression;
                string qSlidingFullScale = Inputs[7].PostProcessingExpression;

                // =1 indicates that the hysteresis was specified as a percentage value
                if (qSlidingFullScale == "1")
                {
                    // Convert the actual number
                    double hysteresisPercent = double.NaN;

                    try
                    {
                        // XmlConvert parses with invariant culture, so "2.5" works regardless of
                        // the user's locale; a parse failure leaves NaN.
                        hysteresisPercent = XmlConvert.ToDouble(v_mr_fullScaleString);
                    }
                    catch
                    {
                    }

                    // Convert the input channel for the SensorMeas parameter in to reference channel span
                    // which is then used to calculate the actual hysteresis value
                    if (double.IsNaN(hysteresisPercent) == false)
                    {
                        // Returns NaN when no span can be found, which skips the conversion and
                        // leads to the fallback below.
                        double fullRange = GetFullRange();
                        if (double.IsNaN(fullRange) == false)
                        {
                            double actualHysteresis = fullRange * (hysteresisPercent / 100.0d);
                            try
                            {
                                hysteresisInput = XmlConvert.ToString(actualHysteresis);
                            }
                            catch
                            {
                                DiagnosticsLogger.Assert(false, string.Format(string.Format("Unable to convert ({0}) to a string. Using {1} instead", actualHysteresis, v_mr_fullScaleString)));
                            }
                        }
                    }
                }

                // An empty result here covers both the non-percentage mode and any percentage
                // conversion that failed (parse error, unknown span or string conversion error).
                if (string.IsNullOrEmpty(hysteresisInput))
                {
                    // Now just use whatever was provided
                    hysteresisInput = GetInputName(Inputs[3]);
                }

                return hysteresisInput;
            }
        }

        /// <summary>
        /// Find the full range/span of the passed in formula input. If the CycleDetector function is using a full-scale
        /// calculator channel, then the input value is the output of that calculator and a channel needs to be found rather
        /// than it being a regular channel function whose definitions are found directly
        /// </summary>
        /// <returns></returns>
        private double GetFullRange()
        {
            // A channel formula input's own Span takes priority. Only when Inputs[0] is not one is
            // its related channel used. If Inputs[0] is neither kind, refChannel stays null and
            // GetSpan returns NaN.
            IGHSChannelRelatedFormulaInput SensorMeasInput = Inputs[0] as IGHSChannelRelatedFormulaInput;
            IPWChannelFormulaInput fdbChannelInput = Inputs[0] as IPWChannelFormulaInput;

            if(fdbChannelInput != null)
            {
                // Calc Span GHS formula is in use, which has been added to the user-defined GHS formula list
                return fdbChannelInput.Span;
            }

            IPWChannel refChannel = null;

            if (SensorMeasInput != null)
            {
                refChannel = SensorMeasInput.Channel;
            }

            return GetSpan(refChannel);
        }

        /// <summary>
        /// Tests the channel against six channel types in a fixed order, and the first match
        /// supplies the Span. A null channel, or any other channel type, gives NaN.
        /// </summary>
        private double GetSpan(IPWChannel channel)
        {
            if (channel == null)
            {
                return double.NaN;
            }

            IPWCurrentChannel currentChannel = channel as IPWCurrentChannel;

            if (currentChannel != null)
            {
                return currentChannel.Span;
            }

            IPWVoltageChannel voltageChannel = channel as IPWVoltageChannel;

            if (voltageChannel != null)
            {
                return voltageChannel.Span;
            }

            IPWDigitalSpeedChannel dsc = channel as IPWDigitalSpeedChannel;

            if (dsc != null)
            {
                return dsc.Span;
            }

            IPWDigitalTorqueChannel dtc = channel as IPWDigitalTorqueChannel;

            if (dtc != null)
            {
                return dtc.Span;
            }

            IPWAnalogSpeedChannel asc = channel as IPWAnalogSpeedChannel;

            if (asc != null)
            {
                return asc.Span;
            }

            IPWAnalogTorqueChannel atc = channel as IPWAnalogTorqueChannel;

            if (atc != null)
            {
                return atc.Span;
            }

            return double.NaN;
        }
    }

    /// <summary>
    /// This FDB function is different from the other 'cycle' functions because it does not create
    /// cycles, rather it signals the situation when a cycle completes. This FDB encasulates this
    /// function together with the cycle source (in this case the signal to be counter, ie. the rotation speed)
    /// with preset values for base-line segments in NV mode. 
    /// One Cycle is defined by two rotations, that is equivalent to an angle of 720 deg or 12.56637 rad.
    /// Note that the size of one cycle (i.e. a value of 0.5 for the parameter SegmentizationAMVar) 
    /// is required to create a segment.
    /// </summary>
    internal class FDBCycleEvent : FDBFunction
    {
        /// <summary>
        /// Only Inputs[0] is taken from the inputs. The other three arguments are fixed literals,
        /// so the output does not depend on any further inputs. The class does not implement
        /// IGHSCycleProvider, so FindCycleDetector never returns it as a cycle source.
        /// </summary>
        public FDBCycleEvent(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleDetectFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0])); // SensorMeas
                builder.Append(" ; ");
                builder.Append("0.5");                   // value equivalent to Exclusion Frequency
                builder.Append(" ; ");
                builder.Append("0.1");                         // value equivalent to Hysteresis
                builder.Append(" ; ");
                builder.Append("0.001");                         // value equivalent to Hysteresis = 99 (always 1 in case of value between 0.0 to 1.0)
                builder.Append(" )");

                return builder.ToString();
            }
        }
    }

    internal class FDBCycleFrequency : FDBCycleBaseFunction
    {
        public FDBCycleFrequency(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFrequencyFunctionInfo.Name, parent, inputs)
        {
        }

        /// <summary>
        /// Looks for the detector in Inputs[0] rather than Inputs[1], because this function has no
        /// separate source argument.
        /// </summary>
        protected override IGHSCycleProvider FindCycleDetector()
        {
            IGHSCycleProvider cycleProvider = Inputs[0] as IGHSCycleProvider;

            if (cycleProvider == null)
            {
                cycleProvider = Parent.FindInputFromExpression(Inputs[0].PostProcessingExpression) as IGHSCycleProvider;
            }

            return cycleProvider;
        }


        /// <summary>
        /// Drops the trailing source argument of the base expression. NumberOfCycles is still read,
        /// so Resolved is still set here.
        /// </summary>
        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0]));
                builder.Append(" ; ");
                builder.Append(NumberOfCycles);
                builder.Append(" )");


                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Always emits exactly the first three inputs in order. More inputs are ignored, and fewer
    /// than three throw IndexOutOfRangeException.
    /// </summary>
    internal class FDBCycleFundamentalPhase : FDBFunction
    {
        public FDBCycleFundamentalPhase(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFundamentalPhaseFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0]));
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[1]));
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[2]));
                builder.Append(" )");

                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Always emits exactly the first two inputs in order; fewer than two throw.
    /// </summary>
    internal class FDBCycleFundamentalRMS : FDBFunction
    {
        public FDBCycleFundamentalRMS(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleFundamentalRMSFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0]));
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[1]));
                builder.Append(" )");

                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Holds the harmonic RMS function name, but its Expression is empty whatever the inputs are.
    /// </summary>
    internal class FDBCycleHarmonicsIEC61000 : FDBFunction
    {
        public FDBCycleHarmonicsIEC61000(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
          : base(CycleHarmonicRMSFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            // Not currently supported.
            get
            {
                return string.Empty;
            }
        }
    }

    internal class FDBCycleInterval : FDBFunction, IGHSCycleDependantFunction
    {
        public FDBCycleInterval(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleIntervalFunctionInfo.Name, parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(ReferenceSignal);
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[0]));
                builder.Append(" )");

                return builder.ToString();
            }
        }

        /// <summary>
        /// Uses Inputs[1]'s reference when it is non-empty, and otherwise the parent's reference
        /// channel. The flag is set to true first and cleared only when both are empty, so it is
        /// meaningful only after Expression has been read. A null Inputs[1] element gives a null
        /// name and falls through to the parent.
        /// </summary>
        private string ReferenceSignal
        {
            get
            {
                // If the regular input is not supplied, the the reference one is. The reference defaults to speed which should always be present
                CycleSourceResolved = true;

                string source = GetInputName(Inputs[1]);
                if (string.IsNullOrEmpty(source) == false)
                {
                    return source;
                }

                source = Parent.GetReferenceChannelForFDB();
                if (string.IsNullOrEmpty(source))
                {
                    CycleSourceResolved = false;
                }

                return source;
            }
        }

        private bool CycleSourceResolved { get; set; }

        bool IGHSCycleDependantFunction.Resolved
        {
            get
            {
                return CycleSourceResolved;
            }
        }
    }

    /// <summary>
    /// Uses the base cycle expression unchanged; only the function name passed to the base differs.
    /// The same holds for the Mean, Min, RMS, RPM and TCAverage classes below.
    /// </summary>
    internal class FDBCycleMax : FDBCycleBaseFunction
    {
        public FDBCycleMax(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleMaxFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBCycleMean : FDBCycleBaseFunction
    {
        public FDBCycleMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleMeanFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBCycleMin : FDBCycleBaseFunction
    {
        public FDBCycleMin(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleMinFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBCycleRMS : FDBCycleBaseFunction
    {
        public FDBCycleRMS(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleRMSFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBCycleRPM : FDBCycleBaseFunction
    {
        public FDBCycleRPM(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(CycleRPMFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBCycleTCAverage : FDBCycleBaseFunction
    {
        public FDBCycleTCAverage(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(FunctionInfos.CycleTCAverageFunctionInfo.Name, parent, inputs)
        {
        }
    }

    /// <summary>
    /// Emits a single-argument degrees-to-radians call on the first input.
    /// </summary>
    internal class FDBDegreesToRadians : FDBItem
    {
        public FDBDegreesToRadians(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
         }

        internal override string Expression
        {
            get
            {
                return "@" + DegreesToRadiansFunction_Info.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    /// <summary>
    /// Chains every input with " / " from left to right, so inputs a, b and c give "a / b / c". An
    /// empty array throws on Inputs[0].
    /// </summary>
    internal class FDBDivide : FDBItem
    {
        public FDBDivide(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                string expression = GetInputName(Inputs[0]);

                for (int n = 1; n < Inputs.Length; n++)
                {
                    expression += " / " + GetInputName(Inputs[n]);
                }

                return expression;
            }
        }
    }

    /// <summary>
    /// Uses the default FDBFunction expression, passing every input in order.
    /// </summary>
    internal class FDBDQ0Transformation : FDBFunction
    {
        public FDBDQ0Transformation(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
          : base(DQ0TransformationInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBEfficiencyMode : FDBFunction
    {
        public FDBEfficiencyMode(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(EfficiencyModeFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBEfficiencyValue : FDBFunction
    {
        public FDBEfficiencyValue(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(EfficiencyValueFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal abstract class FDBFunction : FDBItem
    {
        public FDBFunction(string functionName, GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
            FunctionName = functionName;
        }

        /// <summary>
        /// Set once in the constructor and never changed afterwards through this class.
        /// </summary>
        internal virtual string FunctionName { get; private set; }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0]));

                for (int n = 1; n < Inputs.Length; n++)
                {
                    builder.Append(" ; ");
                    builder.Append(GetInputName(Inputs[n]));
                }

                builder.Append(" )");
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Either passes the sensor straight through or wraps it in a Bessel low-pass call. It reports
    /// the same channel as its sensor input.
    /// </summary>
    internal class FDBHWFilter : FDBItem, IGHSChannelRelatedFormulaInput
    {
        public FDBHWFilter(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // The string "0" in Inputs[1] bypasses filtering and passes the sensor input
                // through unchanged; any other value builds a Bessel low-pass call.
                if (Inputs[1].PostProcessingExpression == "0")
                {
                    // No filter is required
                    return GetInputName(Inputs[0]);
                }

                StringBuilder builder = new StringBuilder();

                builder.Append("@");
                builder.Append(FilterBesselLPFunctionInfo.Name);
                builder.Append(" ( ");
                builder.Append(GetInputName(Inputs[0])); // SensorMeas
                builder.Append(" ; ");
                builder.Append("8"); // Always a filter for 8 samples
                builder.Append(" ; ");
                builder.Append(GetInputName(Inputs[2])); // FilterCutOff
                builder.Append(" ; ");
                builder.Append("1"); // 1 filter pass
                builder.Append(" )");

                return builder.ToString();
            }
        }

        /// <summary>
        /// Forwards to Inputs[0], so a filtered sensor still resolves to its channel when
        /// FDBCycleDetector.GetFullRange looks for a span.
        /// </summary>
        IPWChannel IGHSChannelRelatedFormulaInput.Channel
        {
            get
            {
                IGHSChannelRelatedFormulaInput sensorMeas = Inputs[0] as IGHSChannelRelatedFormulaInput;
                if (sensorMeas != null)
                {
                    return sensorMeas.Channel;
                }

                return null;
            }
        }
    }

    /// <summary>
    /// Emits the three-argument IIF call from Inputs[0], [1] and [2] in that order.
    /// </summary>
    internal class FDBIF : FDBItem
    {
        public FDBIF(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                return "@" + IIF_FunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " ; " + GetInputName(Inputs[1]) + " ; " + GetInputName(Inputs[2]) + " )";
            }
        }
    }

    /// <summary>
    /// Base of every item. It is both an operation and a formula input, so items can be inputs to
    /// other items and form a tree whose text is built recursively through GetInputName and
    /// Expression.
    /// </summary>
    internal abstract class FDBItem : PropertyChanged, IPWFormulaOperation, IPWFormulaInput
    {
        private string _name;
        private string _userDefinedName;

        internal abstract string Expression { get; }

        /// <summary>
        /// The array reference is stored as passed, not copied. The defaults are set through the
        /// interface because Color, ScalingFactor and StorageEnabled are explicit interface
        /// implementations.
        /// </summary>
        public FDBItem(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
        {
            Inputs = inputs;
            Parent = parent;

            IPWFormulaOperation op = this;

            op.Color = Color.Black;
            op.ScalingFactor = 1.0d;
            op.StorageEnabled = false;
        }

        /// <summary>
        /// Evaluates Expression, so for cycle items calling ToString also sets their Resolved flag.
        /// </summary>
        public override string ToString()
        {
            return "FDBItem " + Name + ": " + Expression;
        }

        internal IPWFormulaInput[] Inputs { get; private set; }

        IPWFormulaInput[] IPWFormulaOperation.Inputs
        {
            get { return Inputs; }
        }

        internal GHSFDBFormulaFactory Parent { get; private set; }

        /// <summary>
        /// The Name after it has been passed through the data manager's name validation.
        /// </summary>
        internal virtual string FormulaName
        {
            get
            {
                return MakeValidname(Name);
            }
        }

        /// <summary>
        /// A non-empty user-defined name overrides the original. The setter writes only _name, so
        /// with a user name "B" set, assigning Name = "C" leaves Name as "B" and makes OriginalName
        /// "C".
        /// </summary>
        internal virtual string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_userDefinedName))
                {
                    return _name;
                }

                return _userDefinedName;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Always the underlying _name, ignoring any user-defined name.
        /// </summary>
        internal string OriginalName
        {
            get
            {
                return _name;
            }
        }

        internal virtual string UserDefinedName
        {
            get
            {
                return _userDefinedName;
            }
            set 
            {
                _userDefinedName = value;
            }
        }

        internal virtual string Units { get; set; }

        internal virtual string GroupName { get; set; }

        /// <summary>
        /// Items add only post-processing text; their real-time expression is always empty.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression
        {
            get { return string.Empty; }
        }

        string IPWFormulaInput.PostProcessingExpression
        {
            get { return Expression; }
        }

        PWSignalType IPWFormulaInput.SignalType
        {
            get
            {
                return SignalType;
            }
            set
            {
                SignalType = value;
            }
        }

        internal PWSignalType SignalType { get; set; }

        string IPWFormulaOperation.Name
        {
            get { return Name; }
            set { Name = value; }
        }


        string IPWFormulaOperation.OriginalName
        {
            get { return OriginalName; }
        }

        string IPWFormulaOperation.UserDefinedName
        {
            get { return UserDefinedName; }
            set { UserDefinedName = value; }
        }

        string IPWFormulaOperation.Units
        {
            get { return Units; }
            set { Units = value; }
        }

        System.Drawing.Color IPWFormulaOperation.Color { get; set; }

        double IPWFormulaOperation.ScalingFactor { get; set; }


        bool IPWFormulaOperation.StorageEnabled { get; set; }

        string IPWFormulaOperation.GroupName
        {
            get { return GroupName; }
            set { GroupName = value; }
        }

        /// <summary>
        /// Has four outcomes. A named operation gives "Formula." plus its validated name. An
        /// unnamed operation has its expression inlined as "( ... )", which builds the child's text
        /// recursively. A null input gives null. Any other input gives its
        /// PostProcessingExpression. For example, an unnamed FDBAdd of x and y becomes "( x + y )".
        /// </summary>
        internal string GetInputName(IPWFormulaInput input)
        {
            // For the time being it is assumed that all channels are the right way around - no atempt is made
            // to detect them as being back-to-front inputs
            IPWFormulaOperation op = input as IPWFormulaOperation;
            if (op != null)
            {
                string name = op.Name;

                if (string.IsNullOrEmpty(name) == false)
                {
                    string validName = MakeValidname(name);

                    return "Formula." + validName;
                }
                else
                {
                    // Unnammed formula therefore replace with its expression
                    return "( " + input?.PostProcessingExpression + " )";
                }
            }
            else if (input == null)
            {
                return null;
            }

            return input.PostProcessingExpression;
        }


        /// <summary>
        /// A single data manager shared by all items; it is created on the first MakeValidname call
        /// and reused afterwards.
        /// </summary>
        static DataManager    _dataManager = null;


        /// <summary>
        /// Ensures the passed in formula name does not include syntax errors
        /// </summary>
        protected static string MakeValidname(string name)
        {
            // Created lazily on first use, so no data manager exists until a name is first
            // validated.
            if (_dataManager == null)
            {
                _dataManager = new DataManagerClass();
            }

            if (_dataManager != null)
            {
                IDataManager dataManager = _dataManager;
                // MakeValidName rewrites name in place through the ref parameter, and the
                // rewritten value is what is returned.
                dataManager.MakeValidName(ref name, DataManagerValidateName.cDataManagerValidateNameAny);
            }

            return name;
        }

    }

    /// <summary>
    /// Chains every input with " * " from left to right. Like FDBDivide, it has no empty-array
    /// guard.
    /// </summary>
    internal class FDBMultiply : FDBItem
    {
        public FDBMultiply(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                string expression = GetInputName(Inputs[0]);

                for (int n = 1; n < Inputs.Length; n++)
                {
                    expression += " * " + GetInputName(Inputs[n]);
                }

                return expression;
            }
        }
    }

    /// <summary>
    /// Uses the default function-call form with all inputs; FDBNumSamplesStdDev below does the
    /// same.
    /// </summary>
    internal class FDBNumSamplesMean : FDBFunction
    {
        public FDBNumSamplesMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(NumSamplesMeanFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBNumSamplesStdDev : FDBFunction
    {
        public FDBNumSamplesStdDev(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(NumSamplesStdDevFunctionInfo.Name, parent, inputs)
        {
        }
    }

    /// <summary>
    /// Always emits the system Pi constant and never reads Inputs, so an empty input array works
    /// here.
    /// </summary>
    internal class FDBPi : FDBItem
    {
        public FDBPi(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                return "System.Constants.Pi";
            }
        }
    }

    /// <summary>
    /// Produces the product of exactly the first two inputs, "a * b", and ignores the rest; fewer
    /// than two inputs throw.
    /// </summary>
    internal class FDBPower1Phase : FDBItem
    {
        public FDBPower1Phase(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                return GetInputName(Inputs[0]) + " * " + GetInputName(Inputs[1]);
            }
        }
    }
}
