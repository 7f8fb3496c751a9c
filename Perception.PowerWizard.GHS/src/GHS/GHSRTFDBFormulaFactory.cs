/*
 * Builds the real-time formula database items that the GHS formula factory creates from formula
 * inputs, in two ways. Classes derived from RTFDBDataProviderItem override Expression and assemble
 * a text expression from each input's name, obtained through GetInputName, using arithmetic
 * operators or an "@"-prefixed function call. Classes derived from RTFDBFunction add no logic:
 * each passes the Name of one standard function info, together with the parent factory and the
 * inputs, to the base constructor.
 */
using Perception.FormulaDatabase.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;
using System.ComponentModel.Composition;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// Chains every input with " / " from left to right, so inputs named A, B and C give "A / B /
    /// C". At least one input is required, because Inputs[0] is read before the loop and an empty
    /// array throws.
    /// </summary>
    class RTFDBDivide : RTFDBDataProviderItem
    {
        public RTFDBDivide(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                string expr = GetInputName(Inputs[0]);
                // Starting at index 1 skips the first input, which already seeds the string, so a
                // single input returns just its own name.
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expr += " / " + GetInputName(Inputs[i]);
                }
                return expr;
            }
        }
    }

    /// <summary>
    /// This class and the other RTFDBFunction subclasses differ only in the function name they hand
    /// to the base constructor; they build no expression here.
    /// </summary>
    class RTFDBDQ0Transformation : RTFDBFunction
    {
        public RTFDBDQ0Transformation(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(DQ0TransformationInfo.Name, parent, inputs)
        { }
    }

    class RTFDBEfficiencyMode : RTFDBFunction
    {
        public RTFDBEfficiencyMode(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTEfficiencyModeFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBEfficiencyValue : RTFDBFunction
    {
        public RTFDBEfficiencyValue(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTEfficiencyValueFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBHWFilter : RTFDBFunction
    {
        public RTFDBHWFilter(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTHWFilterInfo.Name, parent, inputs)
        { }
    }

    /// <summary>
    /// Works like the divide item but joins the inputs with " * ", so inputs X and Y give "X * Y";
    /// it needs at least one input in the same way.
    /// </summary>
    class RTFDBMultiply : RTFDBDataProviderItem
    {
        public RTFDBMultiply(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                string expr = GetInputName(Inputs[0]);
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expr += " * " + GetInputName(Inputs[i]);
                }
                return expr;
            }
        }
    }

    class RTFDBNumSamplesMean : RTFDBFunction
    {
        public RTFDBNumSamplesMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTNumSamplesMeanFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBNumSamplesStdDev : RTFDBFunction
    {
        public RTFDBNumSamplesStdDev(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTNumSamplesStdDevFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBPower1Phase : RTFDBDataProviderItem
    {
        public RTFDBPower1Phase(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                return GetInputName(Inputs[0]) + " * " + GetInputName(Inputs[1]);
            }
        }
    }

    class RTFDBPower3Phase : RTFDBDataProviderItem
    {
        public RTFDBPower3Phase(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                // Reads exactly six inputs as three pairs, (0,1), (2,3) and (4,5), and sums their
                // products. Inputs U1, I1, U2, I2, U3, I3 give "U1 * I1 + U2 * I2 + U3 * I3". The
                // string has no parentheses, and fewer than six inputs throw.
                return GetInputName(Inputs[0]) + " * " + GetInputName(Inputs[1]) + " + " + GetInputName(Inputs[2]) + " * " + GetInputName(Inputs[3]) + " + " + GetInputName(Inputs[4]) + " * " + GetInputName(Inputs[5]);
            }
        }
    }

    class RTFDBPowerLoss : RTFDBFunction
    {
        public RTFDBPowerLoss(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTPowerLossFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBRadiansToDegrees : RTFDBDataProviderItem
    {
        public RTFDBRadiansToDegrees(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                // Wraps the single input in a call to the standard radians-to-degrees function,
                // marked with "@". An input named Phi gives "@" plus the function name, then "(
                // Phi )". Any inputs after the first are ignored.
                return "@" + RTRadiansToDegreesFunctionInfo.Name + "( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    class RTFDBSetScalarFromFieldbus : RTFDBFunction
    {
        public RTFDBSetScalarFromFieldbus(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTSetScalarFromFieldbusFunctionInfo.Name, parent, inputs)
        { }
    }

    /// <summary>
    /// Passes the space-vector function name; the inputs are forwarded unchanged.
    /// </summary>
    class RTFDBSpaceVectorTransformation : RTFDBFunction
    { 
        public RTFDBSpaceVectorTransformation(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTSpaceVectorInfo.Name, parent, inputs)
        { }
    }

    class RTFDBSqrt : RTFDBDataProviderItem
    {
        public RTFDBSqrt(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                // Forms the same "@" call as the radians item but puts a space between the name
                // and the opening parenthesis. It also uses only Inputs[0].
                return "@" + RTSqrtFunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    class RTFDBStartStopTriggerOnBooleanChange : RTFDBFunction
    {
        public RTFDBStartStopTriggerOnBooleanChange(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTStartStopTriggerOnBooleanChangeFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBSubtract : RTFDBDataProviderItem
    {
        public RTFDBSubtract(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                // Subtracts the later inputs in order, so inputs A, B and C give "A - B - C"; the
                // string has no grouping.
                string expr = GetInputName(Inputs[0]);
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expr += " - " + GetInputName(Inputs[i]);
                }
                return expr;
            }
        }
    }

    /// <summary>
    /// The timed and sample-count statistics items differ only in the function info whose Name they
    /// pass.
    /// </summary>
    class RTFDBTimedMean : RTFDBFunction
    {
        public RTFDBTimedMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTTimedMeanFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBTimedStdDev : RTFDBFunction
    {
        public RTFDBTimedStdDev(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTTimedStdDevFunctionInfo.Name, parent, inputs)
        { }
    }

    class RTFDBUnaryMinus : RTFDBDataProviderItem
    {
        public RTFDBUnaryMinus(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        { }

        internal override string Expression
        {
            get
            {
                // Negates only the first input with a "- " prefix, so an input named V gives "-
                // V".
                return "- " + GetInputName(Inputs[0]);
            }
        }
    }
}
