/*
 * Defines the post-processing formula classes from power loss to unary minus, each built by
 * GHSFDBFormulaFactory with the factory and the operation's inputs. The classes that derive from
 * FDBFunction only hand their function's name to the base class. The others build Expression
 * themselves from GetInputName of their inputs, either as a call "@Name ( x )" or as an operator
 * chain.
 */
using Perception.FormulaDatabase.StandardFunctions;
using Perception.FormulaDatabase.StandardFunctions.eDrive;
using Perception.FormulaDatabase.StandardFunctions.Miscellaneous;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    // The post-processing formula classes after FDBPower1Phase (P to U) that GHSFDBFormulaFactory.cs does not
    // hold, in the same pattern: operators write their formula text, functions "@Name ( a ; b )".

    internal class FDBPowerLoss : FDBFunction
    {
        public FDBPowerLoss(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(PowerLossFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBRadiansToDegrees : FDBItem
    {
        public FDBRadiansToDegrees(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // Expects at least one input; only Inputs[0] is written, e.g. an input named a
                // gives "@" plus the function name plus " ( a )".
                return "@" + RadiansToDegreesFunction_Info.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    internal class FDBSpaceVectorTransformation : FDBFunction
    {
        public FDBSpaceVectorTransformation(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(SpaceVectorTransformationInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBSqrt : FDBItem
    {
        public FDBSqrt(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // Like the radians conversion, this writes a one-argument call from Inputs[0]
                // alone; further inputs are ignored.
                return "@" + SqrtFunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }

    internal class FDBSubtract : FDBItem
    {
        public FDBSubtract(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // With inputs named a, b and c the result is "a - b - c", each operator spaced; a
                // single input gives just its name.
                string expression = GetInputName(Inputs[0]);

                for (int n = 1; n < Inputs.Length; n++)
                {
                    expression += " - " + GetInputName(Inputs[n]);
                }

                return expression;
            }
        }
    }

    internal class FDBTimedMean : FDBFunction
    {
        public FDBTimedMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(TimedMeanFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBTimedStdDev : FDBFunction
    {
        public FDBTimedStdDev(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(TimedStdDevFunctionInfo.Name, parent, inputs)
        {
        }
    }

    internal class FDBUnaryMinus : FDBItem
    {
        public FDBUnaryMinus(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // The minus and the operand are separated by one space, so an input named a gives
                // "- a".
                return "- " + GetInputName(Inputs[0]);
            }
        }
    }
}
