/*
 * Defines the real-time formula operations that build their formula text from their inputs.
 * Function classes only pass a name to RTFDBFunction, whose Expression gives "@Name ( a ; b )".
 * Operator classes and a few functions override Expression, so each controls how many of its
 * inputs appear and how they are joined. GHSRealtimeFormulaDatabase.WriteRegion later writes that
 * text as a named line of each mainframe's real-time formulas.
 */
using Perception.FormulaDatabase.StandardFunctions;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.GHS
{
    // The real-time formula classes that GHSRTFDBFormulaFactory.cs does not hold (those before RTFDBDivide, and Pi),
    // in the same pattern: operators write their formula text, functions pass the name the real-time formula
    // database registers to RTFDBFunction.

    class RTFDBAbs : RTFDBFunction
    {
        // The real-time database knows Abs (its texts name it) but no class here registers the name: the
        // formula database's.
        public RTFDBAbs(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(AbsFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBAdd : RTFDBDataProviderItem
    {
        public RTFDBAdd(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        /// <summary>
        /// Joins the names of all inputs with " + ". For inputs named a, b and c it gives "a + b +
        /// c". At least one input is required, because Inputs[0] is read unconditionally.
        /// </summary>
        internal override string Expression
        {
            get
            {
                string expr = GetInputName(Inputs[0]);
                // The first input seeds the text, so the loop starts at index 1 and no leading " +
                // " is written. With a single input the loop does not run and the text is just
                // that input's name.
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expr += " + " + GetInputName(Inputs[i]);
                }
                return expr;
            }
        }
    }

    class RTFDBAlias : RTFDBDataProviderItem
    {
        public RTFDBAlias(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        /// <summary>
        /// Only the first input is used; any further inputs are ignored.
        /// </summary>
        internal override string Expression
        {
            get
            {
                // The aliased input itself: a channel, a value or another formula.
                return GetInputName(Inputs[0]);
            }
        }
    }

    class RTFDBAsyncBool : RTFDBFunction
    {
        public RTFDBAsyncBool(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTToAsyncBooleanFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBComment : RTFDBDataProviderItem
    {
        public RTFDBComment(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        /// <summary>
        /// Uses the input's RealTimeExpression as it is rather than GetInputName, so the comment
        /// text is not resolved as a reference to a channel or formula.
        /// </summary>
        internal override string Expression
        {
            get
            {
                // Input contains the comment text
                return Inputs[0].RealTimeExpression;
            }
        }
    }

    class RTFDBCosine : RTFDBFunction
    {
        public RTFDBCosine(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCosFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleDetector : RTFDBFunction
    {
        public RTFDBCycleDetector(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleDetectInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleEvent : RTFDBFunction
    {
        public RTFDBCycleEvent(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleEventInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleFrequency : RTFDBFunction
    {
        public RTFDBCycleFrequency(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleFrequencyInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleFundamentalPhase : RTFDBFunction
    {
        public RTFDBCycleFundamentalPhase(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleFundamentalPhaseInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleFundamentalRMS : RTFDBFunction
    {
        public RTFDBCycleFundamentalRMS(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleFundamentalRMSInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleHarmonicsIEC61000 : RTFDBFunction
    {
        public RTFDBCycleHarmonicsIEC61000(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleHarmonicRMSInfo.Name, parent, inputs)
        { }

        internal override string Expression
        {
            // Not currently supported, as in the post-processing database.
            get { return string.Empty; }
        }
    }

    class RTFDBCycleInterval : RTFDBFunction
    {
        public RTFDBCycleInterval(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleIntervalInfo.Name, parent, inputs)
        { }

        /// <summary>
        /// Only Inputs[0] is written, so any further inputs are dropped. For an input named x the
        /// text is "@" + FunctionName + " ( x )".
        /// </summary>
        internal override string Expression
        {
            // The mainframe times the interval itself: the real-time function takes the interval alone (and an
            // optional lead-in time), not the reference signal the post-processing one times it with.
            get { return "@" + FunctionName + " ( " + GetInputName(Inputs[0]) + " )"; }
        }
    }

    class RTFDBCycleMax : RTFDBFunction
    {
        public RTFDBCycleMax(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleMaxInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleMean : RTFDBFunction
    {
        public RTFDBCycleMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleMeanInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleMin : RTFDBFunction
    {
        public RTFDBCycleMin(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleMinInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleRMS : RTFDBFunction
    {
        public RTFDBCycleRMS(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleRMSInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleRPM : RTFDBFunction
    {
        public RTFDBCycleRPM(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleRPMInfo.Name, parent, inputs)
        { }
    }

    class RTFDBCycleTCAverage : RTFDBFunction
    {
        public RTFDBCycleTCAverage(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleTCAverageInfo.Name, parent, inputs)
        { }
    }

    class RTFDBDegreesToRadians : RTFDBFunction
    {
        public RTFDBDegreesToRadians(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTDegreesToRadiansFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBPi : RTFDBDataProviderItem
    {
        public RTFDBPi(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        /// <summary>
        /// The inputs passed to the constructor never appear in the text, so the line is the same
        /// whatever they are.
        /// </summary>
        internal override string Expression
        {
            get
            {
                // The system constant of the real-time formula sheet, named as its lines are.
                return "Pi";
            }
        }
    }
}
